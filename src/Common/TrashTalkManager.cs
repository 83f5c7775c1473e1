/*
 * Runs quick chat in a room: it owns the phrase list, the send button and the playback of phrases.
 * Two model types arrive through the UpdateModel overrides. Model supplies the send callback and
 * button visibility. TTrashTalkInfo carries a phrase id with a ban flag and seat, and is played
 * when allowed. Playback goes through the portrait view when one is assigned, otherwise it plays
 * at once: audio, then a chat bubble, and for seat 0 a coroutine that locks the button for the
 * audio length. Send forwards a chosen phrase to the callback and to the onTrashTalk event.
 */
using UnityEngine;
using Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameBase;
using Components.PlayerInfo;
using Components.Avatar;
using Common.GameModel;
using Common.GameModel.View;
using UnityEngine.Events;
using UnityEngine.UI;
using Components.UI;

namespace Common
{
    public class TrashTalkManager : ModelingViewInTime<TrashTalkManager.Model, TTrashTalkInfo> {
        static TrashTalkManager _instance;
        /// <summary>
        /// An external lock set through Available; when it is false, the end of self-speaking does
        /// not re-enable the button.
        /// </summary>
        bool _available = true;
        System.Action<TrashTalk> onClickTrashTalk;
        public BubbleManager BubbleManager;
        public Button ButtonTrashTalk;
        public TrashTalkConfig TrashConfig;
        public TrashTalk[] TrashTalks;
        public TrashTalkEvent onTrashTalk;
        public float mouseAnimScale = 1000f;
        private Coroutine prevWaitCoroutine;
        private bool _trashTalkConfigInited;
        public BubbleViewHub bubbleHub;
        public PortraitsView portraits;

        void Awake() {
            // Awake registers this object as the static instance and picks the per-game phrase
            // list early.
            _instance = this;
            initTrashTalkConfig();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            _instance = null;
        }
        
        public static TrashTalkManager Instance {
            get {
                if(_instance == null) {
                    // Lazy lookup for access before Awake or after destroy; this stays null when
                    // no manager exists.
                    _instance = GameObject.FindObjectOfType<TrashTalkManager>();
                }
                return _instance;
            }
        }

        public static bool HasInstance {
            // Reading this may trigger the scene search in Instance.
            get { return Instance != null; }
        }

        [Serializable]
        public class TrashTalkEvent : UnityEvent<TrashTalk> {}

        protected override void UpdateModel(TTrashTalkInfo model, ref float timeTaken) {
            // Every incoming message updates button visibility from its ban flag, even if the id
            // is unknown.
            ButtonTrashTalk.gameObject.SetActive(!model.isBan);
            // An unknown id gives null, so nothing is played.
            var talk = FindById(model.content);
            if(model.isBan == false && talk != null) {
                PlayTalk(talk, (int)model.viewSeat, model.sex, model.regionId);
            }
        }

        protected override void UpdateModel(Model model, ref float timeTaken) {
            onClickTrashTalk = model.onClickTrashTalk;
            ButtonTrashTalk.gameObject.SetActive(model.canShow);
        }

        public bool Available {
            set {
                _available = value;
                ButtonTrashTalk.interactable = _available;
            }
        }

        bool IsSelfSpeaking {
            set {
                // Ending self-speech leaves the button disabled while Available is false; starting
                // self-speech always disables it.
                if (!value && !_available) {
                    return;
                }
                ButtonTrashTalk.interactable = !value;
            }
        }

        private void initTrashTalkConfig()
        {
            // Runs once, from Awake or Show. The list is replaced only when the config returns a
            // non-empty array for the current game sign; otherwise the inspector list stays.
            if(!_trashTalkConfigInited)
            {
                string gameSign = AppController.GameSign;
                if (TrashConfig != null && !string.IsNullOrEmpty(gameSign))
                {
                    TrashTalk[] gameTrash = TrashConfig.GetTrashConfig(gameSign);
                    if (gameTrash != null && gameTrash.Length > 0)
                    {
                        TrashTalks = gameTrash;
                    }
                }
                _trashTalkConfigInited = true;
            }
        }

