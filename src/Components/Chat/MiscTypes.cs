/*
 * Small types for several components: chat content kinds, countdown colour stops, a path-keyed
 * data tree, network response info, record serialization, and a downloader that returns task ids
 * for status lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Components.Chat
{
    public enum ChatContentType
    {
        SystemEvent = 0,
        Text = 1,
        Image = 2,
        GameRecordShare = 3,
        GamePropShare = 4,
        TrashTalk = 5,
    }
}

namespace Components.CountDown
{
    [Serializable]
    public struct TimeColor
    {
        public float Time;
        public UnityEngine.Color Color;
    }
}

namespace Components.DataCenter
{
    /// <summary>
    /// Idle is 0, the default.
    /// </summary>
    public enum GameStatus
    {
        Idle = 0,
        PlayingGame = 1,
        ShowBalance = 2,
    }

    /// <summary>
    /// Get returns another IDataCenter, so lookups chain on from the node found. Paths come as a
    /// sequence of segments, a params array or a single string for Set, and Set's priority defaults
    /// to 0.
    /// </summary>
    public interface IDataCenter
    {
        object Value { get; }
        IDataCenter Get(IEnumerable<string> path, bool autoCreate);
        void Set(IEnumerable<string> path, object value, byte priority = 0);
        void Set(string path, object value, byte priority = 0);
        IDataCenter Get(params string[] path);
        bool Contains(IEnumerable<string> path);
        object this[string key] { get; set; }
    }

    public enum PropSource
    {
        UnknownServerSource = 0,
        Buy = 1,
        Reward = 2,
        Generate = 3,
        Use = 4,
        Accept = 5,
        Sync = 6,
    }
}

namespace Components.GameLib.GameEngine.Network
{
    public interface IResponse
    {
        string ReqHead { get; }
        string RespHead { get; }
        bool Timeout { get; }
        long DelayMs { get; }
    }
}

namespace Components.GamePropsStore.Scripts.View
{
    public enum LoadingViewType
    {
        None = 0,
        StoreEntryInPackage = 1,
        StoreEntryToAddWuxing = 2,
        StoreEntryToAddGem = 3,
        StoreEntryInGameWuxing = 4,
    }
}

namespace Components.GameRecord
{
    /// <summary>
    /// DeserializeHeader returns a GameRecordHeader, a type separate from the GameRecord the other
    /// two methods handle.
    /// </summary>
    public interface ISerializer
    {
        void Serialize(GameRecord @file, Stream stream);
        GameRecord Deserialize(Stream stream);
        GameRecordHeader DeserializeHeader(Stream stream);
    }

    [Serializable]
    public struct Message
    {
        /// <summary>
        /// The time is a tick count held in a long, and the message data is a list of strings.
        /// </summary>
        public long TimeTicks;
        public List<string> Data;
    }
}

namespace Components.HonorLevel
{
    public enum LevelSignType
    {
        Star = 0,
        Diamond = 1,
        Crown = 2,
    }
}

namespace Components.HyperlinkOpeners
{
    public interface IAudioClipDatabase
    {
        UnityEngine.AudioClip GetAudioClip(Nornerio.Bamboo.Hyperlink.Types.AudioHyperlink hyperlink);
    }
}

namespace Components.Layout.Responsive
{
    public enum DeviceScreen
    {
        SmartphoneLandscape = 0,
        TabletLandscape = 1,
        PCLandscape = 2,
        SmartphonePortrait = 3,
        TabletPortrait = 4,
        PCPortrait = 5,
    }
}

namespace Components.Network
{
    public enum DownloadStatusType
    {
        Null = 0,
        Pending = 1,
        Downloading = 2,
        Paused = 3,
        Success = 4,
        Fail = 5,
    }

    public interface IDownloader
    {
        /// <summary>
        /// Returns a long task id of the type GetDownloadStatus takes; onProcess is optional and
        /// defaults to null.
        /// </summary>
        long DownloadFile(string url, string path, Action<bool> onFinish, Action<byte[], int> onProcess = null);
        string TempPath(string path, long size);
        DownloadStatus GetDownloadStatus(long taskId);
    }
}
