/*
 * Runs the home top bar: sound, music and vibration toggles plus team and customer-service
 * entries. Each toggle pair shows one of its two buttons to match the current state. Start reads
 * that state from the audio player and game archive, and each click updates it. The team and
 * customer-service handlers get a URL and open it in the in-app browser. Each handler first
 * reports the click through GAImportHome.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Components;
using Components.Audio;
using Components.QA;
using Components.Browser;
using GameBase.RestHttp;
using Components.Clojure;
using Components.UI;
using Home;
using UniRx;
namespace Home2
{
    public class TopBar : MonoBehaviour
    {
        [SerializeField] private Button m_BtnSoundTurnOn;
        [SerializeField] private Button m_BtnSoundTurnOff;

        [SerializeField] private Button m_BtnMusicTurnOn;
        [SerializeField] private Button m_BtnMusicTurnOff;

        [SerializeField] private Button m_BtnVibrateTurnOn;
        [SerializeField] private Button m_BtnVibrateTurnOff;

        /// <summary>
        /// Passed as the base address to whichever chat-URL source is used.
        /// </summary>
        private const string MChatGuideUrl = "http://pay.game-vendor.example/?platform=mobile";

        void Start()
        {
            UpdateSoundButton(App.audioPlayer.IsAudioGroupOn(AudioGroupType.AudioGroupTypeSFX));
            UpdateMusicButton(App.audioPlayer.IsAudioGroupOn(AudioGroupType.AudioGroupTypeMusic));
            UpdateVibrationButton(App.gameArchive.isVibrationOpened);
        }

        public void OnSoundTurnOnEvent()
        {
            GAImportHome.TopbarSoundToggle(false);
            // Both sound handlers call the same toggle and differ only in the flag they report;
            // the returned state picks which button shows.
            bool isOn = App.audioPlayer.ToggleAudioGroupOn(AudioGroupType.AudioGroupTypeSFX);
            UpdateSoundButton(isOn);
        }

        public void OnSoundTurnOffEvent()
        {
            GAImportHome.TopbarSoundToggle(true);
            bool isOn = App.audioPlayer.ToggleAudioGroupOn(AudioGroupType.AudioGroupTypeSFX);
            UpdateSoundButton(isOn);
        }

        void UpdateSoundButton(bool isOn)
        {
            // Exactly one button of the pair is active: the one matching the current state.
            m_BtnSoundTurnOff.gameObject.SetActive(!isOn);
            m_BtnSoundTurnOn.gameObject.SetActive(isOn);
        }

        public void OnMusicTurnOnEvent()
        {
            GAImportHome.TopbarMusicToggle(false);
            bool isOn = App.audioPlayer.ToggleAudioGroupOn(AudioGroupType.AudioGroupTypeMusic);
            UpdateMusicButton(isOn);
        }

        public void OnMusicTurnOffEvent()
        {
            GAImportHome.TopbarMusicToggle(true);
            bool isOn = App.audioPlayer.ToggleAudioGroupOn(AudioGroupType.AudioGroupTypeMusic);
            UpdateMusicButton(isOn);
        }

        void UpdateMusicButton(bool isOn)
        {
            m_BtnMusicTurnOff.gameObject.SetActive(!isOn);
            m_BtnMusicTurnOn.gameObject.SetActive(isOn);
        }

        public void OnVibrationTurnOnEvent()
        {
            GAImportHome.TopbarVibrationToggle(false);
            // Unlike sound and music, the target state is passed in explicitly, and the button
            // refresh reads the manager's resulting state.
            MoreMountains.NiceVibrations.MMVibrationManager.ToggleVibrationOn(false);
            UpdateVibrationButton(MoreMountains.NiceVibrations.MMVibrationManager.isVibrationOn);
        }

        public void OnVibrationTurnOffEvent()
        {
            GAImportHome.TopbarVibrationToggle(true);
            MoreMountains.NiceVibrations.MMVibrationManager.ToggleVibrationOn(true);
            UpdateVibrationButton(MoreMountains.NiceVibrations.MMVibrationManager.isVibrationOn);
        }

        void UpdateVibrationButton(bool isOn)
        {
            // On desktop platforms the parent of the vibration buttons is hidden and the pair's
            // own state is left alone.
            if (FeatureConfig.IsMacOS || FeatureConfig.IsWindows)
            {
                m_BtnVibrateTurnOn.transform.parent.gameObject.SetActive(false);
                return;
            }

            m_BtnVibrateTurnOn.gameObject.SetActive(isOn);
            m_BtnVibrateTurnOff.gameObject.SetActive(!isOn);
        }

        public void OnTeamEntryButtonEvent()
        {
            GAImportHome.TopbarTeam();
            // The click is still reported when the bar is inactive, but the request is skipped,
            // since a coroutine cannot start on an inactive object.
            if (!gameObject.activeSelf) return;
            // A one-time password is fetched first; the guild page opens only when the callback
            // receives it, with the password as a query parameter.
            StartCoroutine(GameBase.RestHttp.HttpRequestUtil.GetOncePassword(
                (pwd) =>
                    BrowserHelper.OpenURL($"http://guild.game-vendor.example/guild.html?oncepassword={pwd}", string.Empty, "返回游戏", null)
            ));
        }

        public void OnCustomerServiceEntryClick()
        {
            GAImportHome.TopbarContactCustomerService();
            IObservable<string> af = null;
            // When Clojure can run, the URL comes from the chat-url function in
            // nornerio.live-service, cast with as; otherwise QAWebComm supplies it.
            if (FeatureConfig.CanRunClojure)
            {
                af = ClojureHelper.RequireAndInvokeClojure(
                    "nornerio.live-service", "chat-url",
                    MChatGuideUrl
                ) as IObservable<string>;
            }
            else
            {
                af = QAWebComm.GetChatUrl(MChatGuideUrl);
            }
            // AddTo ties the subscription to this component, so it is disposed when the component
            // is destroyed; an error shows a server message box.
            af.Subscribe(
                 (url) => BrowserHelper.OpenURL(url, "黄金岛客服助手", "返回游戏", null),
                 (err) => MessageBox.ShowMessage("服务器异常，请稍后再试！")
             ).AddTo(this);
        }
    }
}
