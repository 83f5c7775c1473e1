/*
 * Per-seat character that keeps this game's PlayerGameData next to the base poker seat state.
 * Server deltas are merged in through UpdateGameData, while reset and correctInfo zero the counts,
 * grade and score parts. Reading gameData refreshes handCardCount from the hand and clears the
 * stored change markers.
 */
using Common;
using GameBase;
using UnityEngine;

namespace NCGZ
{
    public class NCGZRoomCharacter : PokerRoomCharacter
    {
        PlayerGameData _gameData;

        /// <summary>
        /// Reading has side effects. handCardCount is set from remainCards, and the change markers
        /// on the stored data are cleared after the return value is taken, so a later read no
        /// longer sees them.
        /// </summary>
        public PlayerGameData gameData
        {
            get
            {
                _gameData.handCardCount = remainCards.Length;
                var result = _gameData;
                _gameData.ClearChanges();
                
                return result;
            }
        }

        public override void reset()
        {
            base.reset();
            ResetGameData();
        }

        protected override void restoreInfo(PokerRoomCharacter chr)
        {
            base.restoreInfo(chr);
            if (chr is NCGZRoomCharacter)
            {
                var ch = (NCGZRoomCharacter) chr;
                // This reads the other character's getter, which also clears that character's
                // change markers before the copy is built.
                this._gameData = new PlayerGameData(ch.gameData);
            }
        }

        public override void correctInfo()
        {
            base.correctInfo();
            ResetGameData();
        }

        void ResetGameData()
        {
            // Only the counts, grade, score parts and change markers are reset; handCardCount is
            // left alone because the getter recomputes it on every read.
            this._gameData.dunCount = 0;
            this._gameData.jokerCount = 0;
            this._gameData.grade = WinGrade.Invalid;

            this._gameData.baseScore = 0;
            this._gameData.gotScore = 0;
            this._gameData.givenScore = 0;
            this._gameData.dunScore = 0;
            this._gameData.jokerScore = 0;
            this._gameData.gradeScore = 0;
            this._gameData.changes = PlayerGameData.Changes.Empty;
        }

        public void UpdateGameData(PlayerGameData gameData, bool isDeltaUpdate = true)
        {
            // Delta mode merges the incoming data through AssignChangesOnly. Otherwise the
            // incoming value replaces the stored one outright.
            if (isDeltaUpdate)
            {
                this._gameData.AssignChangesOnly(gameData); 
            }
            else
            {
                this._gameData = gameData;
            }
        }
    }
}
