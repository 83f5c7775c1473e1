/*
 * Applies GameIntroModel updates to the game intro. EnterIntro and BalanceIntro put the player's
 * avatar in front, then either ready introCam or move the free-look camera to a preset, and fade
 * the secondary UI. PlayIntro runs the drama and then the camera animation. Any other state calls
 * QuitIntro. Faded UI comes back only through OnIntroCamExit, which introCam.onExit calls, or
 * which QuitIntro calls directly when there is no introCam. Every step returns early while the
 * component is inactive or disabled.
 */
using Cheers;
using UnityEngine;
using Components.Attributes;
using UnityEngine.Events;
using UnityEngine.UI;
using Components.Cam;
using Components.PlayerInfo;
using Common;

namespace Components.Cinematics
{
    public class GameIntroView : ModelingViewInTime<GameIntroModel>
    {
        [Header("开场动画通用设置")]
        [SerializeField] private bool autoEnter;
        [AllowNoneAttribute]
        [SerializeField] GameIntroCam introCam;
        
        [SerializeField] private AudioSource introFxAudioSrc;
        [SerializeField] private AudioClip introFxSfx;
        
        [SerializeField] private float secondaryAlpha = 0.5f;
        [SerializeField] private CanvasGroup[] secondaryUI;
        public GameObject SecondaryGameObject { get; set; }
        
        [Header("玩家本人形象设置")]
        [Tooltip("等待开局时，是否将自己的形象单独渲染在最前（UI层）")]
        [SerializeField] private bool selfInFrontWhenWaiting;
        [AllowNoneAttribute]
        [SerializeField] private RawImage selfImage;

        [Header("回调")]
        public UnityEvent onPlayComplete;

        const string LayerImageAvatar = "BottomCharacters";
        const string LayerCharacter = "Characters";
        RoomPlayerAvatar avatars { get { return RoomPlayerAvatar.GetInstance(false); } }

        /// <summary>
        /// Takes the parent of the first entry in Avatars as the player's own avatar root.
        /// </summary>
        GameObject selfAvatarRoot { get { return avatars.Avatars[0].transform.parent.gameObject; } }

        /// <summary>
        /// When true, moves the avatar hierarchy to the BottomCharacters layer and shows the avatar
        /// camera and selfImage. When false, moves it back to Characters and hides both. It does
        /// nothing unless selfImage is set and selfInFrontWhenWaiting is on.
        /// </summary>
        void ShowSelfInFront(bool isInFront)
        {
            if (selfImage == null || !selfInFrontWhenWaiting) return;
            if (selfAvatarRoot == null) return;
            var layer = isInFront ? LayerMask.NameToLayer(LayerImageAvatar) : LayerMask.NameToLayer(LayerCharacter);
            selfAvatarRoot.SetLayerRecursively(layer);
            // 设置是否可见
             avatars.SetCameraActive(isInFront);
            selfImage.gameObject.SetActive(isInFront);
        }

        /// <summary>
        /// When faded, each group gets secondaryAlpha (0.5 by default) and stops taking raycasts
        /// and input, and SecondaryGameObject is hidden. When not faded, alpha 1 and interaction
        /// are restored. Null entries in the array are skipped.
        /// </summary>
        void FadeSecondaryUI(bool isFaded)
        {
            secondaryUI.ForEach(sui =>
            {
                if (sui == null) return;
                sui.alpha = isFaded ? secondaryAlpha : 1.0f;
                sui.blocksRaycasts = !isFaded;
                sui.interactable = !isFaded;
            });

            if (SecondaryGameObject != null)
            {
                SecondaryGameObject.SetActive(!isFaded);
            }
        }

        [global::TestModel]
        public GameIntroModel testModel;

        /// <summary>
        /// Looked up on every access, so the drama must sit on this same GameObject. When it is
        /// absent, callers take their null branches.
        /// </summary>
        GameIntroDrama drama { get { return GetComponent<GameIntroDrama>(); } }

        void Start()
        {
            // 动画退场时改变UI
            if (introCam != null)
            {
                // The listener is added before EnterIntro or QuitIntro so that an Exit started
                // from QuitIntro already restores the UI.
                introCam.onExit.AddListener(OnIntroCamExit);
            }

            if (autoEnter)
            {
                EnterIntro();
            }
            else
            {
                QuitIntro();
            }
        }
        
