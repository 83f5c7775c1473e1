/*
 * Repeatedly sweeps imgLight along its local X axis. After delayTime it moves to moveDistance over
 * moveTime, rewinds to its start, and sweeps again while enabled. Disabling lets the current sweep
 * finish.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Shining : MonoBehaviour {

    [SerializeField] private Transform imgLight;
    [SerializeField] private float moveDistance;
    [SerializeField] private float moveTime;
    [SerializeField] private float delayTime;
    private DG.Tweening.Tweener t;
    private bool enable;

    public void SetShining(bool en)
    {
        enable = en;
        // The null check on t keeps only one sweep running when SetShining(true) is called
        // repeatedly.
        if (t == null && enable)
        {
            t = imgLight.DOLocalMoveX(moveDistance, moveTime).SetDelay(delayTime).OnComplete(() => {
                t.Rewind(true);
                t = null;
                if (enable)
                    SetShining(true);
            });
        }
    }
}
