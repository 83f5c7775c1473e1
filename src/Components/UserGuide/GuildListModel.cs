/*
 * Plain data for a paged list: visibility, current page, and next and close callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using LitJson;

namespace Components.UserGuide
{
    public struct GuildListModel
    {
        public bool show;
        public int page;
        public Action onNext;
        public Action onClose;
    }
}
