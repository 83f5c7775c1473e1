/*
 * Shows the store-mode panel for the prop a hyperlink names, fetching the prop through
 * DataBaseUpdater; ExceptionHelper logs any failure and offers a retry.
 */
using Components.DataCenter;
using Components.GlobalScene;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using Components.Prop;
using Nornerio.Bamboo.Prop.Data;

namespace Components.HyperlinkOpeners
{
    public class PropHyperlinkOpener : AHyperlinkOpener<PropHyperlink>
    {
        private readonly FastPropPackageCtrler _propPackage;
        private readonly DataBaseUpdater _dataBaseUpdater;

        public PropHyperlinkOpener(
            FastPropPackageCtrler propPackage,
            DataBaseUpdater dataBaseUpdater)
        {
            _propPackage = propPackage;
            _dataBaseUpdater = dataBaseUpdater;
        }

        public override async Task<PropHyperlink> OpenAsync(PropHyperlink hyperlink)
        {
            // On failure the caller gets null at once; choosing retry in the dialog runs Open
            // again, which may show the panel later.
            return await ExceptionHelper.SafeRunAsync(() => Open(hyperlink), "网络异常");
        }


        private async Task<PropHyperlink> Open(PropHyperlink hyperlink)
        {
            // A null or empty propId returns null with no network call and no panel.
            if (string.IsNullOrEmpty(hyperlink.propId))
            {
                return null;
            }

            var prop = await _dataBaseUpdater.GetOrSyncProp(hyperlink.propId).ToTask();

            _propPackage.ShowPropPanel(prop, PropEffectMode.Store);

            return hyperlink;
        }



    }
}
