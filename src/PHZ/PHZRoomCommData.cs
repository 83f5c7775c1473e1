/*
 * Creates this game's room character type for the base room data. The new TPHZRoomCharacter copies
 * a given base character through assign, or is reset when none is given.
 */
using UnityEngine;



namespace PHZ
{
    public class PHZRoomCommData : GameBase.RoomCommDataBase
    {
        protected override GameBase.TGameRoomCharacter createUserWithBaseInfo(GameBase.TCharacterBase baseUser)
        {
            TPHZRoomCharacter tmpGameUser = new TPHZRoomCharacter();
            if (baseUser != null)
            {
                tmpGameUser.assign(baseUser);
            }
            else
            {
                tmpGameUser.reset();
            }
            return tmpGameUser;
        }
    }
}
