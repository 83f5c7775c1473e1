/*
 * Opens the seed store for a store hyperlink. It first makes sure the link's data is in the local
 * database, then builds store options from the link's seed id, type, reward filter and text. It
 * shows the store and waits for the view's result, returning the link when that result is true and
 * null otherwise.
 */
using System;
using System.Threading.Tasks;
using Components.DataCenter;
using Components.GlobalScene;
using Components.Prop.Extension;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using Object = UnityEngine.Object;

namespace Components.HyperlinkOpeners
{
    /// <summary>
    ///   种子链接打开器
    /// </summary>
    public class SeedStoreHyperlinkOpener : AHyperlinkOpener<StoreHyperlink>
    {
        private readonly PropStoreCtrler _propStoreCtrler;

        private readonly DataBaseUpdater _dataBaseUpdater;

        public SeedStoreHyperlinkOpener(PropStoreCtrler   propStoreCtrler,
                                        DataBaseUpdater dataBaseUpdater)
        {
            _propStoreCtrler = propStoreCtrler;
            _dataBaseUpdater = dataBaseUpdater;
        }

        /// <summary>
        /// 打开种子链接
        /// </summary>
        /// <param name="hyperlink">种子链接</param>
        public override async Task<StoreHyperlink> OpenAsync(StoreHyperlink hyperlink)
        {
            // Synced only on a database miss, and awaited before options are built so the store
            // has the linked seed's data.
            if (!_dataBaseUpdater.HitInDatabase(hyperlink))
            {
                await ExceptionHelper.SafeRunAsync(() => _dataBaseUpdater.SyncHyperlinkData(hyperlink).ToTask());
            }

            var options = new PropStoreCtrler.Option {
                SelectedSeedId = hyperlink.seedId,
                HighlightTypeName = hyperlink.seedType
            };

            var rewardFilter = hyperlink.seedRewardFilter;
            
            // With a reward filter, only seeds having at least one reward of that type are listed,
            // and the title names that reward.
            if (rewardFilter != PropertyRewardType.None)
            {
                options.Filter = seed => seed.AnyReward(r => r.type == rewardFilter);
                options.CustomTitle = "购买" + rewardFilter.GetRewardName() + "道具";
            }

            // The link's own text, when present, becomes the store title.
            options.CustomTitle = hyperlink.text ?? options.CustomTitle;

            var propStoreView = _propStoreCtrler.Show(options);

            var storeMode = await propStoreView.ToTask();

            return storeMode ? hyperlink : null;
        }
    }
}
