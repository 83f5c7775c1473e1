/*
 * Prop types: an event contract with type, title, offset-based content and target ids, and enums
 * for effect modes, event kinds, pre-check failures and drag states.
 */
using System;
using System.Collections.Generic;

namespace Components.Prop
{
    public interface IPropEvent
    {
        PropEventType EventType { get; }
        string GetEventTitle();
        string GetEventContent(long offset);
        long LastTimeMs { get; }
        IEnumerable<string> GetTargetIds();
    }

    /// <summary>
    /// Tip, not Hide, is 0, so default(PropEffectMode) is Tip.
    /// </summary>
    public enum PropEffectMode
    {
        Hide = 1,
        Tip = 0,
        Window = 2,
        Package = 3,
        Store = 4,
        TaskInfo = 5,
        WinWinGuide = 6,
        // The reward preview hides the panel it opens over with these (the package's with
        // PackagePropCtrlerIgnore); only a panel set to the same mode takes them.
        PanelIgnore = 7,
        PackagePropCtrlerIgnore = 8,
    }

    public enum PropEventType
    {
        available = 0,
        willOutdate = 1,
    }

    /// <summary>
    /// noPhone is 0, so an unset result reads as noPhone; there is no success member.
    /// </summary>
    public enum PropPreProcessErrorResult
    {
        noPhone = 0,
        noNickName = 1,
        noAddr = 2,
        statusNotOk = 3,
        propNoExist = 4,
        NicknameContainSensitiveWords = 5,
    }

    public enum UIItemType
    {
        None = 0,
        PropStore = 1,
    }
}

namespace Components.Prop.View
{
    /// <summary>
    /// Idle is 0, and the others follow in value order as Press, Drag, Drop.
    /// </summary>
    public enum DragPropStatus
    {
        Idle = 0,
        Press = 1,
        Drag = 2,
        Drop = 3,
    }

    public interface IDragHoveredEvent
    {
        void OnHovered();
    }

    /// <summary>
    /// Internal, so only code in this assembly can see it.
    /// </summary>
    internal interface IDropPropZone
    {
        string GetUserName();
    }

    [Serializable]
    public enum PropertyPackageBtnStatus
    {
        None = 0,
        EmptyPackage = 1,
        HasAvailableProp = 2,
        PropWillBeExpiredQuickly = 3,
        NewPropEnter = 4,
    }
}
