using Common;
using GameBase;
using UnityEngine;

/// <summary>
/// The app's global settings and the per-game settings read from GameConfig. The g_Is* switches
/// default off; readCustomOnlineConfigs turns them on from the player's own settings file, an ini
/// file (section "Configs") under Application.persistentDataPath.
/// </summary>
public static class Configs
{
    public const string CustomConfigsFileName = "CustomOnlineConfigs.ini";
    private const string CustomConfigsSection = "Configs";

    /// <summary>
    /// The key of the player's own archive files (GameArchive, PlayerArchiveMgr).
    /// </summary>
    public static string gameKey = "local-archive";

    /// <summary>
    /// The big-win threshold of a game without its own "BigWinThreshold" private config.
    /// </summary>
    public static int DefaultBigWinThreshold = 10;

    public static bool g_IsLogMessage = false;
    public static bool g_IsLoadTestScene = false;
    public static bool g_IsOpenRepl = false;

    public static string AppVersion
    {
        get { return Application.version; }
    }

    /// <summary>
    /// Reads the switches from the custom settings file ("1"/"true" turn one on); a missing file
    /// or key leaves the switch as it is.
    /// </summary>
    public static void readCustomOnlineConfigs()
    {
        var ini = new IniFile(System.IO.Path.Combine(Application.persistentDataPath, CustomConfigsFileName), gameKey, false);
        if (!ini.readFile())
        {
            return;
        }
        g_IsLogMessage = SysImport.strToBool(ini.readValue(CustomConfigsSection, "IsLogMessage", SysImport.boolToStr(g_IsLogMessage)));
        g_IsLoadTestScene = SysImport.strToBool(ini.readValue(CustomConfigsSection, "IsLoadTestScene", SysImport.boolToStr(g_IsLoadTestScene)));
        g_IsOpenRepl = SysImport.strToBool(ini.readValue(CustomConfigsSection, "IsOpenRepl", SysImport.boolToStr(g_IsOpenRepl)));
    }

    /// <summary>
    /// The online game infos start empty: no game is chosen yet.
    /// </summary>
    public static void initOnlineGameInfos()
    {
        syncOnlineGameInfos("");
    }

    /// <summary>
    /// Points the online game infos at the game: its sign and its room's player count.
    /// </summary>
    public static void syncOnlineGameInfos(string gameSign)
    {
        var infos = TOnlineGameInfos.instance();
        infos.gameSign = gameSign;
        GameConfig.ConfigItem item;
        var config = GameConfig.Instance();
        infos.minPlayerCount = config != null && config.TryGetConfig(gameSign, out item) ? item.RoomPlayerCount : 0;
    }

    public static GameConfig.ConfigBase GetGameConfig(string gameSign)
    {
        return GameConfig.Instance().GetConfig(gameSign);
    }

    /// <summary>
    /// The private config value of the game the online infos point at (the current game), or
    /// null when it has none.
    /// </summary>
    public static string getPrivateConfig(string name)
    {
        var item = GameConfig.Instance().GetGameConfig(TOnlineGameInfos.instance().gameSign);
        return item == null ? null : item.getPrivateConfigValue(name);
    }

    public static bool getPrivateConfigBool(string name)
    {
        return getPrivateConfig(name) == "true";
    }

    public static int GetBigWinThreshold(string gameSign)
    {
        int threshold;
        var item = GameConfig.Instance().GetGameConfig(gameSign);
        var value = item == null ? null : item.getPrivateConfigValue("BigWinThreshold");
        return int.TryParse(value, out threshold) ? threshold : DefaultBigWinThreshold;
    }
}
