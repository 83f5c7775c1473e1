/*
 * Holds a named list of prefabs for one avatar part. It offers a case-insensitive lookup by name,
 * a random pick and the first entry as a default; the last two return null when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Components.Avatar
{
    [System.Serializable]
    public class AvatarElementPool
    {
        public string name;
        public List<GameObject> prefabs = new List<GameObject>();

        /// <summary>
        /// Lowercases both names before comparing, so "Hair_01" matches "hair_01". Returns null
        /// when no prefab matches.
        /// </summary>
        public GameObject FindMesh(string meshId)
        {
            var keyword = meshId.ToLower();
            return prefabs.FirstOrDefault(item => item.name.ToLower() == keyword);
        }

        public GameObject RandomMesh()
        {
            if (prefabs.Count <= 0)
            {
                return null;
            }
            var index = Random.Range(0, prefabs.Count);
            return prefabs[index];
        }

        public GameObject GetDefaultMesh()
        {
            if (prefabs.Count <= 0)
            {
                return null;
            }
            return prefabs[0];
        }
    }
}
