/*
 * Shows a player's timed halos in a ScrollGrid, with a popup for the tapped halo showing its name,
 * a live countdown and its description. UpdateModel stores a shown HaloListModel and hands the
 * grid a count plus two callbacks. OnUpdateItem then builds each cell's appearance and starts
 * timers on it: one switches the warning animation near expiry, another drops expired halos and
 * rebuilds the grid. The popup's timers live in a CompositeDisposable that HideInfo disposes.
 */
using System;
using System.Linq;
using Common;
using Components.UI;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Components.Prop.View
{
    /// <summary>
    /// List data for the view; when isShow is false, UpdateModel ignores the rest of it.
    /// </summary>
    [Serializable]
    public class HaloListModel
    {
        public HaloModel[] datas;
        public int index; // 1 = 位置1 目前 2 位置
        public bool isShow;
    }

    public class HaloModel
    {
        public UserHaloItemSeed haloData;
        public bool isNew;  //获得光环那一刻true, 默认为false
        //光环失效时间，服务器时间
        public long expiredTime ;
        /// <summary>
        /// See GetHaloLevel: appearance level 3 gives 1, 7 or more gives 2.
        /// </summary>
        public int level; // <3 为0, >=3为1, >=7 为2
        /// <summary>
        /// A null seed leaves haloData null and gives level 0.
        /// </summary>
        public HaloModel(UserHaloItemSeed seed)
        {
            haloData = seed;
            level = GetHaloLevel(seed?.AppearanceLevel ?? 0);
        }

        /// <summary>
        /// Bounds are inclusive, so 2 gives 0, 3 gives 1 and 6 gives 1.
        /// </summary>
        public static int GetHaloLevel(long haloAppearanceLevel)
        {
            if (haloAppearanceLevel >= 7) return 2;
            if (haloAppearanceLevel >= 3) return 1;
            return 0;
        }

        /// <summary>
        /// Milliseconds left relative to the prop server clock; zero or negative means expired.
        /// </summary>
        public long LastTime => expiredTime - App.database.NowMsInPropSvr;
    }
    public class HaloListView : ModelingViewInTime<HaloListModel>
    {
        [SerializeField] private ScrollGrid scrollGrid;
        /// <summary>
        /// Maps a halo id to the prefab shown in its cell.
        /// </summary>
        [SerializeField] private GameObjectConfig apprConfig;
        /// <summary>
        /// Seconds before an opened popup hides itself.
        /// </summary>
        [SerializeField] private float infoShowDuration = 3f;
        [SerializeField] private Transform info;
        [SerializeField] private Text infoName;
        [SerializeField] private Text infoCountDown;
        [Header("过期前多少秒播放过期动画")]
        [SerializeField] private float expiredAnimTimeSec = 20f;
        [SerializeField] private Text infoDescription;
        /// <summary>
        /// Null until the first shown model arrives, which is why the grid callbacks check it.
        /// </summary>
        private HaloListModel model;

        private Coroutine hideInfoRoutine;

        /// <summary>
        /// Holds the open popup's countdown and auto-hide timers and is replaced on each open.
        /// </summary>
        private CompositeDisposable infoShowDisposable;

        private void Start()
        {
            Clear();
        }

        protected override void UpdateModel(HaloListModel model, ref float timeTaken)
        {
            // Any open info popup is closed on every update; a hidden model keeps the previous
            // list data.
            HideInfo();
            if (!model.isShow)
                return;
            this.model = model;
            UpdateModelInternal();
        }

        /// <summary>
        /// Needs model to be set, and rebuilds the grid from the current datas length each time.
        /// </summary>
        private void UpdateModelInternal()
        {
            var scrollModel = new ScrollGrid.Model()
            {
                dataCount = model.datas.Length,
                OnUpdateItem = OnUpdateItem,
                OnItemVisible = OnItemVisible,
            };
            scrollGrid.UpdateModel(scrollModel);
        }

        private void OnUpdateItem(Transform cellTrans, int index)
        {
            // A cell whose index has no entry is hidden and emptied.
            if (model == null || index >= model.datas.Length)
            {
                ClearItem(cellTrans);
                return;
            }

            // Destroying the old appearance also ends the timers added to it below, so a rebuilt
            // cell never keeps stale timers.
            cellTrans.DestroyChildren();
            var data = model.datas[index];

            // The halo's id picks its appearance; an id missing from the config yields the default.
            var appreance = Instantiate(apprConfig.GetOrDefault(data.haloData?.Id), cellTrans).transform;
            appreance.localPosition = Vector3.one;
            var btn = cellTrans.GetComponent<Button>();
            // Cells are reused, so old handlers are removed first to keep one click handler per
            // cell.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => { UpdateInfo(cellTrans, data); });
            var anim = appreance.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                // Example: 50,000 ms left with a 20 s threshold fires the warning animation in
                // 30,000 ms.
                var toExpiredMs = data.LastTime - expiredAnimTimeSec * 1000;
                // A halo already inside the threshold shows the warning state at once and starts
                // no timer.
                var alreadyExpired = toExpiredMs <= 0;
                anim.SetBool("WillExpired", alreadyExpired);
                if (!alreadyExpired)
                {
                    Observable.Timer(TimeSpan.FromMilliseconds(toExpiredMs))
                        .Subscribe(_ =>
                        {
                            anim.SetBool("WillExpired", true);
                        }).AddTo(appreance);
                }

                // This plays whenever the cell is rebuilt while isNew is still true.
                if (data.isNew)
                    anim.SetTrigger("Born");
            }

            // On expiry, expired halos are filtered out and the grid is rebuilt.
            Observable.Timer(TimeSpan.FromMilliseconds(data.LastTime))
                .Subscribe(_ =>
                {
                    // The filter runs when the timer fires, so every halo expired by then is
                    // dropped, not only this one.
                    model.datas = model.datas.Where(d => d.LastTime > 0).ToArray();
                    UpdateModelInternal();
                })
                .AddTo(appreance);
        }

        private void ClearItem(Transform item)
        {
            item.gameObject.SetActive(false);
            item.DestroyChildren();
        }

        private void UpdateInfo(Transform cellTrans, HaloModel data)
        {
            // The analytics event is sent on every click, including clicks that only close the
            // popup.
            GAImportBase.NewDesignEvent(AppController.GameSign, "Halo:ClickBuf");
            // Clicking any halo while the popup is open only closes it.
            if (info.gameObject.activeSelf)
            {
                HideInfo();
                return;
            }

            // Capacity 2 covers the countdown timer and the auto-hide timer.
            infoShowDisposable = new CompositeDisposable(2);
            
            info.gameObject.SetActive(true);
            // The popup sits at the clicked cell's world position.
            info.position = cellTrans.position;
            // Unlike the appearance lookup, this assumes haloData is not null.
            infoName.text = data.haloData.Name;
            // Fires immediately, then every second, to refresh the countdown.
            Observable.Timer(TimeSpan.Zero, TimeSpan.FromSeconds(1)).Subscribe((_ =>
            {
                infoCountDown.text = UpdateLastTime(data.LastTime);
            })).AddTo(infoShowDisposable);
            
            if (string.IsNullOrEmpty(data.haloData.Desc))
            {
                infoDescription.gameObject.SetActive(false);
            }
            else
            {
                infoDescription.gameObject.SetActive(true);
                infoDescription.text = data.haloData.Desc;
            }
            // Forces layout now so the popup is sized for the new text in this frame.
            info.GetComponent<HorizontalOrVerticalLayoutGroup>().SetLayoutVertical();
            info.GetComponent<HorizontalOrVerticalLayoutGroup>().SetLayoutHorizontal();

            Observable.Timer(TimeSpan.FromSeconds(infoShowDuration)).Subscribe(_ => HideInfo())
                .AddTo(infoShowDisposable);
        }

        /// <summary>
        /// Zero or negative time shows the fixed expired text; otherwise TimeUtility formats the
        /// milliseconds.
        /// </summary>
        private string UpdateLastTime(long lastMs)
        {
            if (lastMs <= 0)
            {
                return "已过期";
            }

            return TimeUtility.ToTimeString(lastMs);
        }

        private void OnItemVisible(Transform cellTrans, int index, bool isVisible)
        {
            // Cells past the data are left as they are; OnUpdateItem has already hidden them.
            if (model == null || index >= model.datas.Length)
                return;
            cellTrans.gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// Starts with an empty grid until the first model arrives.
        /// </summary>
        private void Clear()
        {
            HideInfo();
            var scrollModel = new ScrollGrid.Model()
            {
                dataCount = 0,
                OnUpdateItem = OnUpdateItem,
                OnItemVisible = OnItemVisible,
            };
            scrollGrid.UpdateModel(scrollModel);
        }

        private void HideInfo()
        {
            // Disposing stops both popup timers; the disposed instance stays assigned until the
            // next open replaces it.
            infoShowDisposable?.Dispose();
            info.gameObject.SetActive(false);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Cell timers end with their appearance objects, so only the popup timers need
            // disposing here.
            infoShowDisposable?.Dispose();
        }
    }
}
