/*
 * Drives the room toolbar's sound, music and vibration toggles, each shown as an on/off button
 * pair where only the button matching the current state is active. Awake wires the sound and music
 * pairs to shared toggle handlers and shows the mobile info object only on mobile. Start then
 * syncs every pair with the stored audio and vibration state. Each toggle handler flips its
 * setting, refreshes its pair and reports the new state through the GA import helpers.
 */
using UnityEngine;
using Components;
using Components.Audio;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;
using GameBase;

namespace Common
{
	public class RoomToolBar : MonoBehaviour
	{
        [SerializeField]
        Button m_BtnVibrateTurnOn;             // 震动

        [SerializeField]
        Button m_BtnVibrateTurnOff;            // 震动

		public Button m_BtnSoundTurnOn;             // 声音

		public Button m_BtnSoundTurnOff;            // 声音

		public Button m_BtnMusicTurnOn;             // 音乐

		public Button m_BtnMusicTurnOff;            // 音乐

		public Button m_BtnHelp;				// 帮助

		public Button m_BtnReturn;			    // 返回房间

        public GameObject goInfoInMobile;       //手机版显示的info

        /// <summary>
        /// Both buttons of a pair share one handler because only one is visible at a time, so any
        /// click means flip the current state.
        /// </summary>
        void Awake() {
            m_BtnSoundTurnOff.onClick.AddListener(OnToggleSoundEvent);
            m_BtnSoundTurnOn.onClick.AddListener(OnToggleSoundEvent);
            m_BtnMusicTurnOn.onClick.AddListener(OnToggleMusicEvent);
            m_BtnMusicTurnOff.onClick.AddListener(OnToggleMusicEvent);

            goInfoInMobile.SetActive(FeatureConfig.IsMobile);
        }

        void Start() {
            UpdateSoundButton(App.audioPlayer.IsAudioGroupOn(AudioGroupType.Sfx));
            UpdateMusicButton(App.audioPlayer.IsAudioGroupOn(AudioGroupType.Music));
            // The initial vibration state comes from the game archive, while later refreshes read
            // MMVibrationManager.isVibrationOn.
            UpdateVibrationButton(App.gameArchive.isVibrationOpened);
        }

        void OnToggleSoundEvent()
        {
            DebugWrapper.LogError("room tool bar click sound!");
            var isTurnOn = App.audioPlayer.ToggleAudioGroupOn(AudioGroupType.Sfx);
            UpdateSoundButton(isTurnOn);
            GAImportRoom.SfxButton(isTurnOn);
        }

        void UpdateSoundButton(bool isOn) {
            m_BtnSoundTurnOff.gameObject.SetActive(!isOn);
            m_BtnSoundTurnOn.gameObject.SetActive(isOn);
        }

        void OnToggleMusicEvent()
        {
            var isTurnOn = App.audioPlayer.ToggleAudioGroupOn(AudioGroupType.Music);
            GAImportRoom.MusicButton(isTurnOn);
            UpdateMusicButton(isTurnOn);
		}

		void UpdateMusicButton(bool isOn) {
			m_BtnMusicTurnOff.gameObject.SetActive(!isOn);
			m_BtnMusicTurnOn.gameObject.SetActive(isOn);
		}

        /// <summary>
        /// Not subscribed in Awake. The on button is the one shown while vibration is on, so
        /// clicking it switches vibration off; the off handler below is its mirror.
        /// </summary>
        public void OnVibrationTurnOnEvent() {
            Home.GAImportHome.TopbarVibrationToggle(false);             //不震动
            MMVibrationManager.ToggleVibrationOn(false);
            UpdateVibrationButton(MMVibrationManager.isVibrationOn);
        }

        public void OnVibrationTurnOffEvent() {
            Home.GAImportHome.TopbarVibrationToggle(true);          //震动
            MMVibrationManager.ToggleVibrationOn(true);
            UpdateVibrationButton(MMVibrationManager.isVibrationOn);
        }

        void UpdateVibrationButton(bool isOn) {
            // On desktop platforms the parent of the on button is hidden, which removes the whole
            // vibration control instead of showing either button.
            if(FeatureConfig.IsMacOS || FeatureConfig.IsWindows) {
                m_BtnVibrateTurnOn.transform.parent.gameObject.SetActive(false);
            }else {
                m_BtnVibrateTurnOn.gameObject.SetActive(isOn);
                m_BtnVibrateTurnOff.gameObject.SetActive(!isOn);
            }            
        }
	}
}
