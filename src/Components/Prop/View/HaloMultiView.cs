/*
 * Shows up to allLevelCount concentric halo effects around an attach point. UpdateHalos drops
 * models whose LastTime is not positive and places the rest in slots with GetLayout. It rebuilds
 * only when a slot's level or expiry has changed. A rebuild instantiates each slot's level prefab,
 * sizes it by slot, styles it with GetMainOrSub, then destroys the previous views. Each view arms
 * a timer that reruns the update after its LastTime in milliseconds.
 */
using System;
using System.Linq;
using Common;
using UniRx;
using UnityEngine;

namespace Components.Prop.View
{
    public class HaloMultiView : MonoBehaviour
    {
        [SerializeField] public Vector3 haloRootPosition;
        [SerializeField] public Vector3 haloRootRotation;
        [SerializeField] private HaloSingleView[] haloPrefabs;
        [SerializeField] private float minRadius;
        [SerializeField] private float stepRadiusOfEachLevel;
        [SerializeField] private int allLevelCount;

        private HaloModel[] currentModels;
        private HaloSingleView[] currentHalos;

        private Transform haloRoot;

        /// <summary>
        /// 刷新展示
        /// </summary>
        /// <param name="withOffset">如果是父子关系，就不要withOffset了</param>
        public void UpdateHalos(HaloListModel model, Transform attachRoot, bool withOffset = true)
        {
            // Hiding keeps the root, the views and the cached models, so showing the same data
            // again skips the rebuild.
            if (!model.isShow)
            {
                if (haloRoot != null)
                    haloRoot.gameObject.SetActive(false);
                return;
            }


            var isFirstUpdate = false;
            // The root is created once, so attachRoot and withOffset matter only on this first
            // call.
            if (haloRoot == null)
            {
                var go = new GameObject("HaloRoot@HaloMultiView");
                haloRoot = go.transform;
                haloRoot.SetParent(attachRoot, false);
                if (withOffset)
                {
                    haloRoot.localPosition = haloRootPosition;
                    haloRoot.localRotation = Quaternion.Euler(haloRootRotation);
                }

                isFirstUpdate = true;
            }

            haloRoot.gameObject.SetActive(true);

            var halos = GetLayout(model.datas.Where(d=>d.LastTime > 0),allLevelCount);
            // Skips when every slot has the same level and expiredTime as last time; empty slots
            // compare equal as null.
            if (!isFirstUpdate && currentModels != null &&
                currentModels.Length == halos.Length &&
                Enumerable.Range(0, halos.Length).All(i =>
                {
                    var cur = currentModels[i];
                    var target = halos[i];
                    return cur?.level == target?.level && cur?.expiredTime == target?.expiredTime;
                })
            )
            {
                //一样，不需要刷新
                return;
            }

            currentModels = halos;

            // Empty slots become -1, so they are skipped below.
            var levels = halos.Select(h => h != null ? h.level : -1).ToArray();
            var isMain = GetMainOrSub(levels);

            var curHalos = new HaloSingleView[allLevelCount];
            for (var i = 0; i < allLevelCount; i++)
            {
                var level = levels[i];
                if (level >= 0)
                {
                    var view = Instantiate(haloPrefabs[level], haloRoot, false);
                    // Slot 0 gets the widest ring: with minRadius 1, step 0.5 and five slots, slot
                    // 0 gets 3 and slot 4 gets 1.
                    view.SetRadius(minRadius + stepRadiusOfEachLevel * (allLevelCount - 1 - i));
                    view.SetEffect(isMain[i]);
                    // The subscription is tied to the view, so destroying the view on the next
                    // rebuild cancels its timer.
                    Observable.Timer(TimeSpan.FromMilliseconds(halos[i].LastTime)).Subscribe(_ =>
                    {
                        UpdateHalos(model, attachRoot, withOffset);
                    }).AddTo(view);
                    curHalos[i] = view;
                }
            }

            currentHalos?.ForEach(h =>
            {
                if (h != null)
                    Destroy(h.gameObject);
            });
            currentHalos = curHalos;
        }

        public static HaloModel[] GetLayout(System.Collections.Generic.IEnumerable<HaloModel> halos, int allLevelCount)
        {
            //截取最大的前N个，保证数量<=allCount
            var orderBy = halos.OrderByDescending(h => h.level).Take(allLevelCount)
                .ToArray();
            var len = orderBy.Length;

            var halosold = new HaloModel[allLevelCount];

            // The highest levels take the outer ends, alternating left and right, and lower ones
            // fill inward; e.g. five slots with levels 3,1,2 sort to 3,2,1, begin is 1, and the
            // result is null,3,1,2,null.
            var begin = (allLevelCount - len) / 2;
            for (var i = 0; i < len; i++)
            {
                var idx = 0;
                if (i % 2 == 0)
                {
                    idx = i / 2;
                }
                else
                {
                    idx = len - 1 - i / 2;
                }

                halosold[idx + begin] = orderBy[i];
            }


            return halosold;
        }

        public static bool[] GetMainOrSub(int[] levels)
        {
            var res = new bool[levels.Length];

            // The occurrences of each distinct level alternate main, sub, main from left to right;
            // e.g. -1,3,1,3,-1 gives true,true,true,false,false.
            foreach (var l in new System.Collections.Generic.HashSet<int>(levels))
            {
                var main = true;
                for (var i = 0; i < levels.Length; i++)
                {
                    if (levels[i] == l)
                    {
                        res[i] = main;
                        main = !main;
                    }
                }
            }

            return res;
        }
    }
}
