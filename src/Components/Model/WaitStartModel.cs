/*
 * Serializable message carrying whether the wait panel is on and an optional text.
 */
using System;

namespace Components.Model
{
    [Serializable]
    [GameBase.EventQueueMessage("", "game.common.view")]
    public class WaitStartModel
    {
        public bool isOn;
        public string message;

        /// <summary>
        /// message is left null, so the view keeps its current text.
        /// </summary>
        public WaitStartModel(bool isOn)
        {
            this.isOn = isOn;
        }
    }
}
