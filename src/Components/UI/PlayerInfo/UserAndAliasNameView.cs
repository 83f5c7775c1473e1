/*
 * Shows a player's username and alias in one Text and turns goAliasEffect on when the shown text
 * counts as the alias. The public Show stores the names and resolves the mode. The private
 * parameterless Show applies the result of the static Show to the UI. In SwitchAliasFirst mode,
 * the listener that Awake registers on vSwitchName flips between alias and username and redraws.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.UI.PlayerInfo
{
    /// <summary>
    /// 显示玩家的内部名称和别名。根据设置的模式，可进行不同名称的显示。
    /// </summary>
    public class UserAndAliasNameView : MonoBehaviour
    {
        [SerializeField] Text txt;
        [SerializeField] GameObject goAliasEffect;
        [Components.Attributes.AllowNone][SerializeField] FlagView vSwitchName;


        string _username;
        string _alias;

        // 下面两个变量控制该对象在不同模式下的显示方式
        private bool _isAliasInSwitchMode = true;
        /// <summary>
        /// Mode used by the most recent Show call; the switch listener acts only when it is
        /// SwitchAliasFirst.
        /// </summary>
        private Mode _currentViewMode;

        /// <summary>
        /// 对象自身配置的显示模式
        /// </summary>
        [SerializeField] private Mode mode = Mode.All;
        /// <summary>
        /// Default is resolved to All, so the resolved mode is never Default.
        /// </summary>
        private Mode DefaultViewMode => (mode == Mode.Default) ? Mode.All : mode;

        public enum Mode
        {
            /// <summary>
            /// 按照对象自身配置的Mode，覆盖Show调用时的参数
            /// </summary>
            Default,
            /// <summary>
            /// 同时显示别名和用户名
            /// </summary>
            All,
            /// <summary>
            /// 优先级别名 -> 用户名
            /// </summary>
            AliasFirst,
            /// <summary>
            /// 切换"优先级别名 -> 用户名 -> 优先级别名..."，使用时必须配置vSwitchName。点击verticalSwitch时更新名字
            /// </summary>
            SwitchAliasFirst
        }


        public void Show(string username, string aliasName, Mode viewMode = Mode.Default)
        {
            _username = username;
            _alias = aliasName;
            _currentViewMode = (viewMode == Mode.Default) ? DefaultViewMode : viewMode;
            // The resolved mode is written back into mode, so a later call with Mode.Default
            // reuses the previous call's mode rather than the Inspector value.
            mode = _currentViewMode;

            Show();
        }

        public string GetUserName()
        {
            return _username;
        }

        private void Awake()
        {
            if (vSwitchName != null)
            {
                vSwitchName.SetSingleListener(() =>
                {
                    if (_currentViewMode == Mode.SwitchAliasFirst)
                    {
                        // The flag is not reset by Show(username, aliasName), so a new name pair
                        // starts on whichever side was last shown.
                        _isAliasInSwitchMode = !_isAliasInSwitchMode;
                        Show();
                    }
                });
            }
        }

        private void Show()
        {
            (string str, bool isAlias) = Show(_username, _alias, _currentViewMode, _isAliasInSwitchMode);
            // Both txt and goAliasEffect must be assigned; this runs on every Show and every
            // switch click.
            txt.text = str;
            goAliasEffect.SetActive(isAlias);
        }

        /// <summary>
        /// 显示的核心方法
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="aliasName">别名</param>
        /// <param name="viewMode">显示的模式</param>
        /// <param name="isAliasInSwitchMode">当前显示需要用到的标志位，与viewMode == Mode.SwitchAliasFirst配合使用</param>
        /// <returns>第一项为用于显示的字符串，第二项表示当前字符串是否表示别名</returns>
        private static (string, bool) Show(string username, string aliasName, Mode viewMode, bool isAliasInSwitchMode)
        {
            // With both names present, All gives "alias-username" (for example "Ace-p1"),
            // SwitchAliasFirst picks one by the flag, and AliasFirst falls to the default case and
            // gives the alias. With only one name present, that name is used whatever the mode.
            bool isAliasExisting = !string.IsNullOrEmpty(aliasName);
            bool isUsernameExisting = !string.IsNullOrEmpty(username);

            string result = string.Empty;
            // isAlias is cleared only when the username is the result, so an empty result with
            // neither name present still reports true.
            bool isAlias = true;
            if (isAliasExisting && isUsernameExisting)
            {
                switch (viewMode)
                {
                    case Mode.All:
                        result = aliasName + "-" + username;
                        break;
                    case Mode.SwitchAliasFirst:
                        result = (isAliasInSwitchMode) ? aliasName : username;
                        isAlias = isAliasInSwitchMode;
                        break;
                    default:
                        result = aliasName;
                        break;
                }
            }
            else if (isAliasExisting)
            {
                result = aliasName;
            }
            else if (isUsernameExisting)
            {
                result = username;
                isAlias = false;
            }

            return (result, isAlias);
        }
    }
}
