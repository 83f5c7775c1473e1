/*
 * Gives every listed renderer the material configured for the stored item's Id, falling back to
 * the config's Default when there is no model or no entry.
 */
using System;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

namespace Components.Prop.View
{
	/// <summary>
	///		直存物体的材料视图（Material版）
	/// </summary>
	public class StoredItemMaterialView : StoredItemView
    {
        [SerializeField]
        private StoredItemMaterialConfig config;
        
        [SerializeField]
        private MeshRenderer[] meshRenderers;

        public override void UpdateModel(UserSimpleItemSeed model)
        {
            // Without a config or any renderer, nothing changes.
            if (config == null || meshRenderers.IsNullOrEmpty())
            {
                return;
            }

            Material tmp;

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
            
            foreach (var meshRenderer in meshRenderers)
            {
                // sharedMaterial is assigned only when it differs, and using it instead of
                // material avoids per-renderer material copies.
                if (meshRenderer != null && meshRenderer.sharedMaterial != tmp)
                {
                    meshRenderer.sharedMaterial = tmp;
                }
            }
        }
    }
}
