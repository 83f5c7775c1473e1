/*
 * Asset configs that map string keys to Unity objects of one type, tagged with a stored item type.
 * The generic class builds a name-keyed dictionary from its configured array on the first lookup
 * and then serves lookups and the whole map from it. The non-generic base exposes an untyped Get
 * and ValidIds, so configs holding different object types can be used through one type.
 */
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Prop.Data.Stored;
using ViewComponents.Data;

namespace Components.Prop.View
{
    /// <summary>
    /// 通常以名字或id作为key查询
    /// </summary>
    public abstract class StoredItemConfig<T> : StoredItemConfig where T : UnityEngine.Object
    {
        /// <summary>
        /// 没有配置对应的值的时候从此地方去取
        /// </summary>
        [UnityEngine.SerializeField] private T defaultValue;
        
        /// <summary>
        /// 一般以文件名作为id
        /// </summary>
        [UnityEngine.Header("以文件名作为id")]
        [UnityEngine.SerializeField] T[] cfg = null;

        /// <summary>
        /// Built lazily and never rebuilt, so changes to cfg after the first lookup are not
        /// reflected.
        /// </summary>
        private Dictionary<string, T> dict = null;

        private Dictionary<string, T> Dict
        {
            get
            {
                if (dict == null)
                {
                    dict = new Dictionary<string, T>();
                    foreach (var cf in cfg)
                    {
                        // Keys are the object names, and Dictionary.Add throws if two objects
                        // share a name.
                        dict.Add(cf.name, cf);
                    }
                }

                return dict;
            }
        }

        /// <summary>
        /// Lookups do not use defaultValue; callers fall back to it themselves.
        /// </summary>
        public T Default => defaultValue;

        public bool TryGetValue(string key, out T value)
        {
            return Dict.TryGetValue(key, out value);
        }
        
        public override UnityEngine.Object Get(string key)
        {
            // A missing key returns null (the default of T), not Default.
            TryGetValue(key, out T item);
            return item;
        }
        
        public Dictionary<string,T> GetAll()
        {
            // Returns the cached dictionary itself rather than a copy.
            return Dict;
        }

        public override IEnumerable<string> ValidIds()
        {
            // Reads the names straight from the array without building the dictionary, so
            // duplicates would appear here.
            return cfg.Select(cfg => cfg.name);
        }
    }

    public abstract class StoredItemConfig : UnityEngine.ScriptableObject
    {
        [UnityEngine.SerializeField] StoredItemType type;
        
        public StoredItemType Type => type;

        public abstract IEnumerable<string> ValidIds();

        public abstract UnityEngine.Object Get(string key);
    }
}
