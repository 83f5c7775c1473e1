/*
 * Data for the big-win share display: whether to show it, the winner's name and the game sign. The
 * bool-only constructor leaves name and sign null, and the view does not read them when isShow is
 * false.
 */
using System;

namespace Components.WinBalance3D
{
    [GameBase.EventQueueMessage("", "game.ncmj.view")]
    [Serializable]
    public class BigWinShareModel
    {
        public bool isShow;
        public string username;
        public string gameSign;

        public BigWinShareModel(string username, string gameSign, bool isShow = true)
        {
            this.username = username;
            this.gameSign = gameSign;
            this.isShow = isShow;
        }

        public BigWinShareModel(bool isShow)
        {
            this.isShow = isShow;
        }
    }
}
