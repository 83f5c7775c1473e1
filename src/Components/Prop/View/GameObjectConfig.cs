/*
 * Table, edited in the inspector, that maps string keys to GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Components.Prop.View
{
    [CreateAssetMenu(menuName = "NORNERIO/GameObject配置表")]
    public class GameObjectConfig : ScriptableObject
    {
        [SerializeField] private GameObject defaultItem;
        [SerializeField] private List<GameObjectItem> cfg;

        /// <summary>
        /// Linear scan in list order; the first item with an equal key wins, so later duplicates
        /// are never returned.
        /// </summary>
        public bool TryGetValue(string key, out GameObject value)
        {
            foreach (var item in cfg)
            {
                if (item.key == key)
                {
                    value = item.value;
                    return true;
                }
            }

            value = null;
            return false;
        }

        /// <summary>
        /// A missing key yields defaultItem, but a key whose stored value is null still returns
        /// that null.
        /// </summary>
        public GameObject GetOrDefault(string key)
        {
            if (!TryGetValue(key, out var res))
            {
                return defaultItem;
            }

            return res;
        }
    }

    [System.Serializable]
    public class GameObjectItem
    {
        public string key;
        public GameObject value;
    }
}
