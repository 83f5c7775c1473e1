/*
 * Maps property show tags to feature-effect prefabs, with the first matching entry winning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.Prop
{
    [CreateAssetMenu(menuName = "NORNERIO/道具及奖励-特性外观特效配置", fileName = "PropAppearanceShellShows")]
    public class PropAppearanceShellShows : ScriptableObject
    {
        public PropAppearanceShellShow[] shellShows;

        public GameObject GetPrefab(PropertyShowTags showTag)
        {
            return shellShows.FirstOrDefault(s => s.showTagsType == showTag)
                ?.prefab;
        }
        public GameObject[] GetPrefabs(PropertyShowTags[] showTags)
        {
            var prefabs = new List<GameObject>();
            // Adds one entry per tag, null for an unmatched tag, so the result has as many entries
            // as there are tags. Null tags give an empty array.
            showTags?.ForEach(s => prefabs.Add(GetPrefab(s)));
            return prefabs.ToArray();
        }
    }

    [Serializable]
    public class PropAppearanceShellShow
    {
        [Header("标签")] public PropertyShowTags showTagsType;
        [Header("对应的预制体")] public GameObject prefab;
    }
}
