/*
 * Shows the player's avatar by passing the model's UserPropInfo to AvatarPlayer.Refresh on each
 * model update; the timeTaken argument is left unchanged.
 */
#pragma warning disable CS0618  //Suppress obsolete warning

using UnityEngine;
using UniRx;
using Components;
using Components.Avatar;
using Nornerio.Bamboo.Prop.Data;

namespace Home2
{
    public class HomePlayerAvatarView : ModelingViewInTime<HomePlayerAvatarView.Model>
    {
        [SerializeField] private AvatarPlayer m_avatar;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            m_avatar.Refresh(model.UserInfo);
        }

        public class Model
        {
            public UserPropInfo UserInfo;
        }
    }
}
