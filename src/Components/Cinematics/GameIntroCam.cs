/*
 * Drives a dedicated intro camera through an Animator. Ready swaps in the drama's controller,
 * activates this object, sets IsGameStarted to false, disables the main camera and copies its
 * field of view. Play sets IsGameStarted to true and clears IsReady. Exit, also reached through
 * OnIntroAnimFinish, re-enables the main camera, deactivates this object and fires onExit.
 * GameIntroView.PlayIntro does nothing while IsReady is false, so Ready must come before Play.
 */
using UnityEngine;
using UnityEngine.Events;
using Components.Attributes;

namespace Components.Cinematics
{
    public class GameIntroCam : MonoBehaviour
    {
        [AllowNoneAttribute]
        [SerializeField] private Camera mainCam;
        [SerializeField] private Camera gameIntroCam;
        [SerializeField] private Animator animator;
        public UnityEvent onExit;
        
        public bool IsReady { get; private set; }

        /// <summary>
        /// Uses the CameraManager's current main camera whenever a manager instance is found, and
        /// falls back to the serialized mainCam only when there is none.
        /// </summary>
        private Camera MainCam
        {
            get
            {
                if (Cam.CameraManager.FindInstance != null)
                {
                    return Cam.CameraManager.FindInstance.CurrentMainCamera;
                }

                return mainCam;
            }
        }

        private void SetDramaAnimation(GameIntroDrama drama)
        {
            if (drama == null)
            {
                PrettyLog.Error("Failed to set GameIntroCam's aniamtion: GameIntroDrama is null");
                return;
            }

            var introCamAnim = drama.IntroCamAnim;
            if (animator.runtimeAnimatorController != introCamAnim)
            {
                // 只在必要时切换，以免重置动画播放
                animator.runtimeAnimatorController = introCamAnim;
            }
        }

        public void Ready(GameIntroDrama drama)
        {
            SetDramaAnimation(drama);
            gameObject.SetActive(true);
            animator.SetBool("IsGameStarted", false);
            var mainCam = MainCam;
            if (mainCam != null)
            {
                mainCam.enabled = false;
                if (gameIntroCam != null)
                {
                    // Copying the field of view makes the intro camera start with the same view
                    // angle as the camera it replaces.
                    gameIntroCam.fieldOfView = mainCam.fieldOfView;
                }
            }

            IsReady = true;
        }

        public void Play(GameIntroDrama drama)
        {
            SetDramaAnimation(drama);
            animator.SetBool("IsGameStarted", true);
            IsReady = false;
        }

        public void Exit()
        {
            if (MainCam != null)
            {
                MainCam.enabled = true;
            }

            gameObject.SetActive(false);
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                animator.SetBool("IsGameStarted", false);
            }

            IsReady = false;
            // GameIntroView subscribes its OnIntroCamExit here, which restores the secondary UI
            // that was faded on entry.
            onExit.Invoke();
        }

        public void OnIntroAnimFinish()
        {
            // 播放完毕后自动退出
            Exit();
        }

    }
}
