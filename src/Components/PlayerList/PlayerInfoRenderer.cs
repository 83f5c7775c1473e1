/*
 * Fills a selection detail panel with a player's display name, a status line and a status color,
 * and shows the panel only while the player is selected. When the player is at a game, the status
 * is built from the game's short name plus the server name. Otherwise a fixed not-in-game text and
 * the second configured color are used.
 */
using Common;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Components.PlayerList
{
    public class PlayerInfoRenderer : MonoBehaviour, UI.PlayerList.ISelectionStatusRenderer
    {
        [SerializeField]
        private Text txtName;
        [SerializeField]
        private Text txtStatus;
        [SerializeField]
        private Image imgStatusPanel;

        [SerializeField]
        [ArrayLabel(new string[] { "游戏中", "非游戏中" })]
        private UnityEngine.Color[] statusColorConfig;

        void Show(User.IUserInfoAdapter userInfoAdapter)
        {
            // The nickname is preferred; a null or empty nickname falls back to the account name.
            var userName = userInfoAdapter.PropInfo.nickName;
            if (string.IsNullOrEmpty(userName))
            {
                userName = userInfoAdapter.PropInfo.userName;
            }
            txtName.text = userName;

            var gameStatus = "不在游戏中";
            var statusColor = this.statusColorConfig[1];

            var latestActivity = userInfoAdapter.LatestActivity;
            if (latestActivity != null
                && (latestActivity.Type == User.UserActivityType.Online || latestActivity.Type == User.UserActivityType.InGame)
                && latestActivity.Location is GameHyperlink)
            {
                // The location is known to be a game link here.
                var gameType = (latestActivity.Location as GameHyperlink);
                // The status reads as the game's configured short name followed directly by the
                // server name, with no separator.
                gameStatus = Configs.GetGameConfig(Common.GameSigns.GetGameSign(gameType.gameType)).ShortGameName + gameType.serverName;
                statusColor = this.statusColorConfig[0];
            }
            txtStatus.text = gameStatus;
            imgStatusPanel.color = statusColor;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Deselecting only hides the panel; its text and color are not cleared.
        /// </summary>
        public void Show(User.IUserInfoAdapter info, bool isSelected)
        {
            if (isSelected)
            {
                Show(info);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void Destroy()
        {
        }
    }
}
