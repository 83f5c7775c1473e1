/*
 * Shows a ServerLimitModel as a popup built from a prefab under a UI canvas, and lets the player
 * confirm or let the offer time out. Only one popup is open at a time. When the popup reports its
 * result, this view destroys it and runs the model's callback only if the player confirmed.
 */
using Components;
using Components.Attributes;
using UnityEngine;

namespace Common.GameModel.ServerLimit
{
    [AllowNone]
    public class ServerLimitModelView : ModelingViewInTime<ServerLimitModel>
    {
        [SerializeField]
        private ServerLimitPopup popupPrefab;

        [SerializeField]
        private Canvas uiCanvas;

        [SerializeField]
        float showTimeSec = 10;


        /// <summary>
        /// The open popup, or null when none is shown; OnPopupCallback sets it back to null.
        /// </summary>
        private ServerLimitPopup popup;


        /// <summary>
        /// Callback of the latest model received, which may be newer than the model the open popup
        /// shows.
        /// </summary>
        private System.Action callback;

        protected override void UpdateModel(ServerLimitModel model, ref float timeTaken)
        {

            // Only the first model opens a popup; models that arrive while one is open change
            // nothing on screen and only replace the callback below.
            if (popup == null)
            {
                popup = InstantiatePopup();
                popup.Show(model.Force, model.Round, model.CurrentServer, model.SuggestServer, showTimeSec);
            }

            callback = model.callback;
        }


        private ServerLimitPopup InstantiatePopup()
        {
            var popupIns = Object.Instantiate(popupPrefab);
            popupIns.transform.SetParent(uiCanvas.transform, false);
            popupIns.transform.localScale = Vector3.one;
            popupIns.gameObject.SetActive(true);
            GAImportRoom.HigherRoomShow();
            // The result handler is attached before Show starts any countdown, so a timeout always
            // has a handler to report to.
            popupIns.setCallback(OnPopupCallback);

            return popupIns;
        }

        private void OnPopupCallback(bool isConfirm)
        {
            GAImportRoom.HigherRoomResult(isConfirm);
            // Destroying the popup and clearing the field lets the next model open a new popup.
            Destroy(popup.gameObject);
            popup = null;
            if (isConfirm)
            {
                // Reached only on confirm; a timeout (false) just closes the popup without
                // jumping.
                callback();
            }
        }


        /// <summary>
        /// Context-menu entry that pushes a sample model through UpdateModel to open the popup in
        /// the editor.
        /// </summary>
        [ContextMenu("Test")]
        private void Test()
        {
            UpdateModel(new ServerLimitModel
            {
                CurrentServer = "000",
                SuggestServer = "111",
                Force = false,
                Round = 10,
                callback = () => { },
            }, ref _defaultTimeTaken);
        }

    }
}
