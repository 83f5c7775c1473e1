/*
 * Moves the global countdown anchor onto one of two serialized marker transforms and can move it
 * back. The first Apply records the anchor's local pose, and later Applies keep that record, so
 * Reset returns to the pose from before any layout was applied.
 */
using UnityEngine;

namespace Components.CountDown
{
    //倒计时位置定位修改
    public class CountDownLayoutChanger : SingletonSceneMonoBehaviour<CountDownLayoutChanger>
    {
        [SerializeField]
        private Transform AskScorePos;
        [SerializeField]
        private Transform ChooseHostPos;

        private Transform viewRoot { get { return GlobalCountdownManager.CurrentInstance.CountDownAnchor; } }

        private bool isRaw = true;
        private Vector3 rawPos;
        private Quaternion rawRot;
        private Vector3 rawScale;


        public void ApplyAskScoreLayout()
        {
            Apply(AskScorePos);
        }

        public void ApplyChooseHostLayout()
        {
            Apply(ChooseHostPos);
        }

        private void Apply(Transform target)
        {
            // Only the first Apply after construction or after Reset records the pose, so
            // switching between layouts does not overwrite the original.
            if (isRaw)
            {
                rawPos = viewRoot.localPosition;
                rawRot = viewRoot.localRotation;
                rawScale = viewRoot.localScale;
                isRaw = false;
            }

            if(viewRoot.parent!=null)
            {
                // The target's world position and rotation are converted into the parent's local
                // space. Scale is copied from the target's local scale without conversion.
                viewRoot.localPosition = viewRoot.parent.InverseTransformPoint(target.position);
                viewRoot.localRotation = Quaternion.Inverse(viewRoot.parent.rotation) * target.rotation;
                viewRoot.localScale = target.localScale;
            }
            else
            {
                viewRoot.localPosition = target.position;
                viewRoot.localRotation = target.rotation;
                viewRoot.localScale = target.localScale;
            }
        }

        public void Reset()
        {
            // When no Apply has run, nothing is saved, so Reset does nothing.
            if (!isRaw)
            {
                viewRoot.localPosition = rawPos;
                viewRoot.localRotation = rawRot;
                viewRoot.localScale = rawScale;
                isRaw = true;
            }
        }
    }
}
