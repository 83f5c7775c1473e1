using GameBase;

namespace Mahjong
{
    /// <summary>
    /// Room data of the mahjong rooms: players are MahjongRoomCharacters; the action key names the
    /// action the server offered last, and is spent by the answer to it.
    /// </summary>
    public class MahjongRoomData : RoomCommDataBase
    {
        public const int INVALID_ACTION_KEY = -1;

        public bool isQueueing;
        public bool isGangPai;
        public bool selfInteractive = true;
        public bool hasDealedCards;
        public bool isGameEnding;

        public int actionKey = INVALID_ACTION_KEY;
        public int actionTile;

        public bool IsActionKeyValid
        {
            get { return actionKey != INVALID_ACTION_KEY; }
        }

        public void ResetActionKey()
        {
            actionKey = INVALID_ACTION_KEY;
        }

        public MahjongRoomCharacter GetCharacterBySeatIndex(int seatIndex)
        {
            return GetCharacterBySeatIndex<MahjongRoomCharacter>(seatIndex);
        }

        public T GetCharacterBySeatIndex<T>(int seatIndex) where T : TGameRoomCharacter
        {
            return getPlayerInfoBySeatIdx(seatIndex) as T;
        }

        protected override TGameRoomCharacter createUserWithBaseInfo(TCharacterBase baseUser)
        {
            var user = new MahjongRoomCharacter();
            user.reset();
            if (baseUser != null)
            {
                user.assign(baseUser);
            }
            return user;
        }

        /// <summary>
        /// The players' per-game hands and scores are cleared with the room's flags.
        /// </summary>
        public override void restartGame()
        {
            base.restartGame();
            isGangPai = false;
            selfInteractive = true;
            hasDealedCards = false;
            isGameEnding = false;
            ResetActionKey();
            actionTile = 0;
            for (int i = 0; i < m_UserList.count; ++i)
            {
                var character = m_UserList[i] as MahjongRoomCharacter;
                if (character != null)
                {
                    character.restartGame();
                }
            }
        }
    }
}
