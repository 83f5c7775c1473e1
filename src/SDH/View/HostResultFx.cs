/*
 * Displays the chosen host suit as an image that ends up centered in HostToRoot and sized to it.
 * Play clones a hidden template with the suit's sprite, then either snaps it into place or runs an
 * optional pop-and-fly followed by an optional flash, returning the summed duration. Placing a new
 * image destroys the previous one, so only one flag remains.
 */
using Components.Effects;
using ChinesePokerAI.SDH;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace SDH.View
{
    public class HostResultFx : MonoBehaviour
    {
        [SerializeField]
        private Image HostImagePrefab;

        [SerializeField]
        private RectTransform HostToRoot;

        [SerializeField]
        private Sprite[] HostSprites;

        private Image _currentHostImage;

        void Awake()
        {
            // Clones inherit the inactive state, so each new image stays hidden until a step
            // activates it.
            HostImagePrefab.gameObject.SetActive(false);
        }

        /// <returns>动画长度</returns>
        public float Play(TCardHostType hostType, bool playAnim)
        {
            var img = MakeHostImage(hostType);
            var dur = 0f;

            if (!playAnim)
            {
                SetFinalPosAndSize(img);
                img.gameObject.SetActive(true);
            }
            else
            {
                var graphicFlash = img.GetComponent<GraphicFlashEffect>();

                PopAndFlyEffect popFly = img.GetComponent<PopAndFlyEffect>();
                
                var seq = DOTween.Sequence();

                if (popFly != null)
                {
                    popFly.flyTo = HostToRoot;
                    seq.Append(popFly.Play(() => { img.gameObject.SetActive(true); }, null)); //飞之前隐藏，飞中设置适合终点的位置大小
                    dur += popFly.TotalDuration;
                }

                seq.AppendCallback(() => { SetFinalPosAndSize(img); img.gameObject.SetActive(true); });

                if (graphicFlash != null)
                {
                    seq.Append(graphicFlash.Flash());
                    dur += graphicFlash.duration;
                }
            }

            // Zero when animation is off or neither effect component exists; e.g. a 0.6 s fly and
            // a 0.3 s flash give 0.9.
            return dur;
        }

        private void SetFinalPosAndSize(Image img)
        {
            Vector2 size = HostToRoot.rect.size;
            var rt = img.rectTransform;
            rt.SetParent(HostToRoot, false);
            rt.pivot = Vector2.one * 0.5f;
            rt.anchorMin = Vector2.one * 0.5f;
            rt.anchorMax = Vector2.one * 0.5f;
            rt.anchoredPosition = Vector2.zero;
            rt.sizeDelta = size;

            // Runs before the new image is recorded, so the old flag is destroyed and not the one
            // being placed.
            ClearHostFlag();

            _currentHostImage = img;
        }

        public void ClearHostFlag()
        {
            if (_currentHostImage != null)
            {
                Destroy(_currentHostImage.gameObject);
            }
        }

        private Sprite GetHostSprite(TCardHostType hostType)
        {
            // The enum value is the array index, so HostSprites must follow the TCardHostType
            // order.
            return HostSprites[(int) hostType];
        }

        private Image MakeHostImage(TCardHostType hostType)
        {
            var image = Instantiate<Image>(HostImagePrefab);
            image.sprite = GetHostSprite(hostType);
            image.transform.SetParent(HostImagePrefab.transform.parent, false);
            image.rectTransform.anchoredPosition = HostImagePrefab.rectTransform.anchoredPosition;

            return image;
        }
    }
}
