/*
 * Builds outgoing client action messages as ordered string lists. Each list starts with an action
 * tag, then the room id and seat index, then the action's own fields, with enum values sent as
 * their integer form. Each public method fixes the field order for one tag, and all of them share
 * the private helper that copies the arguments into a list.
 */
using System.Collections.Generic;
using Components.Cam;
using Components.UI;
using Mahjong;
using Common.GameModel;
using Common.GameModel.View;
using GameBase;
using ScripCardType;

namespace PHZ
{
    public class CombinationProtocol
    {
        /// <summary>
        /// The list is built from the params array, so each call returns its own new list.
        /// </summary>
        private static List<string> CombinationSendMsg(params string[] items)
        {
            return new List<string>(items);
        }

        //吃牌cg协议
        public static List<string> EatCard(string roomId, int seatIndex, TScripCardNo cardNo, TEatType eatType, TEatType firstBiType, TEatType secondBiType, int actionKey)
        {
            // Field order is tag, room, seat, card number, eat type, first bi type, second bi
            // type, then the action key, which makes eight entries in all.
            return CombinationSendMsg("<cg_Eat_Pai>", roomId, seatIndex.ToString(), ((int)cardNo).ToString(), ((int)eatType).ToString(), ((int)firstBiType).ToString(), ((int)secondBiType).ToString(), actionKey.ToString());
        }

        //取消动作cg协议
        public static List<string> NullCard(string roomId, int seatIndex, int actionKey)
        {
            // Cancelling sends no card, only room, seat and the action key.
            return CombinationSendMsg("<cg_Null_Pai>", roomId, seatIndex.ToString(), actionKey.ToString());
        }

        //胡牌cg协议
        public static List<string> WinCard(string roomId, int seatIndex, TScripCardNo cardNo, int actionKey)
        {
            return CombinationSendMsg("<cg_Win_Pai>", roomId, seatIndex.ToString(), ((int)cardNo).ToString(), actionKey.ToString());
        }

        //碰牌cg协议
        public static List<string> ButtCard(string roomId, int seatIndex, TScripCardNo cardNo, int actionKey)
        {
            return CombinationSendMsg("<cg_Pen_Pai>", roomId, seatIndex.ToString(), ((int)cardNo).ToString(), actionKey.ToString());
        }

        //打牌cg协议
        public static List<string> HitCard(string roomId, int seatIndex, TScripCardNo cardNo, int actionKey)
        {
            return CombinationSendMsg("<cg_Da_Pai>", roomId, seatIndex.ToString(), ((int)cardNo).ToString(), actionKey.ToString());
        }
    }
}
