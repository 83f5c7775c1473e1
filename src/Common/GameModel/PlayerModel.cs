using System;
using Components.UI.PlayerInfo;
using Components.User;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// One player panel: the view seat (index), the user's data, whether the seat is empty, joined
    /// or left, how the names are shown, and balances that override the user's own.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class PlayerModel
    {
        /// <summary>
        /// The order is the order of PlayerPanelView.needActive: not joined, joined, quitted; Playing
        /// (a seat in a running game) lies past it, so the panel keeps its active state.
        /// </summary>
        public enum Status
        {
            Null,
            Joined,
            Quitted,
            Playing,
        }

        public int index;
        public UserData info;
        public Status status;
        public UserAndAliasNameView.Mode nameMode;
        public GameType gameType;

        /// <summary>
        /// Shown instead of the user's wuxing and gem when set.
        /// </summary>
        public long? forceWuxing;
        public long? forceGem;

        /// <summary>
        /// The local player's own panel (seat 0).
        /// </summary>
        public PlayerModel(UserData info) : this(0, info)
        {
        }

        public PlayerModel(int index, UserData info, Status status = Status.Null,
            UserAndAliasNameView.Mode mode = UserAndAliasNameView.Mode.Default)
        {
            this.index = index;
            this.info = info;
            this.status = status;
            this.nameMode = mode;
        }
    }
}
