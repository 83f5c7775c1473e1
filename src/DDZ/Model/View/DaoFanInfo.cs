/*
 * Widget for one seat's DaoFan marker, with one child object per type. HideAll runs before a child
 * is shown, so at most one child is active.
 */
using UnityEngine;

namespace DDZ.Model.View
{
    public class DaoFanInfo : MonoBehaviour
    {
        [SerializeField]
        private GameObject dao;
        [SerializeField]
        private GameObject gen;
        [SerializeField]
        private GameObject fan;

        /// <summary>
        /// The last type applied. UpdateInfo skips any call with the same type, so a changed
        /// multiplier alone does not refresh the widget.
        /// </summary>
        private DaoFanType cacheType;

        public void Clear()
        {
            // Resetting the cache to Disabled lets the next UpdateInfo with any other type take
            // effect.
            cacheType = DaoFanType.Disabled;
            gameObject.SetActive(false);
            HideAll();
        }

        /// <summary>
        /// Returns true only when the type changed. The widget is shown only for a type above
        /// Disabled with a multiplier above 1; for example, Dao with multiplier 1 stays hidden even
        /// though its child is switched on.
        /// </summary>
        public bool UpdateInfo(DaoFanType type, int multiplier)
        {
            if (cacheType == type)
            {
                return false;
            }

            cacheType = type;
            gameObject.SetActive(type > DaoFanType.Disabled && multiplier > 1);
            HideAll();
            GameObject go = DaoFanGO(type);
            if (go != null)
            {
                go.SetActive(true);
            }

            return true;
        }

        private GameObject DaoFanGO(DaoFanType type)
        {
            switch (type)
            {
                case DaoFanType.Dao:
                    return dao;
                case DaoFanType.Gen:
                    return gen;
                case DaoFanType.Fan:
                    return fan;
                default:
                    return null;
            }
        }

        private void HideAll()
        {
            dao.SetActive(false);
            gen.SetActive(false);
            fan.SetActive(false);
        }
    }
}
