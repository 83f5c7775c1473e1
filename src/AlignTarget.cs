/*
 * Keeps this object clamped horizontally against a target each time the screen resolution changes.
 * Start records the starting position, aligns once, then subscribes to ResolutionHelper's event,
 * and OnDestroy unsubscribes so the destroyed object is not called again.
 */
using UnityEngine;

public class AlignTarget : MonoBehaviour
{
    public Transform Target;
    public AlignDirection m_AlignDirection = AlignDirection.Left;

    public enum AlignDirection
    {
        Left,
        Right,
        Top,
        Bottom,
    }

    public float m_Offset;

    private Vector3 m_OriginalPos;
    public void OnResolutionChanged()
    {
        if (Target != null)
        {
            if (m_AlignDirection == AlignDirection.Left)
            {
                var x = Target.position.x + m_Offset;
                // Left only ever moves the object leftward. With an original x of 5, a target x of
                // 2 and an offset of 1, x is 3, so the object moves there; a target at 6 gives 7,
                // so it returns to its original position.
                if (x < m_OriginalPos.x)
                {
                    transform.position = new Vector3(x, transform.position.y, transform.position.z);
                }
                else
                {
                    transform.position = m_OriginalPos;
                }
            }
            else if (m_AlignDirection == AlignDirection.Right)
            {
                var x = Target.position.x + m_Offset;
                // Mirror of the Left case: the object moves only to the right of its original x,
                // otherwise it snaps back.
                if (x > m_OriginalPos.x)
                {
                    transform.position = new Vector3(x, transform.position.y, transform.position.z);
                }
                else
                {
                    transform.position = m_OriginalPos;
                }
            }
        }
    }

    private void Start()
    {
        m_OriginalPos = transform.position;
        OnResolutionChanged();
        ResolutionHelper.Current.ResolutionChanged.AddListener(OnResolutionChanged);
    }

    void OnDestroy()
    {
        ResolutionHelper.Current.ResolutionChanged.RemoveListener(OnResolutionChanged);
    }
}
