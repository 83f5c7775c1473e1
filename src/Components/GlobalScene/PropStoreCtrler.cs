/*
 * Builds and drives the prop store screen. Show fetches the seeds for sale, pairs them with an
 * optional Option, and OnGetSeeds sorts and filters them into a two-level ShowcasePage tree named
 * by prop types. It then picks a front page and pushes the showcase model to the view. Clicking a
 * seed opens its panel, and buying goes through PropBuyCtrler, whose callbacks handle success, the
 * ownership limit and a lack of currency; the lack-of-currency guide can reopen the store filtered
 * to one reward type. _option, _rootPage, _frontPage and _showPage are shared state set by
 * OnGetSeeds, so Close and tab switches depend on an earlier Show having delivered seeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.DataCenter;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using GameBase.Http;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Components.Prop;
using Components.Prop.View;
using Components.UI.Showcase;
using Components.Pay;
using Components.Prop.Extension;
using Components.RewardPreview;
using Components.User;
using TopDownCamera.Utils;
using Model = Components.Prop.View.PropPanel.Model;

namespace Components.GlobalScene
{
    public class PropStoreCtrler : SubCtrler
    {
        private const string All = "全部";
        private const string Other = "其他";
        private const string Undefined = "未定义";

        private readonly RewardPreviewCtrler _rewardPreviewCtrler;
        private readonly PropBuyCtrler _propBuyCtrler;
        private readonly UserCtrler _userCtrler;
        private readonly GuideCtrler _guideCtrler;

        private readonly GlobalDataCenter _database;
        private readonly DataBaseUpdater _dataBaseUpdater;
        private PropPanelCtrler propPanelCtrler;

        /// <summary>
        /// Every seed for sale, ordered by PropertySeed.Compare; replaced on each Show.
        /// </summary>
        private IEnumerable<PropertySeed> _allSeeds;
        private ShowcasePage<PropertySeed> _rootPage;
        private ShowcasePage<PropertySeed> _frontPage;
        /// <summary>
        /// The page actually displayed, resolved by GetShowPage; its items are handed to the reward
        /// preview so the user can step between seeds on the same tab.
        /// </summary>
        private ShowcasePage<PropertySeed> _showPage;
        private Action<PropertySeed> _buyCtrler;

        /// <summary>
        /// Invoked with the suggested props when the user accepts a lack-of-currency guide that has
        /// prop suggestions.
        /// </summary>
        public Action<IEnumerable<Property>> GuidePropIds;

        /// <summary>
        /// The option of the most recent Show; null when Show was called without one, in which case
        /// no filter, title override or close callback applies.
        /// </summary>
        private Option _option;

        public PropStoreCtrler(QueuedModelingViewController parentCtrler, 
            UserCtrler userCtrler, GlobalDataCenter database,
            DataBaseUpdater dataBaseUpdater, 
            GuideCtrler guideCtrler, 
            RewardPreviewCtrler rewardPreviewCtrler)
        {
            parent = parentCtrler;
            // The purchase callbacks are routed back to this controller, so buy results, limits
            // and shortages are all handled below; the pay controller shares this controller's
            // parent.
            _propBuyCtrler = new PropBuyCtrler
                { 
                    payCtrler = new PayCtrler { parent = parentCtrler },
                    OnNotEnoughMoney = OnNotEnoughMoney,
                    OnPropOwnUpperLimit = OnPropOwnUpperLimit,
                    onBuySucc = OnBuyPropSeedSucc,
                    OnGemNotEnough = OnGemNotEnough,
                };
            _userCtrler = userCtrler;
            _guideCtrler = guideCtrler;
            _database = database;
            _dataBaseUpdater = dataBaseUpdater;
            _rewardPreviewCtrler = rewardPreviewCtrler;
            this.propPanelCtrler = new PropPanelCtrler();
            
        }
        
        /// <summary>
        /// The seeds may come from a cache or a sync; the store is built in OnGetSeeds once they
        /// arrive, and DoOnError only records errors for analytics while still passing them on to
        /// the subscriber.
        /// </summary>
        public IObservable<bool> Show(Option option = null)
        {
            return _dataBaseUpdater.GetOrSyncSeedsForSale()
               .Select(seeds => (seeds, option))
               .Select(OnGetSeeds)
               .DoOnError(OnError);
        }

        /// <summary>
        /// Limits the store to seeds with at least one reward of the given type and titles it after
        /// that type. HighlightSeedIds makes GetFrontPage open the tab that holds the most of those
        /// seeds.
        /// </summary>
        public IObservable<bool> Show(PropertyRewardType type, IEnumerable<string> HighlightSeedIds = null, Action OnClose = null)
        {
            var option = new Option
            {
                Filter = seed =>
                {
                    return seed.AnyReward(r =>
                    {
                        return r.type == type;
                    });
                }, 
                CustomTitle = $"购买{type.GetRewardName()}道具",
                HighlightSeedIds = HighlightSeedIds,
                OnClose = OnClose
            };
                        
            return Show(option);
        }

        /// <summary>
        /// Also serves as the showcase's close-view callback; ShowShowcase recomputes _showPage
        /// from _rootPage, so this needs a prior successful Show.
        /// </summary>
        public void Close()
        {
            ShowShowcase(false);
            PushToViewNoBlocking(new PropPanel.Model{ propEffectMode = PropEffectMode.Store, isShow = false });
            _option?.OnClose?.Invoke();
            
            GAImportProp.PropStore.Show(false);
        }

        /// <summary>
        /// Closes a reward preview that another screen opened, so only a store-owned preview stays
        /// tied to this panel. The panel is pushed only after FillSeedReward completes, inside its
        /// callback.
        /// </summary>
        public void ShowSeedPanel(PropertySeed seed)
        {
            if (_rewardPreviewCtrler.Source != PropEffectMode.Store)
            {
                _rewardPreviewCtrler.Close();
            }

            var model = new PropPanel.Model()
            {
                propEffectMode = PropEffectMode.Store,
                prop = seed,
                getCurrentTime = () => _database.NowMsInPropSvr,
                onClickReward = rewards =>
                {
                    // Each seed chosen in the preview reopens this method for that seed, letting
                    // the user walk through the current tab's items.
                    _rewardPreviewCtrler.Show(rewards, seed, _showPage?.Items, PropEffectMode.Store, false, prop =>
                        {
                            ShowSeedPanel((PropertySeed)prop);
                        });
                },
                onShowStateClose = isCloseByUser =>
                {
                    if (_rewardPreviewCtrler.Source == PropEffectMode.Store)
                    {
                        _rewardPreviewCtrler.Close();
                    }
                }
            };

            model.onBuy = OnBuySeed;
            propPanelCtrler.FillSeedReward(model.Prop, () =>
            {
                PushToViewNoBlocking(model);
            });
        }

        /// <summary>
        /// Sorts all seeds and applies the option filter, then builds the page tree from each
        /// seed's type names. Pages whose types match NeedTop go first, and seeds left without a
        /// page go to the Other page. The first showing forces the open animation, and a seed found
        /// through SelectedSeedId has its panel opened straight away. Returns true as the
        /// observable's value.
        /// </summary>
        private bool OnGetSeeds((IEnumerable<PropertySeed>, Option) data)
        {
            _option = data.Item2;
            _allSeeds = data.Item1.OrderBy(s => s, Comparer<PropertySeed>.Create(PropertySeed.Compare));
            
            var filted = _option?.Filter == null ? _allSeeds : _allSeeds.Where(_option.Filter);
            
            _rootPage = ShowcasePage<PropertySeed>.Build(All, filted, GetSeedPageNames);
            _rootPage.SortPage(new PropTypesSorter(NeedTop).SortPageByTypes);
            _rootPage.MakeFreeItemsAsOtherPage(Other);
            
            (var _frontPage, var open) = GetFrontPage(_rootPage, _option);
            this._frontPage = _frontPage;
            
            ShowShowcase(true, true);
            
            if(open != null)
            {
                ShowSeedPanel(open);
            }
            GAImportProp.PropStore.Show(true);
            return true;
        }

        /// <summary>
        /// Priority order: an empty tree gives the root; a SelectedSeedId gives the first leaf page
        /// containing that seed, together with the seed so its panel opens; a HighlightTypeName
        /// gives the leaf with that name. With no highlighted ids the first child is used.
        /// Otherwise the leaf with the most highlighted seeds wins, and ties keep the earlier leaf.
        /// Example: for {a,b}, a leaf holding a and a leaf holding a and b give the second, with
        /// count 2. If no leaf matches, max stays 0 and the root is returned.
        /// </summary>
        private (ShowcasePage<PropertySeed> page, PropertySeed open) GetFrontPage(ShowcasePage<PropertySeed> root, Option option)
        {
            if(root.Children.Count == 0)
            {
                return (root, null);
            }
            
            if(option?.SelectedSeedId != null)
            {
                foreach (var p in Foreach(root))
                {
                    var seed = p.Items.FirstOrDefault(s => s.seedId == option.SelectedSeedId);
                    if(seed != null)
                    {
                        return (p, seed);
                    }
                }
            }

            if (option?.HighlightTypeName != null)
            {
                foreach (var p in Foreach(root))
                {
                    if (p.PageName == option.HighlightTypeName)
                    {
                        return (p, null);
                    }
                }
            }
            
            // Highlighted ids are read only here, after the two options above have found nothing.
            var seeds = new HashSet<string>(option?.HighlightSeedIds ?? Enumerable.Empty<string>());
            if (seeds.Count == 0)
            {
                return (root.Children[0], null);
            }
            
            int max = 0;
            ShowcasePage<PropertySeed> maxPage = root;
            foreach (var p in Foreach(root))
            {
                var count = p.Items.Count(i => seeds.Contains(i.seedId));
                if (count > max)
                {
                    max = count;
                    maxPage = p;
                }
            }

            return (maxPage, null);
        }

        /// <summary>
        /// Yields the pages that show items: a first-level page without children, otherwise each of
        /// its children. First-level pages that have children are never yielded themselves, and
        /// nothing below the second level is visited.
        /// </summary>
        private IEnumerable<ShowcasePage<PropertySeed>> Foreach(ShowcasePage<PropertySeed> root)
        {
            foreach (var level1 in root.Children)
            {
                if (level1.Children.Count == 0)
                {
                    yield return level1;
                }

                foreach (var level2 in level1.Children)
                {
                    yield return level2;
                }
            }
        }

        private void OnError(Exception exception)
        {
            GAImportProp.PropStore.Error();
        }

        private void ShowShowcase(bool show, bool forcePlayOpenAnim = false)
        {
            // _showPage must be resolved before the model is pushed, because the reward preview
            // and later seed panels read it.
            _showPage = GetShowPage(_rootPage, _frontPage);
            var model = new SeedShowcaseModel
            {
                Show = show,
                CustomTitle = _option?.CustomTitle ?? "购买道具",
                RootItemPage = _rootPage,
                SelectedPage = _frontPage,
                OnClickItem = OnClickSeed,
                OnSwitchPage = OnSwitchTypePage,
                OnClickCloseView = Close,
                ForcePlayOpenAnimation = forcePlayOpenAnim
            };
            PushToView(model);
        }

        /// <summary>
        /// Maps a selection to a page that can be displayed, descending to the first child where
        /// one exists. A null selection counts as the root. A root without children shows itself,
        /// and a root with children shows its first child's first child, or the first child if that
        /// has none. A first-level page shows its first child or itself, a second-level page shows
        /// itself, and deeper pages throw. Example: with root→[A→[A1, A2]], selecting A or the root
        /// shows A1.
        /// </summary>
        private ShowcasePage<T> GetShowPage<T>(ShowcasePage<T> rootPage, ShowcasePage<T> selectedPage)
        {
            ShowcasePage<T> res = null;
            selectedPage = selectedPage ?? rootPage;
            if (selectedPage.Parent == null)
            {
                if (selectedPage.Children.Count == 0)
                 {
                    res = rootPage;
                }
                else
                {
                    selectedPage = rootPage.Children[0];
                    if (selectedPage.Children.Count > 0)
                    {
                        res = selectedPage.Children[0];
                    }
                    else
                    {
                        res = selectedPage;
                    }
                }
            }
            else if (selectedPage.Parent == rootPage)
            {
                if (selectedPage.Children.Count > 0)
                {
                    res = selectedPage.Children[0];
                }
                else
                {
                    res = selectedPage;
                }
                
            }
            else if (selectedPage.Parent.Parent == rootPage)
            {
                res = selectedPage;
            }
            else
            {
                throw new Exception("不支持两层以上的节点");
            }

            return res;
        }
        
        private string[] GetSeedPageNames(PropertySeed seed)
        {
            // One name per type, in GetSortedTypes order; null types take the Undefined name so
            // every seed still gets a page.
            return seed.types.GetSortedTypes().Select(t => t?.typeName ?? Undefined).ToArray();
        }
        
        private bool NeedTop(PropType type)
        {
            // A type is pinned to the top when its topWhenMatch matches the current data in the
            // database.
            return HyperlinkMatcher.IsMatch(_database, type.topWhenMatch);
        }

        /// <summary>
        /// Tab switches reuse the built tree and push the showcase again without forcing the open
        /// animation.
        /// </summary>
        private void OnSwitchTypePage(ShowcasePage<PropertySeed> page)
        {
            _frontPage = page;
            ShowShowcase(true);

            GAImportProp.PropStore.ClickTypeTab(page.PageName);
        }

        private void OnClickSeed(PropertySeed seed)
        {
            ShowSeedPanel(seed);
            
            GAImportProp.PropStore.ClickSeed(seed);
        }

        private void OnBuySeed(PropertySeed seed)
        {
            _propBuyCtrler.BuyPropSeed(seed);
            
            GAImportProp.PropStore.BuySeed(seed);
        }
        
        private void OnBuyPropSeedSucc(PropertySeed seed, Property prop)
        {
            // User info is refreshed so balances and owned props reflect the purchase.
            _userCtrler.RefreshUserInfo();
            GAImportProp.PropStore.BuySeedSuccess(seed);
        }
        
        private void OnPropOwnUpperLimit(PropertySeed seed)
        {
            ConfirmationBox.ShowMessage("亲，您已经拥有同类道具，快去道具栏找它吧！");
        }

        private void OnGemNotEnough(PropertySeed seed)
        {
            // The guide is asked for the shortfall only: a price of 120 with 50 gems requests 70.
            var guide = _guideCtrler.GuideProp(PropertyRewardType.PROP_STORE_CURRENCY_DIAMOND, seed.seedPrice - _database.Gem);
            ShowGuide(guide);
        }
        
        private void OnNotEnoughMoney(PropertySeed seed)
        {
            var guide = _guideCtrler.GuideProp(PropertyRewardType.PLAYER_CURRENCY_WUXING, seed.seedPrice - _database.Wuxing);
            ShowGuide(guide);
        }

        /// <summary>
        /// Yes or no is recorded for analytics in both branches. When props are suggested,
        /// accepting hands them to GuidePropIds; otherwise accepting reopens this store filtered to
        /// the needed resource, with the suggested seeds highlighted.
        /// </summary>
        private void ShowGuide(GuidePropResult guideProp)
        {
            var message = guideProp.Tips;
            ConfirmationBox.ShowMessage(message, (yes, obj) =>
            {
                if (guideProp.SuggestProps.Any())
                {
                    if (yes)
                    {
                        GuidePropIds?.Invoke(guideProp.SuggestProps);
                    }
                    GAImportProp.PropStore.GuideToPropWhenLack(guideProp.NeedResource, yes);
                }
                else
                {
                    if (yes)
                    {
                        // ForceRun starts the new Show chain here, since nothing else subscribes
                        // to it.
                        Show(guideProp.NeedResource, guideProp.SuggestSeeds.Select(s => s.seedId)).ForceRun();
                    }
                    GAImportProp.PropStore.GuideToStoreWhenLack(guideProp.NeedResource, yes);
                }
            });
        }
        
        /// <summary>
        /// Filter null means all seeds are shown. In GetFrontPage, SelectedSeedId outranks
        /// HighlightTypeName, which outranks HighlightSeedIds.
        /// </summary>
        public class Option
        {
            public string CustomTitle;
            public Func<PropertySeed, bool> Filter;
            public string SelectedSeedId;
            public string HighlightTypeName;
            public IEnumerable<string> HighlightSeedIds;
            public Action OnClose;
            
        }
    }
    
    
    /// <summary>
    /// Comparison for showcase pages and seeds: entries with top-needed types come first, then
    /// seeds are compared by their sorted type lists.
    /// </summary>
    public struct PropTypesSorter
    {
        private readonly Func<PropType, bool> _needTop;

        public PropTypesSorter(Func<PropType, bool> needTop)
        {
            _needTop = needTop;
        }
        
        /// <summary>
        /// A negative result puts x first. Each page needs at least one item, because the first
        /// item represents the page's types.
        /// </summary>
        public int SortPageByTypes(ShowcasePage<PropertySeed> x, ShowcasePage<PropertySeed> y)
        {
            int diffTop = this.Diff(x, y, NeedTop);
            if (diffTop != 0)
            {
                return diffTop;
            }

            return SortSeedByTypes(x.Items[0], y.Items[0]);
        }

        /// <summary>
        /// A page is pinned when any child page is pinned, or when any type of its first item
        /// satisfies the predicate; the check recurses through every level of children.
        /// </summary>
        private bool NeedTop(ShowcasePage<PropertySeed> page)
        {
            foreach (var child in page.Children)
            {
                if (NeedTop(child))
                {
                    return true;
                }
            }

            foreach (var type in page.Items[0].types)
            {
                if (this._needTop.Invoke(type))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares the two sorted type lists position by position, and the first position that
        /// differs decides. Past the end of the shorter list, the value comes from
        /// SafeGetWithDefault. This lets ComparePropType rank a missing type after a present one.
        /// </summary>
        public int SortSeedByTypes(PropertySeed x, PropertySeed y)
        {
            var typesA = x.types.GetSortedTypes();
            var typesB = y.types.GetSortedTypes();
            int max = Mathf.Max(typesA.Length, typesB.Length);
            for (int i = 0; i < max; i++)
            {
                var a = typesA.SafeGetWithDefault(i);
                var b = typesB.SafeGetWithDefault(i);
                var res = ComparePropType(a, b);
            
                if (res != 0)
                {
                    return res;
                }
            }

            return 0;
        }

        /// <summary>
        /// Tie-breakers in order: a non-null type first, then a top-needed type, then a lower
        /// typeLevel, then a higher sortIdx, and finally the ordinal order of typeName.
        /// </summary>
        private int ComparePropType(PropType a, PropType b)
        {
            int diffNotNull = this.Diff(a, b, t => t != null);
            if (diffNotNull == 0)
            {
                diffNotNull = this.Diff(a, b, this._needTop);
            }

            if (diffNotNull == 0)
            {
                diffNotNull = a.typeLevel - b.typeLevel;
            }

            if (diffNotNull == 0)
            {
                diffNotNull = b.sortIdx - a.sortIdx;
            }

            if (diffNotNull == 0)
            {
                diffNotNull = string.CompareOrdinal(a.typeName, b.typeName);
            }

            return diffNotNull;
        }

        /// <summary>
        /// Returns -1 when only a satisfies the predicate, 1 when only b does, and 0 when both or
        /// neither do. Example: a pinned and b not gives -1, so a sorts first.
        /// </summary>
        private int Diff<T>(T a, T b, Func<T, bool> isTopValue)
        {
            if (isTopValue(a))
            {
                return isTopValue(b) ? 0 : -1;
            }
            
            return isTopValue(b) ? 1 : 0;
        }
    }
}
