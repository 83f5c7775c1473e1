/*
 * A general-purpose view with optional references to a root object, Text, TextMesh, Image,
 * UrlImage, Button and 3D tap view. Each Show overload updates the parts that are assigned, skips
 * the null ones, and returns this so calls can be chained. Show(bool, time) sets goActive. With
 * time ≥ 0, it starts a DOTween sequence keyed by this component that sets goActive back to the
 * opposite when it ends. A later Show(bool) kills that sequence first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Components.Attributes;
using DG.Tweening;
using System;

namespace Components.UI
{
    /// <summary>
    /// A concrete, non-generic subclass so Unity can serialize an array of FlagViews.
    /// </summary>
    [Serializable] public class FlagViewArray : SerializableArray<FlagView> { }

    [AllowNone]
    public class FlagView : MonoBehaviour
    {
        public GameObject goActive;
        public Text txtInfo;
        public TextMesh txtMesh;
        [FormerlySerializedAs("imgReplace")] public Image img;
        public UrlImage imgUrl;
        public Button btn;
        public Components.ServerEvent.View.TapDelegateBaseView btn3D;

        public FlagView Show(bool show, float time = -1f)
        {
            if (goActive == null) return this;

            // Killing a pending sequence runs its onKill, which flips goActive. The SetActive
            // below runs afterwards, so it decides the final state.
            DOTween.Kill(this);
            goActive.SetActive(show);
            
            // Example: Show(true, 3) shows now and hides after 3 seconds, once the sequence
            // finishes and is killed.
            if(time >= 0)
                DOTween.Sequence().SetId(this).AppendInterval(time).onKill = () =>
                {
                    goActive.SetActive(!show);
                };
            
            return this;
        }

        /// <summary>
        /// A null string leaves both texts as they are but is still passed to imgUrl. With
        /// autoActive, the root is shown only for a non-empty string.
        /// </summary>
        public FlagView Show(string show, bool autoActive = false)
        {
            if (txtInfo != null &&  show != null)
                txtInfo.text = show;
            
            if (txtMesh != null && show != null)
                txtMesh.text = show;
            
            if (imgUrl != null)
                imgUrl.SetUrl(show);
            
            if (autoActive)
                Show(!string.IsNullOrEmpty(show));

            return this;
        }

        /// <summary>
        /// Formats the string and then calls Show(string) without autoActive, so visibility is
        /// unchanged.
        /// </summary>
        public FlagView ShowFormat(string show, params object[] objs)
        {
            return Show(string.Format(show, objs));
        }

        public FlagView Show(Sprite show)
        {
            if (img == null) return this;

            img.sprite = show;
            return this;
        }

        public FlagView Show(Color color)
        {
            if (img != null) img.color = color;
            return this;
        }

        /// <summary>
        /// The 3D view gets a wrapper lambda around the same callback.
        /// </summary>
        public FlagView SetSingleListener(UnityAction callback)
        {
            if (btn != null)
            {
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(callback);
            }

            if (btn3D != null)
            {
                btn3D.SetTapHandler(() => callback());
            }

            return this;
        }

        /// <summary>
        /// Only clears btn; the btn3D handler stays as it was.
        /// </summary>
        public FlagView RemoveAllListener()
        {
            if (btn != null)
            {
                btn.onClick.RemoveAllListeners();
            }

            return this;
        }

        /// <summary>
        /// Is null when the transform is not a RectTransform.
        /// </summary>
        public RectTransform rectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }
    }
}
