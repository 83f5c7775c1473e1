/*
 * The consortia screen's sections: main page, apply review, log, member list and notice editing.
 */
using static DebugWrapper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GameBase;
using GameData;
using LitJson;
using JetBrains.Annotations;

namespace Consortia.View
{
    public enum Module
    {
        Main,
        ReviewApply,
        Log,
        Members,
        ModifyNotice
    }
}
