/*
 * Money settlement animation driven by DOTween. Each change counts its delta text up, pauses, then
 * flies and shrinks into that seat's total, and the total is updated in the kill callback. Coin
 * effects fly from every loser to every winner, and the model's onComplete runs when the master
 * sequence is killed.
 */
using Components;
using Common.GameModel.View;
using DG.Tweening;
using Game.Pool;
using Game.Scripts.Helper;
using UnityEngine;
using UnityEngine.UI;
using GameBase.LogModel;

namespace Common.GameModel.View
{
	public class MoneyChangeView : ModelingViewInTime<MoneyChangeModel> {
		[Header("目标值")]
	 
		[SerializeField] Text[] txtMoney;

		[Header("变量")] 
		[SerializeField] Text[] txtMoneyDelta;

	 
		[SerializeField] private Color cMoneyWin = Color.red;
		[SerializeField] private Color cMoneyLose = Color.blue;
		[SerializeField] private float tMoneyGroup = 0.5f;
		[SerializeField] private float tMoneyAddDelay = 0.5f;
		[SerializeField] private float tMoneyAdd = 0.5f;

		[Header("飞特效")]
		[SerializeField] bool flyToTarget;
		[SerializeField] GameObject prefFly;
		[SerializeField] private float tFlyDelay = 0.2f;
		[SerializeField] private float tFly = 0.5f;
		/// <summary>
		/// Parent sequence joining every per-seat sequence; it is killed and rebuilt on each
		/// update.
		/// </summary>
		Sequence masterSeq;

		void Awake()
		{
		}

		protected override void UpdateModel(MoneyChangeModel model, ref float timeTaken)
		{
			
			MoneyChangeModel.Change[] changes = model.changes;

			// 杀死上一次的动画
			if (masterSeq != null)
			{
				// Killing the previous master sequence first keeps two updates from animating the
				// same texts at once.
				masterSeq.Kill();
			}

			masterSeq = DOTween.Sequence();
			
			// PlayMoneyChange
			foreach (var change in changes)
			{
				var delta = change.delta;
				// change.index selects both the total and the delta text, so both arrays must
				// cover every index used.
				var txtTarget = txtMoney[change.index];
				var txtDelta = txtMoneyDelta[change.index];
				txtDelta.transform.DOKill();
				// Zero or positive deltas use the win colour.
				txtDelta.color = (delta >= 0) ? cMoneyWin : cMoneyLose;
				txtDelta.transform.localScale = Vector3.one;
				txtDelta.gameObject.SetActive(true);
				Vector3 pos = txtDelta.transform.position;
	 
				var seq = DOTween.Sequence();
 
				// Count from 0 to delta over tMoneyGroup, wait tMoneyAddDelay, then move to the
				// total while scaling to 0 over tMoneyAdd; the kill callback adds the delta to the
				// total and puts the text back at pos.
				seq.SetId(txtDelta.transform)
					.Append(DOTween.To(f => { txtDelta.text = DeltaText((long) f); }, 0, delta, tMoneyGroup).OnKill(() => txtDelta.text = DeltaText(change.delta)))
					.AppendInterval(tMoneyAddDelay)
					.Append(txtDelta.transform.DOMove(txtTarget.transform.position, tMoneyAdd))
					.Join(txtDelta.transform.DOScale(0, tMoneyAdd))
					.OnKill(() =>
					{
						AddMoney(txtTarget, change.delta);
						txtDelta.transform.position = pos;
					});
 
				masterSeq.Join(seq);
			}

			// 飞特效
			var costers = System.Array.FindAll(changes, d => d.delta < 0);
			var winners = System.Array.FindAll(changes, d => d.delta > 0);

			// flyToTarget sends the effects to the totals instead of the winners' delta texts.
			var flyToTxts = flyToTarget ? txtMoney : txtMoneyDelta;
			if (costers.Length != 0 && winners.Length != 0)
			{
				// One effect per winner/loser pair, e.g. 2 winners and 3 losers spawn 6.
				for (int i = 0; i < winners.Length; i++)
				{
					for (int j = 0; j < costers.Length; j++)
					{
						var fly = Instantiate(prefFly);
						Transform tranFly = fly.transform;
						
						tranFly.SetParent(transform, false);
						tranFly.position = txtMoneyDelta[costers[j].index].transform.position;

						// Each effect starts at the loser's delta text, waits tFlyDelay, becomes
						// visible when it starts and is destroyed when its tween is killed.
						tranFly.DOMove(flyToTxts[winners[i].index].transform.position, tFly)
							.SetDelay(tFlyDelay)
							.OnStart(() => fly.SetActive(true))
							.OnKill(() => Destroy(fly));

					}
				}

				if (model.onStartFlyHeart != null)
				{
					model.onStartFlyHeart();
				}
			}

			// onComplete is tied to the master sequence's kill.
			masterSeq.OnKill(() =>
			{
				if (model.onComplete != null)
				{
					model.onComplete();
				}
			});
			
		}

		/// <summary>
		/// Parses the current text as a long (empty counts as 0) and writes back the sum, e.g.
		/// "100" with -30 becomes "70"; non-numeric text makes long.Parse throw.
		/// </summary>
		public static void AddMoney(Text txtTarget, long delta)
		{
			var txt = txtTarget.text;
			var money = string.IsNullOrEmpty(txt) ? 0 :  long.Parse(txt);
			txtTarget.text = (money + delta).ToString();
		}

		/// <summary>
		/// Adds the same amount to every seat's total.
		/// </summary>
		public void ChangeAll(long money)
		{
			for (int i = 0; i < txtMoney.Length; i++)
			{
				AddMoney(txtMoney[i],money);
			}
		}

		/// <summary>
		/// Negative values keep their own minus sign and everything else gets a plus: -5 gives
		/// "-5", 0 gives "+0", 12 gives "+12".
		/// </summary>
		private string DeltaText(long m)
		{
			return m < 0 ? m.ToString() : "+" + m;
		}
	}
}
