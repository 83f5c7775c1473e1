/*
 * Holds one character's animation settings: the pose and emotion animator controllers, the
 * gesture, stance and emotion the character starts in, and the pools that bind clips to each. Load
 * reads the asset from Resources using the character id.
 */
using UnityEngine;

namespace Components.Avatar
{
    [CreateAssetMenu(fileName = "AvatarAnimations", menuName = "3D形象动画配置", order = 0)]
    public class AvatarAnimationConfig : ScriptableObject
    {
        [Header("该角色的基本动画设置")]
        public RuntimeAnimatorController poseAnimController;
        public RuntimeAnimatorController emotionAnimController;
        public AvatarGesture initialGesture;
        public AvatarStance initialStance;
        public AvatarEmotion initialEmotion;

        [Header("动画剪辑绑定")]
        public AvatarGestureAnimPool gestures;
        public AvatarStanceAnimPool stances;
        public AvatarEmotionAnimPool emotions;

        public static AvatarAnimationConfig Load(string characterId)
        {
            return Resources.Load<AvatarAnimationConfig>($"Avatar/{characterId}/AvatarAnimations");
        }
    }   
}
