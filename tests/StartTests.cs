using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The start (issue 3): the player builds MainScene and runs frames; the start-up path runs through App.Init to the
// load of the server scene. The game switches Unity's log off on the way (AppController.Awake), so the player's own
// record is read: the scenes it loaded and what its loading screen showed.
public class StartTests
{
    static List<string> s_Built, s_Printed;

    /// <summary>Runs the start once in the test run (the app's statics keep it: a second start stops early); tests
    /// that need App's parts call it too, and this test reads the player's record of that one run.</summary>
    internal static void RunTheStartOnce()
    {
        if (s_Built != null) return;
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        bool logWasOn = Debug.unityLogger.logEnabled;
        try
        {
            Player.Scenes.Install();
            Player.Scenes.Start();
            EngineLoop.RunFrames(900);
        }
        finally
        {
            // The start opened the script REPL on its loopback port (a debug build does): closed again for the other tests.
            Components.Clojure.ClojureHelper.StopREPL();
            Debug.unityLogger.logEnabled = logWasOn;
            Debug.WriteToConsole = true;
        }
        s_Built = Player.Scenes.Built.ToList();
        s_Printed = Player.Scenes.Printed.ToList();
    }

    [Fact]
    public void TheStartRunsAppInitAndAsksForTheServerScene()
    {
        RunTheStartOnce();

        Assert.Equal(new[] { "MainScene", "ApplicationEntryScenes" }, s_Built.Take(2));
        Assert.Contains("Home", s_Built);
        // Every loading step, in order, from the first to the server scene's.
        var steps = s_Printed.Where(l => l.StartsWith("[Player] loading: ")).Select(l => l.Substring(18)).ToList();
        Assert.Equal(new[] { "加载全局控制器", "加载场景控制器", "初始化子模块", "加载公共存档", "加载玩家存档1", "加载玩家存档2",
            "加载游戏配置", "预加载全局资源", "初始化游戏" }, steps.Take(9));
        Assert.Equal("加载场景资源", steps.Last());
        Assert.Contains("[Player] progress: 85%", s_Printed);
        // App.Init registered its openers: the url opener is there to remove.
        Assert.True(Components.App.openerHub.UnregisterOpener(new Components.HyperlinkOpeners.UrlLinkOpener()));
    }
}
