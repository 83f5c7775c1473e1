/*
 * A list cell that resolves its inspector-assigned Objects into renderer interfaces (portrait,
 * name, decoration and selection) and forwards user data, selection state and teardown to them.
 * Lookups go through ParseComponent, which caches results by interface type, so each renderer is
 * resolved once per cell. UpdateView stores the adapter that SetIsSelected later passes to the
 * selection renderer. Destroy tears down each renderer and then the cell's GameObject.
 */
using System;
using System.Collections.Generic;
using Components.User;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ViewComponents.Runtime.Script.Ext;
using Object = UnityEngine.Object;

namespace Components.UI.PlayerList
{
    public class PlayerListItemView : MonoBehaviour
    {
        [SerializeField]
        [Header("渲染玩家头像的组件")]
        private Object portraitRendererObj;

        [SerializeField]
        [Header("渲染玩家名称的组件")]
        private Object nameRendererObj;

        [SerializeField]
        [Header("渲染玩家装饰的组件")]
        private Object decorationRendererObj;

        [Header("渲染选中效果的组件")]
        [SerializeField]
        private Object onSelectEffectsObj;

        [SerializeField]
        private Button buttonOnClick;

        private IUserInfoAdapter _userInfoAdapter;

        // 将Object类型的转换为接口类型，回打到sample中它实际的类型上，检查这个GameObject上有没有挂载对应的组件
        private readonly Dictionary<Type, object> cachedComponents = new Dictionary<Type, object>();

        private T ParseComponent<T>(Object obj) where T : class
        {
            // The cache key is only the requested type. This works because each interface type is
            // always parsed from the same field. If parsing returns null, that null is cached too,
            // so a missing renderer is not looked up again.
            if (cachedComponents.TryGetValue(typeof(T), out var cacheObj))
            {
                return cacheObj as T;
            }

            cacheObj = obj.ParseComponent<T>();
            cachedComponents.Add(typeof(T), cacheObj);
            return cacheObj as T;
        }

        public void UpdateView(IUserInfoAdapter userInfoAdapter)
        {
            _userInfoAdapter = userInfoAdapter;

            var userPropInfo = userInfoAdapter.PropInfo;

            // 依次渲染`PlayerData`中所包含的除装饰物之外的玩家数据
            var portraitRenderer = ParseComponent<IPortraitRenderer>(portraitRendererObj);
            // Portrait and name receive only PropInfo, while decoration receives the whole
            // adapter. The null-conditional calls skip any renderer that could not be resolved.
            portraitRenderer?.Show(userPropInfo);

            var nameRenderer = ParseComponent<INameRenderer>(nameRendererObj);
            nameRenderer?.Show(userPropInfo);

            var decorationRenderer = ParseComponent<IDecorationRenderer>(decorationRendererObj);
            decorationRenderer?.Show(userInfoAdapter);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Destroy()
        {
            var portraitRenderer = ParseComponent<IPortraitRenderer>(portraitRendererObj);
            portraitRenderer?.Destroy();

            var nameRenderer = ParseComponent<INameRenderer>(nameRendererObj);
            nameRenderer?.Destroy();

            var decorationRenderer = ParseComponent<IDecorationRenderer>(decorationRendererObj);
            decorationRenderer?.Destroy();

            var selectionStatusRenderer = ParseComponent<ISelectionStatusRenderer>(onSelectEffectsObj);
            selectionStatusRenderer?.Destroy();
            // Renderers are torn down before the GameObject's destruction is queued.
            Destroy(gameObject);
        }

        // 切换是否为选中状态
        public void SetIsSelected(bool isSelected)
        {
            var selectionStatusRenderer = ParseComponent<ISelectionStatusRenderer>(onSelectEffectsObj);
            // Passes the adapter from the last UpdateView, which is null if UpdateView has not run
            // yet.
            selectionStatusRenderer?.Show(_userInfoAdapter, isSelected);
        }

        // 为玩家单元格设置单击响应函数
        public void SetOnClickListener(UnityAction listener)
        {
            buttonOnClick.onClick.SetListener(listener);
        }
    }
}
