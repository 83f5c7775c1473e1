/*
 * Shows the host's title and effect with a sound whenever a tip model arrives. It hides them after
 * tCloseAll seconds through a DOTween sequence whose kill callback does the hiding.
 */
using Cheers;
using Components.Audio;
using Components.UI;
using DG.Tweening;
using GameBase;
using UnityEngine;

namespace Components.RoomStoredItems
{

    public class HostTipView : ModelingViewInTime<HostTipViewModel>
    {
        public FlagView          vTitle;
        public GameObject        vFx;
        public AudioClip         acFx;
        public float             tCloseAll = 3.0f;

        protected override void UpdateModel(HostTipViewModel model, ref float timeTaken)
        {
            // Killing the previous sequence first runs its hide callback, so a new tip restarts
            // the timer instead of being hidden early by the old one.
            DOTween.Kill(this);
            vTitle.Show(string.Format("{0}的主场", model.username),false).Show(true);
            vFx.SetActive(true);
            App.audioPlayer.PlayOneShot(acFx, AudioSourceType.PlayerEffect);
            DOTween.Sequence().SetId(this)
            .AppendInterval(tCloseAll)
            .onKill = () => {
                vTitle.Show(false);
                vFx.SetActive(false);
            };
        }
    }

    [EventQueueMessage("", "game")]
    [System.Serializable]
    public struct HostTipViewModel
    {
        public string username;
        public HostTipViewModel(Nornerio.Bamboo.Prop.Data.UserPropInfo userPropInfo)
        {
            username = userPropInfo.userName;
        }
    }
}
