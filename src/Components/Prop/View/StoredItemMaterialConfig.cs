/*
 * Material-typed stored-item config, which can be created as an asset from the editor's create
 * menu.
 */
using Nornerio.Bamboo.Prop.Data.Stored;
using UnityEngine;

namespace Components.Prop.View
{
    [CreateAssetMenu(menuName = "NORNERIO/直存物体-材质配置表")]
    public class StoredItemMaterialConfig : StoredItemConfig<Material>
    {
    }
}
