/*
 * Fills a prop's seed reward through App.dataUpdater, one request at a time: each call disposes
 * the previous subscription, so an older request's onCompleted no longer runs once a newer one
 * starts.
 */
using System;
using Components.DataCenter;
using Components.Prop.Extension;
using Nornerio.Bamboo.Prop.Data;
using UniRx;

namespace Components.GlobalScene
{
    public class PropPanelCtrler
    {
        private IDisposable _fillPropDisposable;
        
        public void FillSeedReward<T>(T prop, System.Action onCompleted)
            where T : Property
        {
            _fillPropDisposable?.Dispose();
            _fillPropDisposable = App.dataUpdater
                .FillSeedReward(prop, true)
                .Subscribe(_ => { }, onCompleted);
        }
    }
}
