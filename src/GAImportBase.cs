using System.Diagnostics;
using System.Linq;
using GameAnalyticsSDK;
using Generic.Store;
using UnityEngine;

/// <summary>
/// The base of the GAImport* analytics facades: design events are built from category parts
/// joined with ':' and handed to GameAnalytics.
/// </summary>
public partial class GAImportBase
{
    /// <summary>
    /// The currencies of resource events.
    /// </summary>
    public enum ResourceCurrency
    {
        wx,
        gem,
        gold,
    }

    /// <summary>
    /// The name of an API call and the watch started when it was sent.
    /// </summary>
    public class ApiConsumeTimeRecord
    {
        public readonly string apiName;
        public readonly Stopwatch stopWatch;

        public ApiConsumeTimeRecord(string apiName, Stopwatch stopWatch)
        {
            this.apiName = apiName;
            this.stopWatch = stopWatch;
        }
    }

    private static float _gameSignSince;

    public static void Initialize()
    {
        // The SDK itself is set up by its GameAnalytics object in the first scene.
        _gameSignSince = Time.realtimeSinceStartup;
    }

    public static void GADesignEvent(string eventName, float eventValue)
    {
        GameAnalytics.NewDesignEvent(eventName, eventValue);
    }

    protected static void NewDesignEvent(string eventName, float eventValue = 0)
    {
        GADesignEvent(eventName, eventValue);
    }

    /// <summary>
    /// Puts the game sign in front of the event, so one event is counted per game.
    /// </summary>
    public static void NewDesignEvent(string gameSign, string eventName, float eventValue = 0)
    {
        GADesignEvent(gameSign + ":" + eventName, eventValue);
    }

    /// <summary>
    /// Joins the parts with ':'; null or empty parts (an outcome not given) are skipped.
    /// </summary>
    protected static void RecordDesignEvent(params string[] parts)
    {
        RecordDesignEvent(0f, parts);
    }

    protected static void RecordDesignEvent(float value, params string[] parts)
    {
        GADesignEvent(string.Join(":", parts.Where(p => !string.IsNullOrEmpty(p))), value);
    }

    protected static void RecordDesignEventByCategory(string category, params string[] fields)
    {
        RecordDesignEvent(new[] {category}.Concat(fields).ToArray());
    }

    protected static void RecordDesignEventByCategory(float value, string category, params string[] fields)
    {
        RecordDesignEvent(value, new[] {category}.Concat(fields).ToArray());
    }

    public static void AccessPage(string page)
    {
        RecordDesignEvent("access", page);
    }

    public static void FirstLoginEntrance()
    {
        RecordDesignEvent("login", "firstEntrance");
    }

    public static void RegisterSucc()
    {
        RecordDesignEvent("registration", "succ");
    }

    public static void SignIn(string safeId)
    {
        RecordDesignEvent("server", "signIn", safeId);
    }

    public static void SignOut(string safeId)
    {
        RecordDesignEvent("server", "signOut", safeId);
    }

    public static void GameTax(string safeId, long tax, bool isCardTax = false)
    {
        RecordDesignEvent(tax, "tax", isCardTax ? "card" : "game", safeId);
    }

    public static void CardTax(long tax, string safeId, bool isCardTax)
    {
        GameTax(safeId, tax, isCardTax);
    }

    public static void ChangeTheme(string key, int colorIndex)
    {
        RecordDesignEvent("theme", "change", key, colorIndex.ToString());
    }

    public static void UserChangeTheme(string key, int colorIndex)
    {
        RecordDesignEvent("theme", "userChange", key, colorIndex.ToString());
    }

    /// <summary>
    /// A resource event: what flowed in (Source) or out (Sink), in which currency, for what kind of
    /// item and which item. The currency is sent as its enum name.
    /// </summary>
    protected static void GAResourceEvent(GAResourceFlowType flowType, string itemType, string itemId, long amount, ResourceCurrency currency)
    {
        GameAnalytics.NewResourceEvent(flowType, currency.ToString(), amount, itemType, itemId);
    }

    /// <summary>
    /// The pay type as its enum name ("weixin_app", "ali_app"), one field of a recharge event.
    /// </summary>
    protected static string PayTypeToString(PayType payType)
    {
        return payType.ToString();
    }

    public static void SetGameChannelDimension(string channel)
    {
        GameAnalytics.SetCustomDimension03(channel);
    }

    /// <summary>
    /// Starts the clock of the game now entered.
    /// </summary>
    public static void OnGameSignChanged()
    {
        _gameSignSince = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Sends the seconds spent in the game being left.
    /// </summary>
    public static void TimeElapsedInGame(string gameSign)
    {
        RecordDesignEvent(Time.realtimeSinceStartup - _gameSignSince, "time", "game", gameSign);
    }

    public static void RecordAllGameTimeInApp()
    {
        RecordDesignEvent(Time.realtimeSinceStartup, "time", "app");
    }
}
