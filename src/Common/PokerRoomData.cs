/*
 * Room data typed to one poker character class. Each user is created as T, copying the base info
 * or resetting when there is none, and the lookups return T.
 */
using GameBase;
using UnityEngine;

namespace Common
{
    public class PokerRoomData<T>: RoomCommDataBase where T : PokerRoomCharacter , new()
    {
        protected override TGameRoomCharacter createUserWithBaseInfo(TCharacterBase baseUser) {	
            T user = new T();
            if (baseUser != null)
                user.assign(baseUser);
            else
                user.reset();
            return user;
		}
    
        public new T getPlayerInfoBySeatIdx(int seatIdx){
            // Casts the base result to T. A null passes through, and a character of another type
            // throws.
            return (T)base.getPlayerInfoBySeatIdx(seatIdx);
        }

        public new T getPlayerInfoByTSeatType(TSeatType seatType){
            return (T)base.getPlayerInfoByTSeatType(seatType);
        }

        public new T self{
            get {
                return (T)base.self;
            }
        }
    }
}