        protected override void UpdateModel(GameIntroModel model, ref float timeTaken)
        {
            if (!isActiveAndEnabled)
            {
                // 界面不应更新
                return;
            }

            // Infos are pushed before the state switch so that a Play in this same update already
            // sees them, for example the VS screen that reads them in its Play.
            if (model.playerInfos != null && drama != null)
            {
                drama.UpdatePlayerInfos(model.playerInfos);
            }
            switch (model.state)
            {
                case GameIntroModel.State.Ready:
                    EnterIntro();
                    break;
                case GameIntroModel.State.Play:
                    // A history model passes isAnim false, so the intro is skipped and the
                    // callbacks fire at once.
                    timeTaken = PlayIntro(!model.isHistory, model.playedCallback);
                    break;
                case GameIntroModel.State.Balance:
                    timeTaken = 0.1f; // 没有时间表示 Balance 不能打断
                    BalanceIntro();
                    break;
                default:
                    QuitIntro();
                    break;
            }

        }

        [ClickMe]
        public void BalanceIntro()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            ShowSelfInFront(true);

            if (introCam != null)
            {
                introCam.Ready(drama);
            }
            else
            {
                // Without an intro camera, balance uses the RoomGameBalance preset, while
                // EnterIntro uses RoomGameReady.
                Cam.CameraManager.FindInstance.FreeLook(Cam.CameraPresetHelper.RoomGameBalance);
            }

            FadeSecondaryUI(true);
        }

        [ClickMe]
        public void EnterIntro()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            ShowSelfInFront(true);

            if (introCam != null)
            {
                introCam.Ready(drama);
            }
            else
            {
                Cam.CameraManager.FindInstance.FreeLook(Cam.CameraPresetHelper.RoomGameReady);
            }
            FadeSecondaryUI(true);
        }

        /// <summary>
        /// Returns the seconds the drama reports, or 0 when it skips. Because &amp;&amp; binds
        /// tighter than ||, it also returns 0 when introCam exists but Ready was not called. For
        /// example, a Play model that arrives without a prior Ready shows nothing.
        /// </summary>
        public float PlayIntro(bool isAnim, System.Action playedCallback = null)
        {
            if (!isActiveAndEnabled || introCam != null && !introCam.IsReady)
            {
                return 0f;
            }
            if (!isAnim)
            {
                ShowSelfInFront(false);
                onPlayComplete.Invoke();
                playedCallback?.Invoke();
                QuitIntro();
                return 0f;
            }
            
            ShowSelfInFront(false);
            // 开场动画包括镜头动画和UI/场景动画
            float time = 0f;
            if (drama != null)
            {
                // 播放卡通动画和Dotween动画，并返回出完场所需的最长时间。
                time = drama.Play(() =>
                {
                    // 播放镜头动画（此视图Root Active，已播放完毕）
                    if (introCam != null)
                    {
                        introCam.Play(drama);
                    }
                    else
                    {
                        QuitIntro();
                    }

                    // 开场动画播放完毕后调用的回调
                    onPlayComplete.Invoke();
                    playedCallback?.Invoke();
                });
            }
            else
            {
                // With no drama, the callbacks still fire so the caller is not left waiting, and
                // the result stays 0.
                onPlayComplete.Invoke();
                playedCallback?.Invoke();
                QuitIntro();
            }

            return time;
        }

        [ClickMe]
        public void QuitIntro()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (introCam != null)
            {
                // 如开放动画没完成则退出，闪退收尾
                introCam.Exit();
            }
            else
            {
                // Without an introCam, the free-look camera is reset here instead of through Exit.
                Cam.CameraManager.FindInstance.ResetLook();
                // 没有单独的 introCam，退场不会触发 OnIntroCamExit，手动触发
                OnIntroCamExit();
            }
        }

        void OnIntroCamExit()
        {
            FadeSecondaryUI(false);
        }

        void OnPlaySfx()
        {
            if (introFxAudioSrc != null && introFxSfx != null)
            {
                // Plays the clip once, and only when both the source and the clip are assigned.
                introFxAudioSrc.PlayOneShot(introFxSfx);
            }
        }

        [ClickMe]
        void PlayIntroTest()
        {
            // Runs the non-animated path: the avatar goes back to its normal layer, the callbacks
            // fire and the intro quits.
            PlayIntro(false);
        }
    }
}
