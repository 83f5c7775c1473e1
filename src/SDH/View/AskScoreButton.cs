/*
 * Controls a grid button that carries a bid score. Init places it in its cell and wires the click
 * to report the score, and CanAsk enables or disables it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Components.Layout.Responsive;

namespace SDH.View
{
	[RequireComponent(
		typeof(Button),
		typeof(GridCard)
	)]
	public class AskScoreButton: MonoBehaviour {
		[SerializeField]
		Text _txtScore;

		int _score;

		public int Score {
			get { return _score; }
			set { 
				_score = value;
				_txtScore.text = _score.ToString();
			}
		}

		public bool CanAsk {
			set {
				GetComponent<Button>().interactable = value;
			}
		}

		/// <summary>
		/// The button starts non-interactable until CanAsk is set. The click handler reads Score
		/// when clicked, so a later change to Score changes the reported value.
		/// </summary>
		public void Init(int score, int row, int col, Action<int> onClick) {
			Score = score;
			// CellRange takes the column first, then the row, each one cell wide.
			GetComponent<GridCard>().Range = new CellRange(col, row, 1, 1);

			GetComponent<Button>().interactable = false;
			GetComponent<Button>().onClick.AddListener(()=>{
				if(onClick != null) {
					onClick(Score);
				}
			});
		}
	}
}
