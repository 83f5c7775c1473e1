/*
 * Holds one avatar's prefab pools, one per body or clothing category, plus a bone prefab. Callers
 * reach a pool through AvatarCategory. For a category with no pool, lookups return null and adds
 * do nothing. Load fetches the asset from Resources and records the avatar name on it.
 */
using UnityEngine;

namespace Components.Avatar
{
    [CreateAssetMenu(fileName = "AvatarPrefabs", menuName = "3D形象服饰类型资源配置")]
    public class AvatarPrefabs : ScriptableObject
    {
        public AvatarElementPool skinPool = new AvatarElementPool() { name = "肉体" };
        public AvatarElementPool hairPool = new AvatarElementPool() { name = "发型" };
        public AvatarElementPool eyesPool = new AvatarElementPool() { name = "眼睛" };
        public AvatarElementPool eyelashesPool = new AvatarElementPool() { name = "睫毛" };
        public AvatarElementPool clothPool = new AvatarElementPool() { name = "上身" };
        public AvatarElementPool pantsPool = new AvatarElementPool() { name = "下身" };
        public GameObject bonePrefab;

        /// <summary>
        /// Declared on this class, so it is a separate member from the Unity object name; Load
        /// fills it in.
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// Maps six categories to pools; any other value returns null.
        /// </summary>
        public AvatarElementPool GetPoolByCategory(AvatarCategory category)
        {
            switch (category)
            {
                case AvatarCategory.Skin: return skinPool;
                case AvatarCategory.Hair: return hairPool;
                case AvatarCategory.Eyes: return eyesPool;
                case AvatarCategory.Eyelashes: return eyelashesPool;
                case AvatarCategory.Cloth: return clothPool;
                case AvatarCategory.Pants: return pantsPool;
            }
            return null;
        }

        public GameObject FindPrefabByCategory(AvatarCategory category, string meshId)
        {
            var pool = GetPoolByCategory(category);
            if (pool == null)
            {
                return null;
            }
            return pool.FindMesh(meshId);
        }

        /// <summary>
        /// Appends to the pool's list without checking whether the prefab is already there.
        /// </summary>
        public void AddPrefabToCategory(AvatarCategory category, GameObject prefab)
        {
            var pool = GetPoolByCategory(category);
            if (pool == null)
            {
                return;
            }
            pool.prefabs.Add(prefab);
        }


        public static AvatarPrefabs Load(string avatarName)
        {
            var prefabs = Resources.Load<AvatarPrefabs>($"Avatar/{avatarName}/AvatarPrefabs");
            prefabs.name = avatarName;
            return prefabs;
        }
    }
}
