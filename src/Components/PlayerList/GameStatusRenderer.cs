/*
 * Shows a game icon next to a player who is online or in a game at a game location of known type,
 * and hides the icon otherwise. The icon is looked up by name in a sprite atlas, using the game
 * sign for the game type.
 */
using Common;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Components.PlayerList
{
    public class GameStatusRenderer : MonoBehaviour, UI.PlayerList.IDecorationRenderer
    {
        [SerializeField]
        private Image _statusImg;
        [SerializeField]
        private SpriteAtlas _gameIcons;

        public void Show(User.IUserInfoAdapter userInfoAdapter)
        {
            var latestActivity = userInfoAdapter.LatestActivity;
            bool isOnline = latestActivity != null
                && (latestActivity.Type == User.UserActivityType.Online || latestActivity.Type == User.UserActivityType.InGame);

            // The as-cast yields null for any location that is not a game link, which then falls
            // through to the hide branch.
            GameHyperlink gameLocation = latestActivity?.Location as GameHyperlink;


            if (isOnline && gameLocation != null && gameLocation.gameType != Nornerio.Bamboo.Prop.Data.ServerGameType.Unknown)
            {
                // The sign string is used as the sprite's name inside the atlas.
                _statusImg.sprite = this._gameIcons.GetSprite(Common.GameSigns.GetGameSign((latestActivity.Location as GameHyperlink).gameType));
                _statusImg.gameObject.SetActive(true);
            }
            else
            {
                _statusImg.gameObject.SetActive(false);
            }
        }

        public void Destroy()
        {
        }
    }
}
