/*
 * Popup that lists every quick-chat phrase as a button. On Start it empties the list container,
 * then creates one prefab button per entry in TrashTalkManager's TrashTalks. A click reports the
 * phrase id to GAImportRoom, passes the phrase to TrashTalkManager.Send, and closes the popup
 * through PopupConfig.
 */
using GameBase;
using Components;
using Components.Attributes;
using Components.Avatar;
using Components.PlayerInfo;
using Components.UI;
using Common.GameModel.Layout;
using Common.GameModel.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common
{
    public class TrashTalkCanvas : MonoBehaviour {
        public GameObject TalkButtonPrefab;
        [SerializeField]
        Transform listTransform;
        
        public void Start() {
            // Clears any existing children so that reopening does not duplicate buttons.
            listTransform.DestroyAllChildren();
            foreach(var trashTalk in TrashTalkManager.Instance.TrashTalks) {
                InstantiateButton(trashTalk);
            }
        }

        private void InstantiateButton(TrashTalk trashTalk) {
            var btn = GameObject.Instantiate(TalkButtonPrefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            btn.transform.SetParent(listTransform, false);
            btn.GetComponentInChildren<Text>().text = trashTalk.text;
            // Each lambda captures its own phrase, so every button sends its own entry.
            btn.GetComponent<Button>().onClick.AddListener(() => OnTrashTalkClicked(trashTalk));
        }

        void OnTrashTalkClicked(TrashTalk trashTalk) {
            GAImportRoom.TrashTalk(trashTalk.id);
            TrashTalkManager.Instance.Send(trashTalk);
            Hide();
        }

        public void Hide() {
            PopupConfig.Instance.Hide<TrashTalkCanvas>();
        }
    }
}
