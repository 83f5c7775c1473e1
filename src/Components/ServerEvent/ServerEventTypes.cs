/*
 * Server event types. It holds a scheduler that takes tasks, which get the scheduler back and run
 * as IEnumerator coroutines. It also holds prop event models with callbacks, string keys for event
 * data, and CommField-tagged enums for prop operations, show tags and task categories.
 */
using System;
using System.Collections;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;

namespace Components.ServerEvent
{
    public interface IPlayerViewRoot
    {
        UnityEngine.Transform getPlayerViewRoot(Components.PlayerInfo.PlayerSeatModel seatModel, int index);
    }

    public interface IScheduleable
    {
        /// <summary>
        /// Gives the task the scheduler it runs under, so the task can call Schedule or Clear on
        /// it.
        /// </summary>
        void SetScheduler(IScheduler Scheduler);
        /// <summary>
        /// Returns an IEnumerator, so the task can be stepped as a coroutine.
        /// </summary>
        IEnumerator Run();
    }

    public interface IScheduler
    {
        void Schedule(IScheduleable task);
        void Clear();
    }

    /// <summary>
    /// Carries the prop, whether it can be used, an effect mode, and separate callbacks for
    /// completion (with a bool), direct use, a click on the prop and close. A default model has
    /// PropEffectMode Tip, its 0 value.
    /// </summary>
    [Serializable]
    public struct NewPropEventModel
    {
        public Property Property;
        public bool canUse;
        public Action<bool> onComplete;
        public Components.Prop.PropEffectMode propEffectMode;
        public Action<Property> onUseDirectly;
        public Action<Property> onClickProp;
        public Action onClose;
    }

    [Serializable]
    public struct OtherNewPropEventModel
    {
        public Property Property;
        public string UserName;
    }

    /// <summary>
    /// unknow has no CommField string; the others map to "prop/" strings ending in the operation's
    /// name.
    /// </summary>
    public enum PropOpType
    {
        unknow = 0,
        [CommField("prop/buy", null)]
        buy = 1,
        [CommField("prop/reward", null)]
        reward = 2,
        [CommField("prop/generate", null)]
        generate = 3,
        [CommField("prop/use", null)]
        use = 4,
    }

    /// <summary>
    /// Most keys are prefix/name strings; the prefixes are event, task, addition, destination, prop
    /// and broadcast, plus the show-tags key.
    /// </summary>
    public static class ServerEventDataKeys
    {
        public const string eventName = "event/name";
        public const string eventUserName = "event/username";
        public const string eventAppName = "event/app-name";
        public const string taskPropName = "task/prop-name";
        public const string taskPropId = "task/prop-id";
        public const string taskRewardNames = "task/reward-names";
        public const string taskCategory = "task/category";
        public const string taskTarget = "task/target";
        public const string taskFinished = "task/finished";
        public const string taskExpiredTimeStamp = "task/expired-at";
        public const string taskGames = "task/games";
        public const string taskServers = "task/servers";
        public const string taskProgressName = "task/progress-name";
        public const string taskRewardSeedIDs = "task/reward-seed-ids";
        public const string taskExpiredRewardNames = "task/expired-reward-names";
        public const string taskExpiredRewardSeedIDs = "task/expired-reward-seed-ids";
        public const string taskSubAppNames = "task/sub-app-names";
        public const string taskAddition = "task/addition";
        public const string additionTitle = "addition/title";
        public const string additionDestinationDescription = "addition/destination-description";
        public const string additionDestinations = "addition/destinations";
        public const string DestinationAppearance = "destination/appearance";
        public const string DestinationHyperlink = "destination/hyperlink";
        public const string additonSteps = "steps";
        public const string taskEffectLevel = "task/effect-level";
        public const string additionShowTags = "addition/show-tags";
        /// <summary>
        /// Same string as the CommField on ShowTags.TimeLimited, so the two must change together.
        /// </summary>
        public const string showTagsTimeLimited = "addtion.show-tags/time-limited";
        public const string propOp = "prop/op";
        public const string propOpAt = "prop/op-at";
        public const string broadcastPropId = "broadcast/prop-id";
        public const string broadcastEffectLevel = "broadcast/effect-level";
        public const string broadcastMsg = "broadcast/msg";
    }

    /// <summary>
    /// Receives a prop id and a Vector3 position, with one callback for when the network request
    /// completes and one for close.
    /// </summary>
    public delegate void ShowDetailPanelHandle(string propId, UnityEngine.Vector3 pos, Action onNetRequestComplete, Action onClose);

    public enum ShowTags
    {
        unknown = 0,
        [CommField("addtion.show-tags/time-limited", null)]
        TimeLimited = 1,
    }

    /// <summary>
    /// Unknown (0) has no CommField; the others map to "duiju-" strings.
    /// </summary>
    public enum TaskCategory
    {
        Unknown = 0,
        [CommField("duiju-round", null)]
        DuiJuRound = 1,
        [CommField("duiju-win", null)]
        DuiJuWin = 2,
        [CommField("duiju-bigwin", null)]
        DuiJuBigWin = 3,
        [CommField("duiju-continuous-win", null)]
        DuiJuContinuousWin = 4,
    }

    /// <summary>
    /// Has three levels while View.EffectType has two, and Strong is 2 here but 1 there, so a value
    /// cannot be cast between them.
    /// </summary>
    public enum TaskEffectType
    {
        Default = 0,
        Middle = 1,
        Strong = 2,
    }
}

namespace Components.ServerEvent.View
{
    public enum EffectType
    {
        Default = 0,
        Strong = 1,
    }

    /// <summary>
    /// Extends ITapSwitch, so an implementer also provides SetInteractable.
    /// </summary>
    public interface ITapDelegate : ITapSwitch
    {
        void SetTapHandler(Action callback);
    }

    public interface ITapSwitch
    {
        void SetInteractable(bool enable);
    }
}
