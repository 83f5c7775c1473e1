/*
 * Starts downloading the record named by recordCode and publishes a text notice through the view
 * publisher, then returns the same hyperlink.
 */
using Components.HomeScene;
using Components.Prop;
using GameBase.Http;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.PubSub;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace Components.HyperlinkOpeners
{
    public class RecordHyperlinkOpener : AHyperlinkOpener<RecordHyperlink>
    {
        private GameRecordCtrler _gameRecordCtrler;
        private IPub _viewOpener;

        public RecordHyperlinkOpener(
            GameRecordCtrler gameRecordCtrler,
            IPub viewOpener)
        {
            _gameRecordCtrler = gameRecordCtrler;
            _viewOpener = viewOpener;
        }

        public override async Task<RecordHyperlink> OpenAsync(RecordHyperlink hyperlink)
        {
            // The download's result is not awaited here, so the notice appears and the hyperlink
            // is returned whatever the download's outcome.
            _gameRecordCtrler.DownloadRecord(hyperlink.recordCode).ForceRun();
            await _viewOpener.Publish(new TextHyperlinkView.Model("精彩牌局已收藏到录像的", "观看别人牌局"));

            return hyperlink;
        }
    }
}
