using Components.EventHubSystem;
using Components.Game.MatchThree.View.UserInput;
using DG.Tweening;
using UnityEngine;

namespace Components.Game.MatchThree.View
{
    /// <summary>
    /// 游戏棋子显示
    /// </summary>
    public class PieceView : MonoBehaviour
    {
    }
}
