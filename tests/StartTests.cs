using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start (issue 3): the player builds MainScene and runs frames; the start-up path runs through App.Init to the
// load of the server scene.
public class StartTests
{
    [Fact]
    public void TheStartRunsAppInitAndLoadsTheServerScene()
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        try
        {
            Player.Scenes.Install();
            Player.Scenes.Start();
            EngineLoop.RunFrames(600);
        }
        finally
        {
            Debug.unityLogger.logEnabled = true; // AppController.Awake turns the console log off
        }

        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        // App.Init registered its openers: the url opener is there to remove.
        Assert.True(Components.App.openerHub.UnregisterOpener(new Components.HyperlinkOpeners.UrlLinkOpener()));
    }
}
