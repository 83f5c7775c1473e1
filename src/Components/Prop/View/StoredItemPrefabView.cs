/*
 * Instantiates, as a child of this object, the prefab configured for the stored item's Id or else
 * the config's Default. The instance from the previous update is destroyed first, and
 * GetCurrentInstance returns the new one.
 */
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

namespace Components.Prop.View
{
	/// <summary>
	///		直存物体的视图（Prefab版）
	/// </summary>
    public class StoredItemPrefabView : StoredItemView
    {
        [SerializeField]
        private StoredItemPrefabConfig config;
        
        /// <summary>
        /// When set, every existing child is destroyed before the new prefab is instantiated, not
        /// only the last instance.
        /// </summary>
        [SerializeField]
        private bool destroyAllChildrenOnUpdate;
        
        private GameObject goCurrent;

        /// <summary>
        /// 获取当前生成的实例
        /// </summary>
        /// <returns></returns>
        public GameObject GetCurrentInstance()
        {
            return goCurrent;
        }
        
        public override void UpdateModel(UserSimpleItemSeed model)
        {
            if (config == null)
            {
                return;
            }

            GameObject tmp;

            if (model != null)
            {
                config.TryGetValue(model.Id, out tmp);
                if (tmp == null)
                {
                    tmp = config.Default;
                }
            }
            else
            {
                tmp = config.Default;
            }
            
            if (goCurrent != null) //避免重复创建
            {
                Destroy(goCurrent);
            }
            
            if (tmp != null)
            {
                if (destroyAllChildrenOnUpdate)
                {
                    // Destroy is deferred to the end of the frame, so destroying the children
                    // while iterating over them does not disturb the loop.
                    foreach (Transform child in transform)
                    {
                        Destroy(child.gameObject);
                    }
                }
                
                // false keeps the prefab's local position, rotation and scale under this
                // transform.
                goCurrent = Instantiate(tmp, transform, false);
            }
            
        }
    }
}
