/*
 * Inspector-driven harness for the showcase view. Ticking a flag makes the next Update call run
 * either the next canned test case or a free-form case sized by a debug panel. Each case builds
 * string-array items such as {"main0","sub1"}, passes them to ShowcasePage.Build with the array
 * itself as the selector, and shows the result with a model whose page switch re-renders with the
 * clicked page selected. Item views get a random price icon type and a cube as their model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Components.UI.Showcase;
using Prop.SeedShowcase;
using UnityEngine;

namespace Components.Prop.View
{
    /// <summary>
    /// 用于快速测试对应ComponentSpot_Fantasy里面的测试界面的测试用例
    /// </summary>
    [Serializable]
    public class ShowcaseViewTest
    {
        [SerializeField] bool runTestCase;
        /// <summary>
        /// Index of the last case run; it is advanced before running, so the first run from the
        /// default 0 executes the second case.
        /// </summary>
        [SerializeField] int currentTestCase = 0;

        [SerializeField] private bool runFreeDebug;
        private ShowcaseView _view;
        
        [Serializable]
        class FreeDebugPanel
        {
            public int mainTabCount = 1;
            public int subTabCount = 1;
            public int itemCount = 1;
        }
        [SerializeField] private FreeDebugPanel _freeDebugPanel;
        
        public void Update(ShowcaseView view)
        {
            if (runTestCase)
            {
                // The flag is cleared first, so each tick of the inspector toggle runs exactly one
                // case.
                runTestCase = false;
                // The view is captured so that the page-switch callback can re-render it later.
                _view = view;
                Action[] cases = {
                    TestShowcaseItems0,
                    TestShowcaseItems4,
                    TestShowcaseItems9,
                    TestShowcaseItems10,
                    TestShowcaseItems15,
                    TestShowcaseItems51,
                    TestShowcaseItemsEmptyType,
                    
                    TestTabs3,
                    TestTabs4,
                    TestTabs5,
                    TestTabsManyTabs
                };
                // 避免时机错误
                // 不在外部Update里面直接调用，而是通过外部改变bool变量，内部Update里面发生
                currentTestCase++;
                // With eleven cases, advancing from 10 gives 11, which wraps back to 0.
                if (currentTestCase >= cases.Length) currentTestCase = 0;
                    
                cases[currentTestCase]();
                // GetMethodInfo yields the delegate's target method, so the log names the case
                // that ran.
                Debug.Log($"Run test case {currentTestCase}: {cases[currentTestCase].GetMethodInfo().Name}");
            }

            if (runFreeDebug)
            {
                runFreeDebug = false;
                _view = view;
                TestFreeDebug();
            }
        }

        /// <summary>
        /// 测试真实展示界面
        /// </summary>
        public void TestShowcaseItems0()
        {
            UpdateView(
                CreatItems(0)
            );
        }
        private void TestShowcaseItems4()
        {
            UpdateView(
                CreatItems(4)
            );
        }
        private void TestShowcaseItems9()
        {
            UpdateView(
                CreatItems(9)
            );
        }
        
        private void TestShowcaseItems10()
        {  
            UpdateView(
                CreatItems(10)
            );
        }

        private void TestShowcaseItems15()
        {
            UpdateView(
                CreatItems(15)
            );
        }

        private void TestShowcaseItems51()
        {
            UpdateView(
                CreatItems(51)
            );
        }

        /// <summary>
        /// 测试类型为空
        /// </summary>
        private void TestShowcaseItemsEmptyType()
        {
            UpdateView(
                CreatItems(51, true)
            );
        }
        
        private IEnumerable<string[]> CreatItems(int count, bool emptyType = false)
        {
            // A count of 0 gives an empty sequence, which exercises an empty showcase.
            var items = new string[count][];
            for (var index = 0; index < items.Length; index++)
            {
                // emptyType produces zero-length arrays, testing items without a type; otherwise
                // every item is {"type"}.
                items[index] = emptyType ? Array.Empty<string>() : new[] {"type"};
            }
            return items;
        }
        
        private void TestTabs3()
        {
            // Three main tabs with 0, 4 and 9 sub tabs; the fourth count, 15, is dropped because
            // mainTabCount stops the loop at three.
            UpdateView(CreatTypeItems(3, new[]
            {
                0, 4, 9, 15
            }));
        }
        private void TestTabs4()
        {
            UpdateView(CreatTypeItems(4, new[]
            {
                0, 4, 9, 15
            }));
        }
        private void TestTabs5()
        {
            // Five main tabs with 0, 4, 9, 15 and 15 sub tabs.
            UpdateView(CreatTypeItems(5, new[]
            {
                0, 4, 9, 15, 15
            }));
        }
        
        private void TestTabsManyTabs()
        {
            // Thirteen main tabs, each with fifteen sub tabs.
            UpdateView(CreatTypeItems(13, Enumerable.Repeat(15, 13)));
        }

        private void TestFreeDebug()
        {
            // The free-form case gives every main tab the same sub tab count and the same item
            // count.
            UpdateView(CreatTypeItems(_freeDebugPanel.mainTabCount, 
                Enumerable.Repeat(_freeDebugPanel.subTabCount, _freeDebugPanel.mainTabCount),
                _freeDebugPanel.itemCount));
        }

        
        /// <summary>
        /// 主页签数量
        /// 每个主页签的子页签数量
        /// 每个子页签的itemCount
        /// </summary>
        /// <param name="mainTabCount"></param>
        /// <param name="subTabCounts"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        private IEnumerable<string[]> CreatTypeItems(int mainTabCount, IEnumerable<int> subTabCounts, int itemCount = 1)
        {
            var items = new List<string[]>();
            var mainIndex = 0;
            foreach(var subTabCount in subTabCounts)
            {
                // mainTabCount caps how many entries of subTabCounts are used, and fewer entries
                // give fewer main tabs.
                if(mainIndex >= mainTabCount) break;
                for (int i = 0; i < subTabCount; i++)
                {
                    // Repeat yields the same array instance itemCount times, so duplicated items
                    // share one array; for example, (2, {0, 2}, 1) gives {"main0"},
                    // {"main1","sub0"} and {"main1","sub1"}.
                    items.AddRange(Enumerable.Repeat(new []
                    {
                        $"main{mainIndex}",
                        $"sub{i}",
                    }, itemCount));
                }

                // A main tab with zero sub tabs still gets items tagged with only its main name.
                if (subTabCount == 0)
                {
                    items.AddRange(Enumerable.Repeat(new[]
                    {
                        $"main{mainIndex}"
                    }, itemCount));
                }
                mainIndex++;
            }
            return items;
        }

        private void UpdateView(IEnumerable<string[]> items)
        {
            var pages = ShowcasePage<string[]>.Build("all", items, i => i);
            // A null selection sends ShowcaseView down its root-selection path.
            _view.UpdateView(TestCreateModel(pages, null), TestUpdateSingleView);
        }
        
        private Task TestUpdateSingleView(ShowcaseSingleView view, string[] item)
        {
            view.UpdateView(string.Join("-", item),
                "price",
                (ShowcaseSingleView.PriceImageType)(
                    UnityEngine.Random.Range(-1, 3)),
                () =>
                {
                    Debug.Log($"click {string.Join("-", item)}");
                },
                tf =>
                {
                    // A cube is parented to the supplied transform at its local origin to stand in
                    // for the item model.
                    var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    go.transform.parent = tf;
                    go.transform.localPosition = Vector3.zero;
                    return go.transform;
                },
                null);
            return Task.CompletedTask;
        }
        
        private ShowcaseModel<string[]> TestCreateModel(ShowcasePage<string[]> root, ShowcasePage<string[]> selected)
        {
            return new ShowcaseModel<string[]>()
            {
                Show = true,
                RootItemPage = root,
                SelectedPage = selected,
                OnClickItem = item =>
                {
                    Debug.Log($"click {string.Join("-", item)}");
                },
                OnSwitchPage = page =>
                {
                    // Re-renders with the clicked page selected, which drives ShowcaseView's
                    // page-selection logic.
                    _view.UpdateView(TestCreateModel(root, page), TestUpdateSingleView);
                },
                OnClickRestorePurchase = () =>
                {
                    Debug.Log("点击了恢复购买按钮");
                }
            };
        }
    }
}
