/*
 * Holds the tag strings that mark each game message. The sg_ constants name messages that arrive
 * from the server, and the cg_ constants name the client actions sent back. Every value is the
 * constant's own name in angle brackets, so a received tag can be compared directly with these
 * constants. The cg_ values are the same strings that CombinationProtocol puts first in each
 * outgoing list.
 */
using GameBase;

namespace PHZ
{
	/// <summary>
	/// The class has only constants, so its members are used statically and no instance is needed.
	/// </summary>
	public class GameMsgType
	{

        #region RoomMsg

        // 发牌协议
        public const string sg_Fa_Pai = "<sg_Fa_Pai>";

        // 发摸来的牌
        public const string sg_Fa_Pai_Last = "<sg_Fa_Pai_Last>";

        //选择动作
        public const string sg_Select_Action = "<sg_Select_Action>";

        //发摸来的牌到手协议
        public const string sg_Fa_Pai_Last_InHand = "<sg_Fa_Pai_Last_InHand>";

        //取消选择动作
        public const string sg_Select_Action_Cancel = "<sg_Select_Action_Cancel>";

        //倒计时
        public const string sg_CountDown = "<sg_CountDown>";

        //抢牌协议
        public const string sg_Seize_Pai = "<sg_Seize_Pai>";

        //胡息协议
        public const string sg_Table_HuXi = "<sg_Table_HuXi>";

        //八块协议
        public const string sg_Ba_Kuai = "<sg_Ba_Kuai>";

        //偎牌协议
        public const string sg_Wei_Pai = "<sg_Wei_Pai>";

        //跑牌协议
        public const string sg_Pao_Pai = "<sg_Pao_Pai>";

        //提牌协议
        public const string sg_Ti_Pai = "<sg_Ti_Pai>";

        //补长协议
        public const string sg_Bu_Zhang = "<sg_Bu_Zhang>";

        //打牌协议
        public const string sg_Da_Pai = "<sg_Da_Pai>";

        //吃牌协议
        public const string sg_Eat_Pai = "<sg_Eat_Pai>";

        //碰牌协议
        public const string sg_Pen_Pai = "<sg_Pen_Pai>";

        //翻醒协议
        public const string sg_Fan_Xin = "<sg_Fan_Xin>";

        //胡牌协议
        public const string sg_Win_Pai = "<sg_Win_Pai>";

        // 自摸，杠上花，抢扛胡等临时状态选择出牌时的情况
        public const string sg_ChooseHit = "<sg_ChooseHit>";

        //荒牌协议
        public const string sg_Win_None = "<sg_Win_None>";

        //逃跑协议
        public const string sg_Runaway = "<sg_Runaway>";

        //恢复协议
        public const string sg_Return = "<sg_Return>";

        //发送手牌
        public const string sg_Hand_Pai = "<sg_Hand_Pai>";

        //发送手偎牌
        public const string sg_Hand_WeiPai = "<sg_Hand_WeiPai>";

        //发送手提牌
        public const string sg_Hand_TiPai = "<sg_Hand_TiPai>";

        /// <summary>
        /// Follows the same pattern as every other tag here: the value is the constant's name in
        /// angle brackets.
        /// </summary>
        public const string sg_ShengPais = "<sg_ShengPais>";

        //胡牌型协议
        public const string sg_Win_PaiXing = "<sg_Win_PaiXing>";

        //明堂协议
        public const string sg_Win_HuaYang = "<sg_Win_HuaYang>";

        //胡牌分定协议
        public const string sg_FengDing = "<sg_FengDing>";
        #endregion

        // 客户端操作开始

        //打牌cg协议
        public const string cg_Da_Pai = "<cg_Da_Pai>";

        //吃牌cg协议
        public const string cg_Eat_Pai = "<cg_Eat_Pai>";

        //碰牌cg协议
        public const string cg_Pen_Pai = "<cg_Pen_Pai>";

        //胡牌cg协议
        public const string cg_Win_Pai = "<cg_Win_Pai>";

        //取消动作cg协议
        public const string cg_Null_Pai = "<cg_Null_Pai>";
      
    }
}
