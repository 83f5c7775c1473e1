using System;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;

/// <summary>
/// Analytics events from inside a game room (buttons of the table, the balance, the recharge guide,
/// request delays); every design event goes under the "room" category.
/// </summary>
public class GAImportRoom : GAImportBase
{
    const string ROOM_CATEGORY = "room";

    static void RecordRoomDesignEvent(params string[] fields)
    {
        RecordDesignEventByCategory(ROOM_CATEGORY, fields);
    }

    static void RecordRoomDesignEvent(float value, params string[] fields)
    {
        RecordDesignEventByCategory(value, ROOM_CATEGORY, fields);
    }

    static string OnOff(bool isOn)
    {
        return isOn ? "on" : "off";
    }

    #region game
    /// <summary>
    /// isInGameHistory is true when the player comes back into a game already going on.
    /// </summary>
    public static void StartGame(string safeId, bool isInGameHistory)
    {
        RecordRoomDesignEvent("startGame", safeId, isInGameHistory.ToString());
    }

    /// <summary>
    /// The seconds one game lasted are the event value.
    /// </summary>
    public static void TimeOfOneGame(float seconds, bool isInGameHistory)
    {
        RecordRoomDesignEvent(seconds, "timeOfOneGame", isInGameHistory.ToString());
    }

    public static void StartButton()
    {
        RecordRoomDesignEvent("start");
    }

    public static void PiaoButton()
    {
        RecordRoomDesignEvent("piao");
    }

    public static void CancelQueueing()
    {
        RecordRoomDesignEvent("cancelQueueing");
    }

    public static void ExitRoom()
    {
        RecordRoomDesignEvent("exit");
    }

    public static void DelegatePlaying(bool isInDelegate)
    {
        RecordRoomDesignEvent("delegate", OnOff(isInDelegate));
    }

    public static void TingPai(bool isListening)
    {
        RecordRoomDesignEvent("tingPai", OnOff(isListening));
    }

    public static void IsCanTingPai(bool isReadyToWin)
    {
        RecordRoomDesignEvent("canTingPai", isReadyToWin.ToString());
    }

    /// <summary>
    /// isPrev tells a step back to the round before from a step on to the round after.
    /// </summary>
    public static void CheckOutCardHistory(bool isPrev)
    {
        RecordRoomDesignEvent("cardHistory", isPrev ? "prev" : "next");
    }

    public static void TrashTalk(string trashTalkId)
    {
        RecordRoomDesignEvent("trashTalk", trashTalkId);
    }

    /// <summary>
    /// couldUrge: the player may be urged at all; isSent: the urge went out (not blocked by the
    /// interval between two urges).
    /// </summary>
    public static void CheckUrgePlayerTranshTalk(bool couldUrge, bool isSent)
    {
        RecordRoomDesignEvent("urgePlayer", couldUrge.ToString(), isSent.ToString());
    }
    #endregion

    #region balance
    public static void ShowBalanceFirst()
    {
        RecordRoomDesignEvent("balance", "showFirst");
    }

    public static void ExitFromBalance()
    {
        RecordRoomDesignEvent("balance", "exit");
    }

    static void RecordNextGame(string from)
    {
        RecordRoomDesignEvent("nextGame", from);
    }

    public static void NextGameInBalance()
    {
        RecordNextGame("balance");
    }

    public static void NextGameByClickBG()
    {
        RecordNextGame("clickBG");
    }

    public static void NextGameInGameResult()
    {
        RecordNextGame("gameResult");
    }
    #endregion

    #region toolbar
    /// <summary>
    /// isFolding is the state before the click: a folded bar is unfolded by it.
    /// </summary>
    public static void SettingButton(bool isFolding)
    {
        RecordRoomDesignEvent("setting", isFolding ? "unfold" : "fold");
    }

    public static void SfxButton(bool isOn)
    {
        RecordRoomDesignEvent("sfx", OnOff(isOn));
    }

    public static void MusicButton(bool isOn)
    {
        RecordRoomDesignEvent("music", OnOff(isOn));
    }

    public static void Gyroscope(bool isEnabled)
    {
        RecordRoomDesignEvent("gyroscope", OnOff(isEnabled));
    }

    public static void ChangeRoomTheme(int colorIndex)
    {
        RecordRoomDesignEvent("theme", "table", colorIndex.ToString());
    }

    public static void ChangeCardTheme(int colorIndex)
    {
        RecordRoomDesignEvent("theme", "card", colorIndex.ToString());
    }

    public static void GoToDressStore()
    {
        RecordRoomDesignEvent("dressStore");
    }
    #endregion

    #region higher room
    public static void HigherRoomShow()
    {
        RecordRoomDesignEvent("higherRoom", "show");
    }

    public static void HigherRoomResult(bool isConfirm)
    {
        RecordRoomDesignEvent("higherRoom", isConfirm ? "confirm" : "cancel");
    }
    #endregion

    #region recharge guide
    public static void RechargeGuideOpenStore()
    {
        RecordRoomDesignEvent("rechargeGuide", "openStore");
    }

    /// <summary>
    /// from names where the guide ended ("confirm_box", "prop_store").
    /// </summary>
    public static void RechargeGuideFinish(string from)
    {
        RecordRoomDesignEvent("rechargeGuide", "finish", from);
    }

    public static void RechargeGuideRejoinGame()
    {
        RecordRoomDesignEvent("rechargeGuide", "rejoinGame");
    }
    #endregion

    #region request delay
    /// <summary>
    /// The request head comes as "&lt;cg_...&gt;"; the brackets are dropped, since an event field
    /// may not hold them. The delay in milliseconds is the event value.
    /// </summary>
    static void RecordRequest(string outcome, string safeId, string reqHead, long delayMs)
    {
        RecordRoomDesignEvent(delayMs, "request", outcome, safeId, reqHead == null ? null : reqHead.Trim('<', '>'));
    }

    public static void RequestTimeout(string safeId, string reqHead, long delayMs)
    {
        RecordRequest("timeout", safeId, reqHead, delayMs);
    }

    public static void RequestDelay(string safeId, string reqHead, long delayMs)
    {
        RecordRequest("delay", safeId, reqHead, delayMs);
    }

    /// <summary>
    /// A failure of the delay counting itself goes out as an error event, not a design event.
    /// </summary>
    public static void DelayCounterError(Exception e)
    {
        GA_Error.NewEvent(GAErrorSeverity.Error, "RequestDelayCounter: " + e);
    }
    #endregion
}
