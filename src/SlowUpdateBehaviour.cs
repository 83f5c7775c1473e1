/*
 * Calls OnUpdate about once every updateRate seconds instead of every frame. The countdown starts
 * at zero, so the first call happens on the first frame.
 */
using UnityEngine;

public abstract class SlowUpdateBehaviour : MonoBehaviour
{
    [SerializeField] float updateRate = 5;
    float m_updateLastSec;

    void Update()
    {
        m_updateLastSec -= Time.smoothDeltaTime;

        if (m_updateLastSec < 0)
        {
            OnUpdate();
            m_updateLastSec += updateRate;
        }
    }

    protected abstract void OnUpdate();
}
