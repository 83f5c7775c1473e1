/*
 * Manages one page of showcase items and its placement. Items are created from a prefab that is
 * hidden in Awake. ListView.Update makes them under this transform and fills them with the
 * caller's updater. The page can be moved in Y, with the value kept in localY unless the move is
 * temporary, or placed on a circle around an origin. Selecting raises one item by an offset, swaps
 * its box materials and moves the selection effect onto it. Cancelling subtracts the same offset,
 * so callers must pass the same offset to both calls.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Components.Attributes;
using Components.UI;

namespace Components.Prop.View
{
    public class Prop3DShowcasePage : MonoBehaviour
    {
        [SerializeField] Prop3DShowcaseItem prefItem;
        [SerializeField] GameObject selectItemFx;
        UI.ListView<Prop3DShowcaseItem> listView = new UI.ListView<Prop3DShowcaseItem>();
        void Awake()
        {
            // Instantiate copies the active state, so clones made from this hidden prefab also
            // start inactive.
            prefItem.gameObject.SetActive(false);
            selectItemFx.gameObject.SetActive(false);
        }
        public void UpdatePropItems(Action<Prop3DShowcaseItem, int> updater, int count)
        {
            listView.Update(updater, count, CreatePropItem);
        }

        Prop3DShowcaseItem CreatePropItem()
        {
            var item = Instantiate(prefItem, transform, false);
            return item;
        }

        public Prop3DShowcaseItem FindById(string propOrSeedId)
        {
            // Items without a prop or inner prop never match; the first match is returned, or null
            // if none.
            return listView.list.Find(v => v.prop != null && v.prop.prop != null ? v.prop.prop.PropOrSeedId() == propOrSeedId : false);
        }

        public float localY { get; private set; }

        /// <summary>
        /// With temp true the page moves but localY keeps the last permanent value to return to.
        /// </summary>
        public void SetYOffset(float Y, bool temp = false)
        {
            transform.localPosition = transform.localPosition.WithNewY(Y);
            if(!temp)
                localY = Y;
        }

        public void SetYRot(Vector2 origin, float r, float yRotDeg)
        {
            // The 45° shift sets where angle 0 sits on the circle. For yRotDeg 0, the page sits at
            // origin minus r·(0.707, 0.707) in x and z. For yRotDeg 45, it sits at (origin.x,
            // origin.y − r). The origin's y component is used as world z.
            var rad = (yRotDeg + 45) * Mathf.Deg2Rad;
            transform.localPosition = new Vector3(origin.x - r * Mathf.Cos(rad), transform.localPosition.y, origin.y - r * Mathf.Sin(rad));
            // The page turns by the negated angle, so it stays faced the same way relative to the
            // circle's centre.
            transform.localEulerAngles = new Vector3(0, -yRotDeg, 0);
        }

        /// <summary>
        /// 当前选中的道具项，Y方向不会归0，点击外部区域后道具会回到初始展示位置
        /// </summary>
        public Prop3DShowcaseItem selectedItem { get; private set; }

        /// <summary>
        /// 选定某个道具项
        /// </summary>
        /// <param name="item">道具项</param>
        /// <param name="selectOffset">被选中时，对应道具项的选择动效高度</param>
        /// <param name="selectItemMats">对应道具项的选中展示材质</param>
        public void SelectPropItem(Prop3DShowcaseItem item, Vector3 selectOffset, Material[] selectItemMats)
        {
            // An earlier selection is not undone here; only the latest item is tracked for
            // cancelling.
            selectedItem = item;
            //偏移选中的道具
            item.transform.localPosition += selectOffset;
            //切换展示材质
            item.box.sharedMaterials = selectItemMats;
            //播放库位切换特效
            selectItemFx.transform.position = item.transform.position;
            selectItemFx.SetActive(true);
        }

        /// <summary>
        /// 取消当前选中的道具项
        /// </summary>
        /// <param name="selectOffset">被选中时，对应道具项的选择动效高度</param>
        /// <param name="unselectItemMats">取消选中后的展示材质</param>
        public void CancelSelectPropItem(Vector3 selectOffset, Material[] unselectItemMats)
        {
            // Does nothing when nothing is selected, so repeated cancels are harmless.
            if (selectedItem == null) return;
            //回到原有的选中位置
            selectedItem.transform.localPosition -= selectOffset;
            //切换默认状态的材质
            selectedItem.box.sharedMaterials = unselectItemMats;
            //关闭库位切换特效
            selectItemFx.SetActive(false);
            selectedItem = null;
        }
    }
}
