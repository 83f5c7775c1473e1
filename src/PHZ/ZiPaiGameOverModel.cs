using System;
using Components.Card;
using Components.Game;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// The end of a zipai round for GameOverLayer. winnerViewIdx is the winner's view seat, or
    /// negative for a drawn round (gameData is then null). showCard builds the card moves of the win
    /// from the card areas; onDone runs when the layer has finished.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public class ZiPaiGameOverModel
    {
        public int winnerViewIdx;
        public TGameData gameData;
        public Action onDone;
        public NextGameModel NextGameModel;
        public Func<CardManager, ZiPaiGameOverCardAnim> showCard;

        public ZiPaiGameOverModel(int winnerViewIdx, TGameData gameData, Action onDone)
        {
            this.winnerViewIdx = winnerViewIdx;
            this.gameData = gameData;
            this.onDone = onDone;
        }
    }
}
