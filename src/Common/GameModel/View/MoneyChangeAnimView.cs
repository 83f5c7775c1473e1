/*
 * Plays a fly animation for a money change. It counts running animations so that the view hides
 * itself when the last one ends. After each one it adds the first change to an optional money text
 * and calls the model's completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using Components;
using Components.Attributes;
using Nornerio.Bamboo.Utils;
using Game.GameModel;
using GameBase;
using Game.Scripts.Helper;
using UnityEngine;
using UnityEngine.UI;
using GameBase.LogModel;

namespace Common.GameModel.View
{
    public class MoneyChangeAnimView : ModelingViewInTime<MoneyChangeAnimModel>
    {

        [SerializeField] private float tAnim = 1f;
        public GameObject prefFlyAnim;
        public Transform prefSrc;

        [AllowNone] public Text txtMoney;

        /// <summary>
        /// Number of RunAnim coroutines in flight; reset to 0 in OnDisable.
        /// </summary>
        private int runningAnims;



        protected override void UpdateModel(MoneyChangeAnimModel model, ref float timeTaken)
        {
            // Null or empty changes deactivate the view and start nothing.
            var isActive = !model.changes.IsNullOrEmpty();
            gameObject.SetActive(isActive);
            if (isActive)
            {
                StartCoroutine(RunAnim(model));
            }

        }

        // Deactivation stops the running animations, so none of them is counted any more.
        void OnDisable()
        {
            runningAnims = 0;
        }

	    /// <summary>
	    /// Spawns the fly prefab under prefSrc at its origin and fires onStartFlyHeart, then waits
	    /// tAnim seconds before cleaning up.
	    /// </summary>
	    IEnumerator RunAnim(MoneyChangeAnimModel model)
	    {
		    runningAnims++;
		    var heart = Instantiate(prefFlyAnim);
		    heart.transform.SetParent(prefSrc);
		    heart.transform.localPosition = Vector3.zero;
		    heart.transform.localScale = Vector3.one;

		    if (model.onStartFlyHeart != null)
		    {
			    model.onStartFlyHeart();
		    }
			
			yield return new WaitForSeconds(tAnim);
			
			Destroy(heart);
			runningAnims--;
			// Hides the view only when no other animation is still counted.
			if (runningAnims <= 0)
			{
				gameObject.SetActive(false);
			}
			if (txtMoney != null)
			{
				// Only changes[0] is applied to txtMoney; the text must parse as a number, or be
				// empty, for AddMoney.
				var change = model.changes[0];
				MoneyChangeView.AddMoney(txtMoney, change.delta);
			}
			if (model.onComplete != null)
			{
				model.onComplete();
			}
	    }
    }
}
