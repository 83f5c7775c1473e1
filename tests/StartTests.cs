using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The start (issue 3): the player builds MainScene and runs frames; the start-up path runs through App.Init to the
// load of the server scene. The game switches Unity's log off on the way (AppController.Awake), so the player's own
// record is read: the scenes it loaded and what its loading screen showed.
public class StartTests
{
    [Fact]
    public void TheStartRunsAppInitAndAsksForTheServerScene()
    {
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

        Assert.Equal(new[] { "MainScene", "ApplicationEntryScenes" }, Player.Scenes.Built.Take(2));
        Assert.Contains("Home", Player.Scenes.Built);
        // Every loading step, in order, from the first to the server scene's.
        var steps = Player.Scenes.Printed.Where(l => l.StartsWith("[Player] loading: ")).Select(l => l.Substring(18)).ToList();
        Assert.Equal(new[] { "加载全局控制器", "加载场景控制器", "初始化子模块", "加载公共存档", "加载玩家存档1", "加载玩家存档2",
            "加载游戏配置", "预加载全局资源", "初始化游戏" }, steps.Take(9));
        Assert.Equal("加载场景资源", steps.Last());
        Assert.Contains("[Player] progress: 85%", Player.Scenes.Printed);
        // App.Init registered its openers: the url opener is there to remove.
        Assert.True(Components.App.openerHub.UnregisterOpener(new Components.HyperlinkOpeners.UrlLinkOpener()));
    }
}
