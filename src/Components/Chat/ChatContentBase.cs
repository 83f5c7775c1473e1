/*
 * Base component for one displayed chat entry. Set stores the formatted text and a property
 * dictionary, then calls the virtual Refresh, which subclasses override to redraw themselves.
 * Subclasses report clicks through onClickCallback, which raises onClick with this entry.
 */
using Cheers;
using Components.UI.PlayerInfo;
using Components.UI.PlayerInfo.Common;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Chat
{
    /// <summary>
    /// 聊天内容显示的基类
    /// </summary>
    public class ChatContentBase : MonoBehaviour
    {
        [SerializeField]
        private ChatContentType typeId = default;

        public ChatContentType Type => typeId;

        protected string formatedText;

        protected Dictionary<string, string> properties;

        public Action<ChatContentBase> onClick;

        /// <summary>
        /// Returns an empty string only when no dictionary has been set; for a missing key
        /// TryGetValue writes null into val, so the result is then null.
        /// </summary>
        public string GetProp(string propKey)
        {
            if (properties == null)
				return string.Empty;
            string val = string.Empty;
            properties.TryGetValue(propKey, out val);
            return val;
        }

        public void Set(string formatedText, Dictionary<string, string> properties)
        {
            this.formatedText = formatedText;
            // The dictionary is kept by reference, so later changes made by the caller are seen by
            // GetProp.
            this.properties = properties;
            Refresh();
        }

        protected virtual void Refresh()
        {
        }

        protected void onClickCallback()
        {
            onClick?.Invoke(this);
        }
    }


}
