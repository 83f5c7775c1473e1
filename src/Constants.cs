/// <summary>
/// Shared constants: card-list defaults and an insufficient-balance message template.
/// </summary>
public class Constants
{
	public const int CardListDefaultVol = 4;
	public const float CardListDefaultSpeed = 0.2f;
    public const string csNotEnoughMoney = "您的悟性值已不足,你至少需要{0}悟性值继续游戏,请到道具商城购买道具或选择低难度区域游戏。";
}
