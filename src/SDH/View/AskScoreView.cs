/*
 * Maps the bid-score model onto the AskScoreBoard, hiding it instantly or showing it and setting
 * the score. History replays skip every animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using ExtUI.Animations;
using DG.Tweening;
using Components.Layout.Responsive;
using Components.Effects;
using GameBase;
using GameBase.EngineImport;
using Components;
using UnityEngine.Serialization;
using UnityEngine.Test;
using Components.Avatar;

namespace SDH.View
{
	public class AskScoreView: ModelingViewInTime<AskScoreView.Model> {
		[Serializable]
		public struct Model {
			public bool visible;
			public PlayerScore score;
			public int multiple;
			public bool isHistory;
		}

		[SerializeField]
        AskScoreBoard _askBoard;

		protected override void UpdateModel(Model model, ref float timeTaken) {
			if(!model.visible) {
				_askBoard.Hide(false);
			} else {
                // Show's in-animation duration is added to timeTaken. While that animation runs,
                // SetScore returns 0 because the board is not yet marked shown.
                timeTaken += _askBoard.Show(!model.isHistory);
                timeTaken += _askBoard.SetScore(model.score, model.multiple, !model.isHistory);
            }


        }
    }
}
