using UnityEngine;

namespace Components.Prop.View
{
	/// <summary>
	///		直存物体预设配置表
	/// </summary>
    [CreateAssetMenu(menuName = "NORNERIO/直存物体-预设配置表")]
    public class StoredItemPrefabConfig : StoredItemConfig<GameObject>
    {
    }
}
