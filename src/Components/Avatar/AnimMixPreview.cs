/*
 * Preview panel that builds one shared AvatarAnimMix from three enum dropdowns and two key fields,
 * then plays it on every assigned avatar when the preview button is clicked. Dropdowns write into
 * the mix as they change, while key texts are copied only at click time. A toggle shifts the
 * mixing camera between its first and second child, and the second one is aimed at a newly
 * generated avatar's neck.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UniRx;
using Cinemachine;

namespace Components.Avatar
{
    /// <summary>
    /// 动画混合用的动作片段(手势、动作、表情).
    /// 现阶段用于动作编辑器.
    /// </summary>
    public class AnimMixPreview : MonoBehaviour
    {
        [SerializeField] private Dropdown dropdown_Gesture;
        [SerializeField] private Dropdown dropdown_Stance;
        [SerializeField] private Dropdown dropdown_Emotion;
        [SerializeField] private Button btn_preview;
        [SerializeField] private AvatarPlayer[] avatars;
        [SerializeField] private Toggle toggle_focusFace;
        [SerializeField] private Slider slider_speed;
        [SerializeField] private Text text_speed;
        [SerializeField] private InputField input_gesture;
        [SerializeField] private InputField input_stance;
        [SerializeField] private CinemachineMixingCamera camera_mix;
        /// <summary>
        /// Shared by every dropdown and the button; each preview reuses it, so earlier selections
        /// persist until changed.
        /// </summary>
        private AvatarAnimMix m_animMix = AvatarAnimMix.Make(null, null, null);

        private void Start()
        {
            InitDropdown<AvatarGesture?>(dropdown_Gesture, g => m_animMix.gesture = g);
            InitDropdown<AvatarStance?>(dropdown_Stance, s => m_animMix.stance = s);
            InitDropdown<AvatarEmotion?>(dropdown_Emotion, e => m_animMix.emotion = e);

            btn_preview.onClick.AddListener(() =>
            {
                if (input_gesture != null)
                    m_animMix.gestureKey = input_gesture.text;
                if (input_stance != null)
                    m_animMix.stanceKey = input_stance.text;
                avatars.ForEach(PlayAnim);
            });
            toggle_focusFace.OnValueChangedAsObservable()
                .Select(o => Convert.ToInt32(o))
                .Subscribe(v =>
                {
                    // The toggle maps to 0 or 1, so on gives weights 0 and 1 (second camera only)
                    // and off gives 1 and 0.
                    camera_mix.SetWeight(0, 1 - v);
                    camera_mix.SetWeight(1, v);
                });
        }


        private void PlayAnim(AvatarPlayer avatar)
        {
            if (avatar == null) return;

            // An avatar with no built model first gets a random one of either sex, and the face
            // camera is then set to look at and follow its neck point.
            if (!avatar.isValid)
            {
                avatar.CreateRandomAnySex();
                camera_mix.ChildCameras[1].LookAt = avatar.poi[AvatarPoi.Interest.Neck];
                camera_mix.ChildCameras[1].Follow = camera_mix.ChildCameras[1].LookAt;
            }

            avatar.anim.Play(m_animMix, true);
        }


        private void InitDropdown<T>(Dropdown dropdown, Action<T> setValueFunc)
        {
            // T must be a nullable enum such as AvatarGesture?, since its underlying enum supplies
            // the option names.
            var enumType = Nullable.GetUnderlyingType(typeof(T));
            dropdown.ClearOptions();
            dropdown.AddOptions(new[] { "NULL" }.ToList());
            dropdown.AddOptions(Enum.GetNames(enumType).Select(i => new Dropdown.OptionData() { text = i }).ToList());
            dropdown.onValueChanged.AsObservable()
                .Select(_ => dropdown.options[dropdown.value].text)
                .Select(
                    t =>
                    {
                        // Option 0 is the added "NULL" entry and yields default(T), which is null
                        // for a nullable T and sets that part of the mix to null; any other text
                        // is parsed by enum name.
                        if (t != "NULL") return (T)Enum.Parse(enumType, t);
                        return default(T);
                    })
                .Subscribe(v => setValueFunc(v));
        }
    }
}
