/*
 * Drives the hall avatar's idle animation cycle and plays one-off gestures on request. Once the
 * AvatarPlayer reports that its character has spawned, a looping coroutine runs idle, a left-foot
 * group pose, idle, a waiting pose and a right-foot group pose. The three timed poses are held for
 * the inspector durations. A greeting model stops that loop, plays the waiting gesture once and
 * then restarts the loop. Re-enabling the object restarts the loop only after spawn, since
 * deactivating a GameObject stops its coroutines.
 */
using System.Collections;
using static Common.GameConfig;
using Components;
using Components.Avatar;
using UnityEngine;

namespace Home3D
{
    /// <summary>
    /// 3D主界面人物展示UI
    /// </summary>
    public class Home3DAvatarShowView :
        ModelingViewInTime<Home3DAvatarShowView.Model>
    {
        public enum ShowType
        {
            greeting,
        }

        [SerializeField]
        private AvatarPlayer _AvatarPlayer;

        [SerializeField] private float m_LeftFootLoopTime = 3f;
        [SerializeField] private float m_BreatheIdleTime = 3f;
        [SerializeField] private float m_RightFootLoopTime = 3f;

        [System.Serializable]
        public class Model
        {
            public ShowType showType;
        }


        /// <summary>
        /// Set once the avatar has spawned; it guards both the gesture path and the restart in
        /// OnEnable.
        /// </summary>
        private bool m_IsSpawnComplete;


        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            ShowType type = model.showType;
            switch (type)
            {
                case ShowType.greeting:
                    PlayAction(AvatarGesture.Waiting);
                    break;
            }
        }

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the listener lasts as long as the
            // object.
            _AvatarPlayer.OnSpawnComplete.AddListener(OnSpawnComplete);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _AvatarPlayer.OnSpawnComplete.RemoveListener(OnSpawnComplete);
        }

        void OnSpawnComplete(AvatarPlayer avatarPlayer, GameObject characterObj, AvatarCharacter genderType)
        {
            m_IsSpawnComplete = true;

            StartCoroutine(PlaySettedAnimations());
        }

        void OnEnable()
        {
            if (m_IsSpawnComplete)
            {
                StartCoroutine(PlaySettedAnimations());
            }
        }

        IEnumerator PlaySettedAnimations()
        {

            // Runs until stopped by StopAllCoroutines or by deactivation. Each pass takes the idle
            // clips' lengths plus the three hold times, which is 9 seconds of holds with the
            // defaults.
            while (true)
            {
                // Idle plays to completion before each pose change. The group and waiting poses
                // start without waiting and are held by WaitForSeconds instead.
                yield return _AvatarPlayer.anim.Play(AvatarAnimMix.Make(AvatarGesture.Idle, AvatarStance.Standing, AvatarEmotion.Peace), true).WaitForCompletion();

                _AvatarPlayer.anim.Play(AvatarAnimMix.Make(AvatarGesture.IdleGroup, AvatarStance.StandingGroup, AvatarEmotion.Peace, "left", "left"), true);

                yield return new WaitForSeconds(m_LeftFootLoopTime);

                yield return _AvatarPlayer.anim.Play(AvatarAnimMix.Make(AvatarGesture.Idle, AvatarStance.Standing, AvatarEmotion.Peace), true).WaitForCompletion();

                _AvatarPlayer.anim.Play(AvatarAnimMix.Make(AvatarGesture.Waiting, AvatarStance.Standing, AvatarEmotion.Peace), true);

                yield return new WaitForSeconds(m_BreatheIdleTime);

                _AvatarPlayer.anim.Play(AvatarAnimMix.Make(AvatarGesture.IdleGroup, AvatarStance.StandingGroup, AvatarEmotion.Peace, "right", "right"), true);

                yield return new WaitForSeconds(m_RightFootLoopTime);

            }
        }

        void PlayAction(AvatarGesture gesture)
        {
            if (m_IsSpawnComplete)
            {
                // Stopping all coroutines ends the idle loop so it cannot replace the gesture
                // mid-play.
                StopAllCoroutines();
                StartCoroutine(PlayActionCor(gesture));
            }
        }

        IEnumerator PlayActionCor(AvatarGesture gesture)
        {
            yield return _AvatarPlayer.anim.Play(AvatarAnimMix.Make(gesture: gesture), true).WaitForCompletion();

            // After the gesture finishes, the idle loop starts again from its first step.
            StartCoroutine(PlaySettedAnimations());
        }
    }
}
