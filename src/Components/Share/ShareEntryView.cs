/*
 * Shows or hides a share entry from its model, with an optional award flag; clicking calls the
 * model's onClick.
 */
using UnityEngine;
using System;
using Components.UI;
using Common;
using GameBase;
using Components.Attributes;

namespace Components.Share {
	[EventQueueMessage("", "game.ncmj.view")]
	public class ShareEntryViewModel {
		public bool canShare;
		public bool hasAward;
		public Action onClick;

		public ShareEntryViewModel(Action onClick, bool canShow = true) {
			// hasAward always starts false; callers set it after construction.
			this.hasAward = false;
			this.onClick = onClick;
			this.canShare = canShow;
		}
	}


    public class ShareEntryView : ModelingViewInTime<ShareEntryViewModel> {
		public FlagView award;
		public ButtonView share;

        protected override void UpdateModel(ShareEntryViewModel model, ref float timeTaken) {
			// When canShare is false the whole entry is deactivated, but the award flag and button
			// listener are still updated.
			gameObject.SetActive (model.canShare);

			if (award != null) {
				award.Show (model.hasAward);
			}

			if (share != null) {
				share.SetSingleListener (()=>{
					model.onClick();
				});
			}
        }

       
    }
}
