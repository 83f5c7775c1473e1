/*
 * Drives the home page avatar and the optional info panel from a character model. RefreshModel
 * always refreshes the info panel. It reloads the avatar only when the character name differs from
 * the last one shown, either through the model's RefreshCharacter stream or straight from the
 * given character. The touch handlers play a victory or waiting gesture on the avatar.
 */
using System;
using UniRx;
using UnityEngine;

using GameBase;
using Components.Avatar;
using Components.Attributes;

namespace Home2
{
    public class PlayerMainPage : MonoBehaviour
    {
        [SerializeField] private AvatarPlayer m_avatar;
        [AllowNone][SerializeField] private PlayerInfoView m_info;

        /// <summary>
        /// Kept so UpdateCharacter can read RefreshCharacter from the model passed in the same
        /// RefreshModel call.
        /// </summary>
        private Model m_model;
        /// <summary>
        /// Starts null, so the first refresh loads the avatar for any character with a non-null
        /// name.
        /// </summary>
        private string m_curUser;

        public void RefreshModel(Model model)
        {
            m_model = model;
            UpdateInfo(model.Character);
            // 换人时才改变形象
            if (m_curUser != model.Character.m_Name)
            {
                UpdateCharacter(model.Character);
                m_curUser = model.Character.m_Name;
            }
        }

        void UpdateCharacter(TCharacterBase chr)
        {
            if (m_model.RefreshCharacter != null)
            {
                // 如需等在线奖励刷新后再更新形象
                m_model.RefreshCharacter.Subscribe((c) =>
                    m_avatar.Refresh(c.AvatarSex, c.m_Avatar, true)
                );
            }
            else
            {
                m_avatar.Refresh(chr.AvatarSex, chr.m_Avatar, true);
            }
        }

        void UpdateInfo(TCharacterBase chr)
        {
            if (m_info == null) return;

            m_info.RefreshModel(PlayerInfoView.Model.FromCharacter(chr));
        }

        public void OnTouchHead()
        {
            m_avatar.anim.Play(AvatarAnimMix.Make(gesture: AvatarGesture.Victory));
        }

        public void OnTouchBody()
        {
            m_avatar.anim.Play(AvatarAnimMix.Make(gesture: AvatarGesture.Waiting));
        }

        /// <summary>
        /// Context-menu entry that refreshes the page with a default TCharacterBase.
        /// </summary>
        [ContextMenu("Test")]
        void Test()
        {
            RefreshModel(new Model
            {
                Character = new TCharacterBase(),
            });
        }

        public class Model
        {
            public TCharacterBase Character;
            public IObservable<TCharacterBase> RefreshCharacter;
        }
    }
}
