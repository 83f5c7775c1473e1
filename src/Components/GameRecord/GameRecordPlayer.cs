using System;
using System.Collections.Generic;
using GameBase;
using UnityEngine;

namespace Components.GameRecord
{
    /// <summary>
    /// Plays a record into a replay's dispatcher: each message is pushed when the played time
    /// reaches its offset from the first message. The played time runs on Time.deltaTime, so the
    /// speed is the engine's time scale (0 pauses). Messages whose head is in IgnoreHeaders are
    /// skipped. The player outlives the scene switch that the replay starts (the room it plays into
    /// finds it there), so it is kept across scene loads.
    /// </summary>
    public class GameRecordPlayer : MonoBehaviour
    {
        public static GameRecordPlayer Instance { get; private set; }

        public GameRecord Record { get; private set; }

        public HashSet<string> IgnoreHeaders { get; } = new HashSet<string>();

        public bool Running { get; set; }

        private float speed = 1f;

        /// <summary>
        /// Takes effect at once while running (as the time scale), else on Play or Continue.
        /// </summary>
        public float Speed
        {
            get { return speed; }
            set
            {
                speed = value;
                if (Running)
                {
                    Time.timeScale = value;
                }
            }
        }

        public float TimeLengthSeconds
        {
            get
            {
                if (Record == null || Record.Messages.Count < 2)
                {
                    return 0f;
                }
                return SecondsAt(Record.Messages.Count - 1);
            }
        }

        /// <summary>
        /// The played part, 0 to 1; a record of no length is all played once its messages are.
        /// </summary>
        public float Progress
        {
            get
            {
                float length = TimeLengthSeconds;
                if (length <= 0f)
                {
                    return Record != null && nextIndex >= Record.Messages.Count && nextIndex > 0 ? 1f : 0f;
                }
                return Mathf.Clamp01(position / length);
            }
        }

        private DispatchMessage dispatcher;
        private int nextIndex;
        private float position;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SetRecord(GameRecord record)
        {
            Instance = this;
            Record = record;
            Running = false;
            dispatcher = null;
            nextIndex = 0;
            position = 0f;
        }

        public void SetDispatcher(DispatchMessage dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Play()
        {
            nextIndex = 0;
            position = 0f;
            Running = true;
            Time.timeScale = speed;
        }

        private void Update()
        {
            if (!Running || Record == null || dispatcher == null)
            {
                return;
            }
            position += Time.deltaTime;
            var messages = Record.Messages;
            while (nextIndex < messages.Count && SecondsAt(nextIndex) <= position)
            {
                var msg = messages[nextIndex++];
                if (msg.Data == null || msg.Data.Count == 0 || IgnoreHeaders.Contains(msg.Data[0]))
                {
                    continue;
                }
                dispatcher.pushMessage(new List<string>(msg.Data), DateTime.Now.Ticks);
            }
            if (nextIndex >= messages.Count)
            {
                position = TimeLengthSeconds;
                Running = false;
            }
        }

        private float SecondsAt(int index)
        {
            return (float)TimeSpan.FromTicks(Record.Messages[index].TimeTicks - Record.Messages[0].TimeTicks).TotalSeconds;
        }
    }
}
