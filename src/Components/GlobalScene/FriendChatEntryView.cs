using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Runtime.Script.Ext;

namespace Components.GlobalScene
{
    /// <summary>
    /// The chat entry button of the shared scene, shown while the user holds a chat right. It sits
    /// at one of three places (home, in a game, in a SITUAN game); after a chat right was just
    /// used it plays its tip for a while.
    /// </summary>
    public class FriendChatEntryView : ModelingView<FriendChatEntryView.Model>
    {
        public enum Location
        {
            Generic,
            InGame,
            SITUAN,
        }

        public class Model
        {
            public bool isShow;
            public Location locationType;
            public Action onClick;
            public Action onCancel;
            public bool isPlayAnim;
            /// <summary>
            /// Seconds the tip stays up when isPlayAnim is set.
            /// </summary>
            public float tipDuration;
        }

        [SerializeField]
        private GameObject root;

        [SerializeField]
        private Button btnEntry;

        [SerializeField]
        private Button btnCancel;

        [SerializeField]
        private GameObject tip;

        /// <summary>
        /// The anchors of the entry, by Location's value.
        /// </summary>
        [SerializeField]
        private RectTransform[] locations = new RectTransform[0];

        private Coroutine _tipHide;

        public override Task UpdateView(Model model)
        {
            root.SetActive(model.isShow);
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            var index = (int) model.locationType;
            if (index < locations.Length && locations[index] != null)
            {
                var rect = (RectTransform) root.transform;
                rect.SetParent(locations[index], false);
                rect.anchoredPosition = Vector2.zero;
            }

            btnEntry.gameObject.SetActive(true);
            btnCancel.gameObject.SetActive(false);
            btnEntry.onClick.SetListener(() =>
            {
                btnEntry.gameObject.SetActive(false);
                btnCancel.gameObject.SetActive(true);
                model.onClick?.Invoke();
            });
            btnCancel.onClick.SetListener(() => model.onCancel?.Invoke());

            if (_tipHide != null)
            {
                StopCoroutine(_tipHide);
                _tipHide = null;
            }
            if (tip != null)
            {
                tip.SetActive(model.isPlayAnim);
                if (model.isPlayAnim)
                {
                    _tipHide = StartCoroutine(HideTip(model.tipDuration));
                }
            }
            return Task.CompletedTask;
        }

        private IEnumerator HideTip(float delay)
        {
            yield return new WaitForSeconds(delay);
            tip.SetActive(false);
            _tipHide = null;
        }
    }
}
