/*
 * Refreshes the fast prop package for a hyperlink's propId, first syncing the hyperlink data when
 * DataBaseUpdater reports it missing from the local database.
 */
using Components.DataCenter;
using Components.GlobalScene;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using System;
using System.Threading.Tasks;
using Components.Prop;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UniRx;

namespace Components.HyperlinkOpeners
{
    public class PropPackageHyperlinkOpener : AHyperlinkOpener<PropPackageHyperlink>
    {
        private readonly FastPropPackageCtrler _propPackage;
        private readonly DataBaseUpdater _dataBaseUpdater;

        public PropPackageHyperlinkOpener(FastPropPackageCtrler propPackage, DataBaseUpdater dataBaseUpdater)
        {
            _propPackage = propPackage;
            _dataBaseUpdater = dataBaseUpdater;
        }

        public override async Task<PropPackageHyperlink> OpenAsync(PropPackageHyperlink hyperlink)
        {
            if (!_dataBaseUpdater.HitInDatabase(hyperlink))
            {
                // A failed sync is only logged; the refresh below still runs with whatever data is
                // present, and the hyperlink is returned.
                await ExceptionHelper.SafeRunAsync(() => _dataBaseUpdater.SyncHyperlinkData(hyperlink).ToTask());
            }

            _propPackage.RefreshFastPropPackage(hyperlink.propId, null, hyperlink.propId, false);
            return hyperlink;
        }
    }
}
