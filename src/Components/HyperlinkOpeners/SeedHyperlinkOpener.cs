/*
 * Shows the store panel for the seed a hyperlink names, fetching the seed through DataBaseUpdater,
 * with the same logging and retry dialog as the prop opener.
 */
using Components.DataCenter;
using Components.GlobalScene;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using System;
using System.Threading.Tasks;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using UnityEngine;

namespace Components.HyperlinkOpeners
{
    public class SeedHyperlinkOpener : AHyperlinkOpener<SeedHyperlink>
    {
        private readonly PropStoreCtrler _propStoreCtrler;
        private readonly DataBaseUpdater _dataBaseUpdater;

        public SeedHyperlinkOpener(
            PropStoreCtrler propStoreCtrler,
            DataBaseUpdater dataBaseUpdater)
        {
            _propStoreCtrler = propStoreCtrler;
            _dataBaseUpdater = dataBaseUpdater;
        }

        public override async Task<SeedHyperlink> OpenAsync(SeedHyperlink hyperlink)
        {

            // A failure yields null to the caller right away; a retry from the dialog calls Open
            // again independently.
            return await ExceptionHelper.SafeRunAsync(() => Open(hyperlink), "网络异常");
        }

        /// <summary>
        /// Public, so callers can bypass the error wrapper; a null or empty seedId returns null
        /// before any fetch.
        /// </summary>
        public async Task<SeedHyperlink> Open(SeedHyperlink hyperlink)
        {
            if (string.IsNullOrEmpty(hyperlink.seedId))
            {
                return null;
            }

            PropertySeed seed = await _dataBaseUpdater.GetOrSyncSeed(hyperlink.seedId).ToTask();

            _propStoreCtrler.ShowSeedPanel(seed);
            return hyperlink;
        }
    }
}
