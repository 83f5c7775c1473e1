/*
 * Asks the player to accept the privacy policy when the configured version is newer than the one
 * the archive last recorded; otherwise it continues at once. Accepting stores the new version,
 * hides the view and runs the callback. Refusing quits the app.
 */
using System;
using Components.UI.GameViewModal.Alert;
using Generic.Attributes;
using UnityEngine;

namespace Components.PrivacyPolicy.Script
{
    public class PrivacyPolicyCtrl
    {
        public void HandlePrivacyCompare(Action agreeCallback)
        {
            string curVersion = App.gameArchive.GetPrivacyPolicyVersion();
            string toAgreeVersion = App.database.gameConfig.App.PrivacyPolicy.Version;
            
            if (CompareVersion(toAgreeVersion, curVersion) <= 0)
            {
                agreeCallback?.Invoke();
                return;
            }
            
            var model = new PrivacyPolicyView.Model()
            {
                IsShow = true,
                OnClickAgree = () =>
                {
                    // The version is saved before the callback runs, so a callback that checks
                    // again finds the policy accepted.
                    UpdateVersion(toAgreeVersion);
                    agreeCallback?.Invoke();
                    GAImportPrivacyPolicy.AcceptButton();
                },
                OnClickDisagree = () =>
                {
                    GAImportPrivacyPolicy.RejectButton();
                    Common.AppController.Instance.genericQuit();
                },
                Description = App.database.gameConfig.App.PrivacyPolicy.Description,
            };
            App.viewModelPubsub.Publish(model);
        }

        private void UpdateVersion(string version)
        {
            App.gameArchive.UpdatePrivacyPolicyVersion(version);
            var model = new PrivacyPolicyView.Model()
            {
                IsShow = false,
            };
            App.viewModelPubsub.Publish(model);
        }
        
        private int CompareVersion(string newVerStr, string curVerStr)
        {
            Version newVer = new Version(newVerStr);
            Version curVer = new Version(curVerStr);
            
            Version simpleNewVer = new Version(newVer.Major, newVer.Minor, newVer.Build < 0 ? 0 : newVer.Build);
            Version simpleCurVer = new Version(curVer.Major, curVer.Minor, curVer.Build < 0 ? 0 : curVer.Build);

            return simpleNewVer.CompareTo(simpleCurVer);
        }
    }
}
