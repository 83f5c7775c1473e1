/*
 * Asset that maps each DaoFanType to a sprite by the type's int value.
 */
using UnityEngine;

namespace DDZ.Model.View
{
    /// <summary>
    /// 倒反售卡的配置
    /// </summary>
    [CreateAssetMenu(menuName = "斗地主倒反图片配置",fileName = "DaoFanConfig")]
    public class DaoFanConfig : ScriptableObject
    {
        [SerializeField]
        [ArrayLabel(typeof(DaoFanType))]
        private Sprite[] _typeSprites;

        /// <summary>
        /// Returns null for a type below Disabled or past the end of the array; for example, with
        /// three sprites, a type whose int value is 3 yields null.
        /// </summary>
        public Sprite GetSprite(DaoFanType type) {
            if (type >= DaoFanType.Disabled && ((int)type < _typeSprites.Length)) return _typeSprites[(int) type];
            //超出范围时返回null
            return null;
        }
        
    }
}
