/*
 * Applies fixed local transforms and focus-camera states to a list of avatar transforms each time
 * this component is enabled, and optionally resets them when it is disabled. Each SettingInfo
 * pairs one avatar transform with its camera and its target values.
 */
using Common.GameModel.View;
using UnityEngine;
using DG.Tweening;
using System;
using ViewComponents.Runtime.Other;
using UniRx;
using UnityEngine.UI;

namespace Components.Avatar
{
    public class AvatarsSetting : MonoBehaviour
    {
        [SerializeField]
        public SettingInfo[] m_Settings;
        [SerializeField]
        private bool isRest;

        private const string CHARACTER_GO_NAME = "character";

        [Serializable]
        public class SettingInfo
        {
            public bool isEnableFocusCamera;
            public AvatarFocusCamera focusCamera;
            public Transform avatarTrans;
            public Vector3 avatarLocalScale;
            public Vector3 avatarLocalPos;
            public bool isSetLocalEulers;
            public Vector3 localEulers;
        }

        private void OnEnable()
        {
            for (int i = 0; i < m_Settings.Length; i++)
            {
                // Every entry needs focusCamera and avatarTrans assigned, since both are used
                // without null checks. Euler angles are overwritten only when isSetLocalEulers is
                // set; otherwise the current rotation is kept.
                m_Settings[i].focusCamera.enabled = m_Settings[i].isEnableFocusCamera;
                m_Settings[i].avatarTrans.localScale = m_Settings[i].avatarLocalScale;
                m_Settings[i].avatarTrans.localPosition = m_Settings[i].avatarLocalPos;
                if (m_Settings[i].isSetLocalEulers)
                {
                    m_Settings[i].avatarTrans.localEulerAngles = m_Settings[i].localEulers;
                }

                // A child named "character" is moved to its parent's origin, so it sits exactly at
                // avatarLocalPos.
                Transform tempCharacterTrans = m_Settings[i].avatarTrans.Find(CHARACTER_GO_NAME);
                if (tempCharacterTrans != null)
                {
                    tempCharacterTrans.localPosition = Vector3.zero;
                }
            }
        }

        private void OnDisable()
        {
            // With isRest on, disabling turns off every camera and returns each transform to zero
            // position and rotation at a uniform scale of 0.1. With isRest off, the values set in
            // OnEnable stay in place.
            if (isRest)
            {
                for (int i = 0; i < m_Settings.Length; i++)
                {
                    m_Settings[i].focusCamera.enabled = false;
                    var tempTrans = m_Settings[i].avatarTrans;
                    tempTrans.localPosition = Vector3.zero;
                    tempTrans.localEulerAngles = Vector3.zero;
                    tempTrans.localScale = Vector3.one * 0.1f;
                }
            }
        }
    }
}