        public void Show() {
            initTrashTalkConfig();
            PopupConfig.Instance.Show<TrashTalkCanvas>();
        }

        public TrashTalk FindById(string id) {
            // Returns the first phrase with a matching id, or null.
            return TrashTalks.FirstOrDefault(t => t.id == id);
        }

        public void PlayTalk(TrashTalk trashTalk, int seatIdx, TSex sex, string regionID) {
            if(portraits != null) {
                // The portrait stays up for the clip length plus 0.2 seconds, for example 2.0
                // becomes 2.2.
                float duration = AudioSourceMgr.instance().getTrashTalkDuration(sex, regionID, trashTalk.id) + 0.2f;
                // Audio and bubble are deferred to the portrait's onPlay callback instead of
                // starting here.
                portraits.ShowPortrait(new PortraitsModel.Act() {
                    seat = (TSeatType)seatIdx,
                    playTime = duration,
                    onPlay = () => DoPlayTrashTalk(trashTalk, seatIdx, sex, regionID)
                });

                // The seat's avatar plays the trash-talk gesture and emotion, both keyed by the
                // phrase's anim_key.
                RoomPlayerAvatar.Instance.Avatars[seatIdx].anim.Play(AvatarAnimMix.Make(gesture:AvatarGesture.TrashTalk, emotion:AvatarEmotion.TrashTalk, gestureKey:trashTalk.anim_key, emotionKey:trashTalk.anim_key), true);
            } else {
                DoPlayTrashTalk(trashTalk, seatIdx, sex, regionID);
            }
        }

        private void DoPlayTrashTalk(TrashTalk trashTalk, int seatIdx, TSex sex, string regionID) {
            // The duration returned by playTrashTalk sizes both the bubble and the button lock.
            float duration = AudioSourceMgr.instance().playTrashTalk(sex, regionID, trashTalk.id);
            if(bubbleHub != null) {
                bubbleHub.ShowBubble(seatIdx, trashTalk.text, duration);
            } else {
                this.BubbleManager.ChatBubbles[seatIdx].Popup(trashTalk.text, duration);
            }

            // Only seat 0 locks the send button.
            if(seatIdx == 0) {
                // Restarting the wait stops an earlier talk from re-enabling the button midway
                // through a newer one.
                if(prevWaitCoroutine != null) StopCoroutine(prevWaitCoroutine);
                prevWaitCoroutine = StartCoroutine(CoWaitForTalk(duration));
            }
        }

        IEnumerator CoWaitForTalk(float duration) {
            IsSelfSpeaking = true;
            // Uses scaled game time: at 10.0 s with a 2.2 s clip, the button unlocks once
            // Time.time reaches 12.2.
            float endTime = Time.time + duration;
            while(Time.time < endTime) {
                yield return null;
            }
            IsSelfSpeaking = false;
            prevWaitCoroutine = null;
        }

        public void Send(TrashTalk trashTalk) {
            // The callback is optional, but onTrashTalk is invoked on every call.
            if(onClickTrashTalk != null) {
                onClickTrashTalk(trashTalk);
            }
            onTrashTalk.Invoke(trashTalk);
        }

        public class Model {
            public bool canShow;
            public Action<TrashTalk> onClickTrashTalk;
            public Model(bool canShow, Action<TrashTalk> onClickTrashTalk) {
                this.canShow = canShow;
                this.onClickTrashTalk = onClickTrashTalk;
            }

            /// <summary>
            /// Returns false for the two listed game signs and true for all others.
            /// </summary>
            public static bool IsInitShow(string gameSign) {
                if(gameSign == "3DSITUAN" || gameSign == "3DSREQW") {
                    return false;
                } else {
                    return true;
                }
            }
        }
    }

}
