/*
 * Builds the intro for one win-type label. Show hides the object at once, sets it to triple size
 * and zero alpha, and returns a sequence without playing it. When that sequence starts, it
 * activates the object and plays the vocal for the user's region. It then fades to full alpha
 * while shrinking to normal size, and finally waits as long as the vocal lasts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public class WinType : MonoBehaviour
    {
        public string type;
        [SerializeField]
        Text _textName;
        public string Name
        {
            get { return _textName.text; }
            set { _textName.text = value; }
        }
        /// <summary>
        /// Calls GetComponent on every access, so a CanvasGroup must be present on this object.
        /// </summary>
        CanvasGroup Group { get { return GetComponent<CanvasGroup>(); } }

        public float showAnimDuration = 0.3f;
        public Tween Show()
        {
            gameObject.SetActive(false);
            transform.localScale = Vector3.one * 3;
            Group.alpha = 0;
            var region = Components.App.database.UserRegion.Id;
            var dura = MahjongAudioSourceManager.Instance.GetWinTypeVocalDuration(type, region);
            // The ease is set on each tween, so fade and scale share one InCubic curve
            // over showAnimDuration.
            return DOTween.Sequence().Join(Group.DOFade(1, this.showAnimDuration).SetEase(Ease.InCubic)).Join(transform.DOScale(1, this.showAnimDuration).SetEase(Ease.InCubic)).OnStart(() => {
                gameObject.SetActive(true);
                MahjongAudioSourceManager.Instance.PlayWinTypeVocal(type, region);
            })
            .AppendInterval(dura);
        }
    }
}
