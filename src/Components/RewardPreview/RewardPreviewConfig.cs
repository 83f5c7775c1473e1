/*
 * Builds a 3D preview for a reward. RewardPreviewConfig is a ScriptableObject that maps each
 * stored item type to a prefab, an initial scale and a scale range. CreatePreview instantiates the
 * prefab that matches the reward and calls UpdateReward on every PreviewBuilder in the new
 * instance. AvatarPreview and CountdownPreview are two such builders.
 */
using System.Linq;
using Components.Avatar;
using Components.CountDown;
using Components.Prop.Extension;
using Components.Prop.View;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using UnityEngine;
using ViewComponents.Data;

namespace Components.RewardPreview
{
    public class AvatarPreview : PreviewBuilder
    {
        public AvatarPlayer avatarPlayer;

        /// <summary>
        /// Dresses the avatar in the reward and plays a standing, laughing dress-up pose. It then
        /// hides the skinned mesh for 0.05 s; only after that delay are the avatar's local rotation
        /// and position reset and the mesh shown again.
        /// </summary>
        public override void UpdateReward(PropertyReward reward)
        {
            avatarPlayer.Refresh(App.database.UserInfo, reward);
            avatarPlayer.anim.Play(AvatarAnimMix.Make(
                AvatarGesture.DressUp,
                AvatarStance.Standing,
                AvatarEmotion.Laugh),
                stopPlayingSequence: true);

            var renderer = avatarPlayer.avatar.GetComponent<SkinnedMeshRenderer>();
            renderer.enabled = false;
            StartCoroutine(CoroutineAnimCreator.DelayAction(0.05f, () =>
            {
                avatarPlayer.avatar.transform.localRotation = Quaternion.identity;
                avatarPlayer.avatar.transform.localPosition = Vector3.zero;
                renderer.enabled = true;
            }));
        }
    }

    public class CountdownPreview : PreviewBuilder
    {
        public PropStoredView propStoredView;

        /// <summary>
        /// Set by UpdateReward from the first CountDownObject among the children. OnDestroy relies
        /// on it having been set there.
        /// </summary>
        private CountDownObject countdownObject;

        public override void UpdateReward(PropertyReward reward)
        {
            // Only the reward's countdown-prop seeds are passed to the stored-item view.
            propStoredView.UpdateViews(
                reward.GetSafeItemSeeds().Where(seed =>
                    seed.Type == StoredItemType.COUNT_DOWN_PROP).ToArray());
            countdownObject = GetComponentInChildren<CountDownObject>();
            countdownObject.InstantiateMaterials();
            countdownObject.Countdown(GameBase.TSeatType.ADMIN, 30);
            countdownObject.IsPeace = true;
        }

        private void OnDestroy()
        {
            countdownObject.DestoryMaterials();
        }
    }

    [CreateAssetMenu(menuName = "NORNERIO/奖励预览配置", fileName = "RewardPreviewConfig")]
    public class RewardPreviewConfig : ScriptableObject
    {
        [System.Serializable]
        public class PreviewConfig
        {
            public StoredItemType type;
            public float initScale;
            public FloatRange scaleRange;
            public PreviewBuilder prefab;
        }

        public static RewardPreviewConfig Instance { get; private set; }

        public PreviewConfig[] configs;

        /// <summary>
        /// Instance is assigned at construction, so the config constructed last becomes Instance.
        /// </summary>
        public RewardPreviewConfig()
        {
            Instance = this;
        }

        /// <summary>
        /// Returns the first entry whose type equals the reward's stored item type, so with
        /// duplicate types the earliest entry wins. Returns null when no entry matches.
        /// </summary>
        public PreviewConfig GetConfig(PropertyReward reward)
        {
            var type = reward.GetStoredItemType();
            return configs.FirstOrDefault(x => x.type == type);
        }

        public PreviewBuilder CreatePreview(PropertyReward reward, Transform parent)
        {
            // A reward with no matching entry makes GetConfig return null, and reading .prefab
            // then throws a NullReferenceException. GetComponentsInChildren includes builders on
            // the root, so the prefab's own builder and any nested ones each receive UpdateReward.
            var preview = Instantiate(GetConfig(reward).prefab, parent);
            foreach (var p in preview.GetComponentsInChildren<PreviewBuilder>())
                p.UpdateReward(reward);
            return preview;
        }
    }
}
