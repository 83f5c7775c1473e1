/*
 * Shows how much tax a round cost, then after a delay subtracts that amount from the number on
 * every player panel.
 */
using DG.Tweening;
using Components;
using Components.UI;
using GameBase;
using UnityEngine;

namespace Common.GameModel.View
{
    /// <summary>
    /// 显示抽税的view
    /// </summary>
    public class TaxCostView : ModelingViewInTime<TaxCostModel>
    {
        [SerializeField]
        private FlagView tax;

        [SerializeField]
        private string sInfo = "{1}消耗悟性:{0}";

        [SerializeField]
        private float tShow = 2;

        [SerializeField]
        private float tMoneyChangeDelay = 1;

        protected override void UpdateModel(TaxCostModel model, ref float timeTaken)
        {          
            // The flag stays visible for tShow seconds; sInfo gets the amount as {0} and the tax
            // type as {1}.
            tax.Show(true, tShow);
            tax.ShowFormat(sInfo, model.number, model.taxType);

            this.StartCoroutine(
                GameBase.EngineImport.PureCoroutine.Delay(() =>
                {
                    // Runs after tMoneyChangeDelay and needs PlayerViewHub.Instance to exist then;
                    // e.g. number 50 adds -50 to every panel's txtWuXing.
                    foreach (var panel in PlayerViewHub.Instance.panels)
                    {
                        panel.txtWuXing.AddNumber(-model.number);
                    }
                }, tMoneyChangeDelay));

            // Reports the delay as the time this update takes.
            timeTaken = tMoneyChangeDelay;
        }
    }
}
