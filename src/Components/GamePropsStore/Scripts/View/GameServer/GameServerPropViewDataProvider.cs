/*
 * Supplies a store view with the bet servers of a game type and that type's logo prefab, read from
 * the app database and a serialized config asset.
 */
using System.Collections.Generic;
using Components.Prop.View;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using static Components.Prop.View.GameServerPropView;
using static Components.Prop.PropUtil;
using System.Linq;

namespace Components.GamePropsStore.Scripts.View.GameServer
{
    [CreateAssetMenu(fileName = "游戏倍场道具数据提供器", menuName = "Custom/游戏倍场道具数据提供器", order = 0)]
    public class GameServerPropViewDataProvider : ScriptableObject, IServerDataProvider
    {
        [SerializeField] private Components.Prop.PropAndRewardObjectConfig propAndRewardObjectConfig;

        public IEnumerable<(long, string)> GetServers(ServerGameType gameType)
            => App.database.GameServers[gameType]?.Select((s)=>(s.betCount, s.name)) ?? Enumerable.Empty<(long, string)>();

        public GameObject GetGameLogoPrefab(ServerGameType gameType)
        => propAndRewardObjectConfig.GetApprPrefab(gameType.ToString()).rewardItem.gameObject;
    }
}
