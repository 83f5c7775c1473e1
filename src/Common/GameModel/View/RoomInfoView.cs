/*
 * Shows the room's server name, bet and room ID on one line, either from each model or, at Start,
 * from the server the app joined.
 */
using Components;
using Components.Attributes;
using GameBase;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Common.GameModel.View
{
    public class RoomInfoView : ModelingViewInTime<RoomInfoModel>
    {
        [SerializeField]
        private Text txtInfo;

        [SerializeField]
        private bool needAutoLoadInfo = false;


        private void Show(RoomInfoModel model)
        {
            // Produces "serverName bet roomId" separated by single spaces.
            txtInfo.text = string.Format("{0} {1} {2}",
                model.serverName, 
                model.bet,
                model.roomId);
        }

        protected override void UpdateModel(RoomInfoModel model, ref float timeTaken)
        {
            Show(model);
        }

        void Start()
        {
            // Auto-loading happens once at Start; when the app has no joined server, the text is
            // left as it is until a model arrives.
            if (needAutoLoadInfo)
            {
                var joinServer = AppController.Instance.JoinServerInfo;
                if (joinServer == null)
                {
                    return;
                }

                Show(new RoomInfoModel(joinServer, ""));
            }
        }
    }
}
