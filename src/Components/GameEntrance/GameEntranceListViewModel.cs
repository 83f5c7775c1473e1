/*
 * Plain data passed from the controller to the list view: per-game entries with bet-ordered
 * servers, the selected indices, and callbacks for game switches and server clicks.
 */
using System;
using Nornerio.Bamboo.Prop.Data;

namespace Components.GameEntrance
{
    public class GameEntranceListViewModel
    {
        public bool IsShow = true;
        public GameEntranceViewModel[] Entrances;
        public int SelectedEntranceIndex;
        public Action<GameServerViewModel> OnClickServer;
        public Action<ServerGameType> OnSelectGame;
        public bool IsShakeCurrent;
    }

    public class GameEntranceViewModel
    {
        public ServerGameType GameType;
        public System.Collections.Generic.List<GameServerViewModel> Servers;
        /// <summary>
        /// Index into Servers, not into the unexpired subset the view shows.
        /// </summary>
        public int SelectedServerIndex;
    }

    public class GameServerViewModel
    {
        public GameServerCommData ServerData;
        public long ExpiredAt = -1;
    }
}
