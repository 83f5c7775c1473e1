#if UNITY_EDITOR
using Cheers;
#endif
using System.Collections.Generic;
using System.Linq;
using Common;
using Components;
using Components.Parsers.Json;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.HyperlinkPrench;
using Nornerio.Bamboo.Utils;
using LitJson;
using UnityEngine;
using UnityEngine.Serialization;

namespace Components.ServerEvent
{
    [System.Serializable]
    public class TaskProgressEvent : ServerEvent
    {
        [CommField("task/prop-name")] 
        public string taskPropName;

        [CommField("task/prop-id")]
        public string taskPropId;

        [CommField("task/reward-names")]
        public string[] taskRewardName;
        
        [CommField("task/category")]
        public TaskCategory taskCategory;
        
        [FormerlySerializedAs("taskTargetRound"), CommField("task/target")]
        public int taskTarget;
        
        [FormerlySerializedAs("taskFinishedRound"), CommField("task/finished")]
        public int taskFinished;
        
        [CommField("task/expired-at")]
        public long taskExpiredTimeStamp;
        
        [CommField("task/games")] 
        public string[] taskGames;
        
        [CommField("task/servers")] 
        public string[] taskServers;

        [CommField("task/progress-name")] public string taskProgressName;
        
        [CommField("task/reward-seed-ids")]
        public string[] taskRewardSeedIDs;
        
        [CommField("task/expired-reward-names")]
        public string[] taskExpiredRewardNames;
        
        [CommField("task/expired-reward-seed-ids")]
        public string[] taskExpiredRewardSeedIDs;
        
        [CommField("task/sub-app-names")]
        public string[] taskSubAppNames;
        
        [CommField("task/addition")] 
        public TaskAddition taskAddition;

        public ServerGameType[] taskServerGames => taskGames?
                                                      .Select(x => x.ToLower())
                                                      .Select(x => new JsonData(x))
                                                      .Select(x => JsonSmartParser.Parser.Parse<ServerGameType>(x))
                                                      .ToArray();

        public override string ToString()
        {
            return $"{base.ToString()}-[taskPropName:{taskPropName}, taskRewardName:{taskRewardName}, taskCategory:{taskCategory}, progress:{taskFinished}/{taskTarget}, expiredTS:{taskExpiredTimeStamp}]";
        }

        TaskProgressEventID id;
        public TaskProgressEventID ID
        {
            get
            {
                if (id == null)
                {
                    id = new TaskProgressEventID(eventAppName, taskPropId); 
                }
                return id;
            }
        }

        public string ToDescription()
        {
            
            if (taskProgressName != null)
            {
                return taskProgressName;
            }

            switch (taskCategory)
            {
                case TaskCategory.DuiJuRound:
                    return $"对局{taskTarget}局";
                case TaskCategory.DuiJuWin:
                    return $"赢{taskTarget}局";
                case TaskCategory.DuiJuBigWin:
                    return $"大胜{taskTarget}局";
                case TaskCategory.DuiJuContinuousWin:
                    return $"连胜{taskTarget}局";
                default:
                    return "挑战任务";
            }
        }

        public string ToPlace()
        {
            //平台决定，不需要前端额外解释
            if (taskAddition?.destinationDescription != null)
            {
                return taskAddition.destinationDescription;
            }

            IEnumerable<string>
                gameNames = taskServerGames
                    ?.Select(g => Configs.GetGameConfig(GameSigns.GetGameSign(g))?.ShortGameName)
                    .Where(gameName => gameName != null);

            string subTitle = string.Empty;
            if (gameNames != null)
            {
                subTitle += string.Concat(gameNames);
                if (taskServers != null)
                {
                    subTitle += string.Concat(taskServers);
                }
                else
                {
                    subTitle += "任意倍场";
                }
            }

            return subTitle;
        }

        List<TaskDestination> CreateTaskDestinationsFromGameAndServer()
        {
            List<TaskDestination> defaultTaskDestinations = new List<TaskDestination>();
            taskServerGames?.ForEach(gameName =>
            {
                PropertyAppearance appearance = new PropertyAppearance() {Body = gameName.ToString()};
                if (taskServers != null)
                {
                    if (gameName != ServerGameType.ServerGameTypeStarBoy)
                    {
                        foreach (string serverName in taskServers)
                        {
                            defaultTaskDestinations.Add(new TaskDestination()
                            {
                                appearance =  new PropertyAppearance(){Body = "appearance.body/from-hyperlink"},
                                hyperlink = new GameHyperlink()
                                {
                                    gameType = gameName,
                                    serverName = serverName,
                                }
                            });
                        }
                    }
                    else
                    {
                        defaultTaskDestinations.Add(new TaskDestination()
                        {
                            appearance = appearance
                        });
                    }

                }
                else
                {
                    defaultTaskDestinations.Add(new TaskDestination()
                    {
                        appearance = appearance
                    });
                }
            });
            return defaultTaskDestinations;
        }

        const string defaultDestinationAppr = "APPLOGO";
        
        List<TaskDestination> _taskDestinations;
        public List<TaskDestination> GetTaskDestinations()
        {
            if (_taskDestinations == null)
            {
                _taskDestinations = new List<TaskDestination>();

                taskAddition?.destinations?.ForEach(x => { _taskDestinations.Add(x); });

                if (_taskDestinations.IsNullOrEmpty())
                {
                    _taskDestinations = CreateTaskDestinationsFromGameAndServer();
                }

                if (_taskDestinations.IsNullOrEmpty())
                {
                    _taskDestinations.Add(new TaskDestination()
                    {
                        appearance = new PropertyAppearance(){Body = defaultDestinationAppr}
                    });
                }
            }

            return _taskDestinations;
        }

        public int NestedLevel;
    }
}
