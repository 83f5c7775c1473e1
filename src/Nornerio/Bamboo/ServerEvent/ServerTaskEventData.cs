using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    /// <summary>
    /// Task progress events carry one TaskData under event/task.
    /// </summary>
    public class ServerTaskEventData : ServerEventData
    {
        [CommField("event/task")]
        public TaskData Task;
    }

    /// <summary>
    /// Each field binds to a key in the task namespace; a field's meaning is in its own summary
    /// above it.
    /// </summary>
    public class TaskData
    {
        /// <summary>
        /// 任务总量
        /// </summary>
        [CommField("task/target")]
        public int Target;

        /// <summary>
        /// 已完成量
        /// </summary>
        [CommField("task/finished")]
        public int Finished;

        /// <summary>
        /// 过期时间，epoch时间戳，取值 &lt; 0 时表示任务永不过期
        /// </summary>
        [CommField("task/expired-at")]
        public int ExpiredTime;

        /// <summary>
        /// 任务奖励的种子ID，可能是 空，单个，多个种子ID，区分通过SeedId的DataLocation识别
        /// </summary>
        [CommField("task/reward-seed-ids")]
        public string[] RewardSeedIds;

        /// <summary>
        /// 任务效果下标的标题，应用于任务列表
        /// </summary>
        [CommField("task/title")]
        public string Title;

        /// <summary>
        /// 进入任务详情的描述信息，应用于任务详情
        /// </summary>
        [CommField("task/description")]
        public string Description;

        /// <summary>
        /// 需要开启的道具ID，用于使用该道具
        /// </summary>
        [CommField("task/prop-id")]
        public string PropId;

        /// <summary>
        /// 道具名称，适用于跳转时告知用户
        /// </summary>
        [CommField("task/prop-name")]
        public string PropName;

        /// <summary>
        /// 道具所在的应用名称，适用于跳转时告知用户
        /// </summary>
        [CommField("task/app-name")]
        public string AppName;

        /// <summary>
        /// 如果当前道具还没建立，需要先等待父级道具（目标道具）开启才能开启目标道具，此字段描述了从根道具到目标道具所经的子道具名
        /// </summary>
        [CommField("task/sub-app-names")]
        public string[] SubAppNames;

        /// <summary>
        /// 目的地文字描述，默认可通过 Destinations\Appearance\Name 获取（即第一个泰文名称）
        /// </summary>
        [CommField("task/destination-description")]
        public string DestinationDescription;

        /// <summary>
        /// 任务目的地，可通过 Hyperlink 跳转，对于快建机场，目的地仅有一个ID
        /// </summary>
        [CommField("task/destinations")]
        public TaskDestination[] Destinations;

        /// <summary>
        /// 适用的游戏
        /// </summary>
        [CommField("task/games")]
        public string[] Games;

        /// <summary>
        /// 适用的服务器
        /// </summary>
        [CommField("task/servers")]
        public string[] Servers;

        /// <summary>
        /// Unlike the other fields, this one has no summary.
        /// </summary>
        [CommField("task/show-tags")]
        public TaskShowTags[] ShowTags;
    }

    /// <summary>
    /// One destination pairs its display names with a link to go there.
    /// </summary>
    public class TaskDestination
    {
        /// <summary>
        /// 目的地的泰文、英文名称
        /// </summary>
        [CommField("destination/appearance")]
        public PropertyAppearance Appearance;

        /// <summary>
        /// 目的地跳转链接，如道具分享链接，或者道具开启连接（快建机场用）
        /// </summary>
        [CommField("destination/hyperlink")]
        public IHyperlink Hyperlink;
    }
}
