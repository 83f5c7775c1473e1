using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The new grades of the view seats that went up at the settlement.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class GradeChangeModel
    {
        [Serializable]
        public struct Change
        {
            public int index;
            public TGrade newGrades;
        }

        public Change[] changes;
    }
}
