/*
 * Applies a RoomToolBarView.Model to the sibling RoomToolBar. The return button is enabled from
 * canExitRoom, and when an exit callback is given, a click reports the exit through GAImportRoom
 * and then calls that callback.
 */
using UnityEngine;
using System;
using Components;
using Components.Audio;
using GameBase;
using UnityEngine.UI;

namespace Common
{
	[RequireComponent(typeof(RoomToolBar))]
    public class RoomToolBarView : ModelingViewInTime<RoomToolBarView.Model>
    {
        [Serializable]
        [EventQueueMessage("", "game.common")]
        public class Model {
            public bool canExitRoom; public Action onExitRoom;
        }

        [TestModel]
        public Model testModel;
		
		protected override void UpdateModel(Model model, ref float timeTaken)
		{
            RoomToolBar toolbar = GetComponent<RoomToolBar>();
			if (toolbar == null)
				return;

            UpdateExitButton(toolbar, model);
		}

        void UpdateExitButton(RoomToolBar toolbar, Model model) {
            toolbar.m_BtnReturn.interactable = model.canExitRoom;

            // With a null onExitRoom the existing listeners are kept, so a model that only changes
            // canExitRoom leaves any earlier exit handler in place.
            if (model.onExitRoom != null) {
                toolbar.m_BtnReturn.onClick.RemoveAllListeners();
                toolbar.m_BtnReturn.onClick.AddListener(() => {
                    GAImportRoom.ExitRoom();
                    if (model.onExitRoom != null) {
                        model.onExitRoom();
                    }
                });
            }
        }
    }
}
