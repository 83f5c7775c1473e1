/*
 * Button kinds; None is -1 and real values start at 0 with SpadeTwo.
 */
using System;

namespace PDK
{
    /// <summary>
    /// 按钮类型（可以用枚举名直接作为按钮名）
    /// </summary>
    [Serializable]
    public enum ActionType
    {
        None = -1,
        SpadeTwo = 0,
        Airplane,
        Bomb,
        LastOutCards,
    }
}
