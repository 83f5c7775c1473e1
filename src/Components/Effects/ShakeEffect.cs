/*
 * Swings an object's local rotation back and forth forever between minus and plus rotateValue, and
 * puts it back at its starting angle when stopped.
 */
using DG.Tweening;
using UnityEngine;
using ViewComponents.Async;

namespace Components.Effects
{
    public class ShakeEffect : MonoBehaviour
    {
        [SerializeField] private Vector3 rotateValue;

        [SerializeField] private float rotateRate = 5f;

        [SerializeField] private bool delayRotate = true;
        [SerializeField] private float randomDelay = 0.2f;

        private Vector3 _originalAngle;

        private void Awake()
        {
            // Stored once, so StopShake always returns to the angle at Awake.
            _originalAngle = transform.localEulerAngles;
        }

        public async void StartShake()
        {
            transform.localEulerAngles = -rotateValue;
            // A random wait of up to randomDelay staggers several objects started together.
            if (delayRotate)
                await new WaitForSeconds(UnityEngine.Random.Range(0f, randomDelay));
            // One swing lasts 1/rotateRate seconds, e.g. 0.2 s at rate 5, and the Yoyo loop with
            // -1 never ends.
            transform.DOLocalRotate(rotateValue, 1f / rotateRate, RotateMode.Fast)
                .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        public void StopShake()
        {
            // Kills every tween on this transform, not only the shake.
            transform.DOKill();
            transform.localEulerAngles = _originalAngle;
        }
    }
}
