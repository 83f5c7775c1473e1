using System;
using System.Collections.Generic;
using Common;
using GameBase;

namespace Components.GameRecord
{
    /// <summary>
    /// Records a live game: once started, every message the hall's dispatcher reads from the
    /// network (the room takes the same dispatcher over) is kept with its receive time. Save writes
    /// what was kept since the last Clear into the user's Temp folder. Current is the recorder of
    /// the game being played, for the share and report buttons.
    /// </summary>
    public class GameRecorder : IDisposable
    {
        public static GameRecorder Current { get; private set; }

        /// <summary>
        /// When on, a recorder disposed with unsaved messages saves them first.
        /// </summary>
        public bool AutoSave { get; set; }

        /// <summary>
        /// Messages came in since the last Save or Clear.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// The file of the last Save; null before the first.
        /// </summary>
        public string LastSaveRec { get; private set; }

        private readonly GameRecord record = new GameRecord();
        private DispatchMessage dispatcher;
        private bool started;

        public static GameRecorder Create(string userName, string gameSign, RoomType roomType, string serverName, ulong multiple, DispatchMessage dispatcher)
        {
            var recorder = new GameRecorder();
            recorder.record.Header.UserName = userName;
            recorder.record.Header.GameSign = gameSign;
            recorder.record.Header.RoomType = roomType;
            recorder.record.Header.ServerName = serverName;
            recorder.record.Header.Multiply = (long)multiple;
            recorder.dispatcher = dispatcher;
            Current = recorder;
            return recorder;
        }

        public void Start()
        {
            if (started || dispatcher == null)
            {
                return;
            }
            started = true;
            dispatcher.OnNewMessageReceived += OnMessage;
        }

        private void OnMessage(List<string> data, long receiveTimeTicks)
        {
            record.Messages.Add(new Message { TimeTicks = receiveTimeTicks, Data = new List<string>(data) });
            IsDirty = true;
        }

        public void SetRoomSeat(string roomName, int seatIdx)
        {
            record.RoomName = roomName;
            record.SeatIndex = seatIdx;
        }

        /// <summary>
        /// The recorded player is the one seated; his name heads the record.
        /// </summary>
        public void SetCharacter(TGameRoomCharacter character)
        {
            if (character != null && character.IsValid)
            {
                record.Header.UserName = character.m_Name;
            }
        }

        /// <summary>
        /// The player's win (negative: loss) in this game.
        /// </summary>
        public void SetGameResult(long score)
        {
            record.Header.Score = score;
        }

        public string Save()
        {
            record.Header.SaveTime = DateTime.Now;
            try
            {
                LastSaveRec = GameRecordHelper.SaveTempRecord(record);
                IsDirty = false;
            }
            catch (Exception e)
            {
                DebugWrapper.LogErrorFormat("#GameRecord#save error:{0}", e.Message);
                return null;
            }
            return LastSaveRec;
        }

        /// <summary>
        /// Starts the next game's record; the room, seat and player stay.
        /// </summary>
        public void Clear()
        {
            record.Messages.Clear();
            record.Header.Score = 0;
            IsDirty = false;
        }

        public void Dispose()
        {
            if (started && dispatcher != null)
            {
                dispatcher.OnNewMessageReceived -= OnMessage;
            }
            started = false;
            if (AutoSave && IsDirty)
            {
                Save();
            }
            dispatcher = null;
            if (Current == this)
            {
                Current = null;
            }
        }
    }
}
