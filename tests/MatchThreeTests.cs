// Tests for the match-three view layer (src/Components/Game/MatchThree/View) over its model, and the match-three scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Components.EventHubSystem;
using Components.Game.MatchThree.LevelData;
using Components.Game.MatchThree.View;
using Components.Game.MatchThree.View.Config;
using Components.Game.MatchThree.View.UserInput;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchThreeTests
{
    // Sets a view's serialized field, as the scene would.
    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .SetValue(target, value);
    }

    // A scene hub that keeps the handlers the views register and the events they publish.
    class SceneHub : IEventHubForScene
    {
        public readonly Dictionary<Type, Func<object, Task>> Handlers = new Dictionary<Type, Func<object, Task>>();
        public readonly List<object> Published = new List<object>();

        public void Register<T>(Func<T, Task> topicHandler)
        {
            Handlers[typeof(T)] = e => topicHandler((T)e);
        }

        public Task Publish(object viewEvent)
        {
            Published.Add(viewEvent);
            return Task.CompletedTask;
        }
    }

    static Block BlockAt(int x, int y) => new Block { Coordinate = new Vector2Int(x, y) };

    [Fact]
    public void LevelMapViewBuildsAViewForEveryFloorCellAndBlockCentredOnTheMap()
    {
        var go = new GameObject("map");
        var view = go.AddComponent<LevelMapView>();
        var blockPrefab = new GameObject("block").AddComponent<BlockView>();
        var floorPrefab = new GameObject("floor").AddComponent<FloorView>();
        var blockRoot = new GameObject("blocks").transform;
        var floorRoot = new GameObject("floors").transform;
        SetField(view, "LevelMapViewConfig", ScriptableObject.CreateInstance<LevelMapViewConfig>());
        SetField(view, "BlockViewPrefab", blockPrefab);
        SetField(view, "FloorViewPrefab", floorPrefab);
        SetField(view, "BlockRoot", blockRoot);
        SetField(view, "FloorRoot", floorRoot);

        var floors = new Floor[2][];
        for (int y = 0; y < 2; y++)
        {
            floors[y] = new Floor[3];
            for (int x = 0; x < 3; x++) floors[y][x] = new Floor { Coordinate = new Vector2Int(x, y) };
        }
        var map = new LevelMap
        {
            Floors = floors,
            Blocks = new[] { new[] { BlockAt(0, 0), null, BlockAt(2, 0) }, new Block[] { null, BlockAt(1, 1), null } },
        };

        view.UpdateData(map);

        Assert.Equal(6, floorRoot.childCount);
        Assert.Equal(3, blockRoot.childCount);      // empty cells get no block view
        // A 3x2 map is shifted by (-1.5, -1) so that it sits around the origin; rows go along z.
        var middle = blockRoot.GetChild(2).GetComponent<BlockView>();
        Assert.Equal(new Vector2Int(1, 1), middle.Block.Coordinate);
        Assert.Equal(new Vector3(-0.5f, 0, 0), middle.transform.localPosition);
        Assert.Equal(new Vector3(-1.5f, 0, -1), floorRoot.GetChild(0).localPosition);
    }

    [Fact]
    public void RestartButtonFollowsTheDragStateAndPublishesItsClick()
    {
        var go = new GameObject("restart");
        go.SetActive(false);
        var button = go.AddComponent<Button>();
        var view = go.AddComponent<RestartView>();
        SetField(view, "ButtonRestart", button);
        go.SetActive(true);
        var hub = new SceneHub();
        view.RegisterEventHub(hub);

        hub.Handlers[typeof(BlockDragEventConfig)](new BlockDragEventConfig { CanDrag = false });
        Assert.False(button.interactable);
        hub.Handlers[typeof(BlockDragEventConfig)](new BlockDragEventConfig { CanDrag = true });
        Assert.True(button.interactable);

        button.onClick.Invoke();
        Assert.IsType<ClickRestartEvent>(Assert.Single(hub.Published));
    }

    [Fact]
    public void TheMatchThreeSceneStartsTheFirstLevelAndStartsItAgainOnARestart()
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        StartTests.RunTheStartOnce();
        try
        {
            Player.Scenes.Install();
            _ = Common.AppController.Instance;   // it tells the scene loader when a scene is loaded
            // As the lobby opens it: the cut scene fades in, then the scene loads.
            Components.App.GameLoader.EnterLocalGame(SceneType.XiaoXiaoLe);
            for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "XiaoXiaoLe"; i++) EngineLoop.RunFrames(1);
            EngineLoop.RunFrames(3);
            Assert.Equal("XiaoXiaoLe", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            // The first shipped level: a 3x3 board, every cell holding a block.
            var blocks = UnityEngine.Object.FindObjectsOfType<BlockView>();
            Assert.Equal(9, blocks.Length);
            Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<FloorView>().Length);

            int restarts() => GameAnalyticsSDK.GameAnalytics.Events.Count(e => e.Text == "match3:restart");
            int restartsBefore = restarts();
            UnityEngine.Object.FindObjectOfType<RestartView>().GetComponent<Button>().onClick.Invoke();
            EngineLoop.RunFrames(1);

            Assert.Equal(restartsBefore + 1, restarts());   // the scene's views have the scene hub once
            Assert.All(blocks, b => Assert.True(b == null));   // the board is built anew
            Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<BlockView>().Length);
        }
        finally
        {
            EngineLoop.Reset();
            typeof(SceneLoader).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Debug.unityLogger.logEnabled = true;   // AppController.Awake turns it off
        }
    }

    [Fact]
    public void ClosingTheMatchThreeGameWithNoJumpOpenedGoesBackToTheLobby()
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        StartTests.RunTheStartOnce();
        try
        {
            // As the app starts: no hyperlink jump opened (a game link that an earlier test opened is let go).
            typeof(Components.HyperlinkOpeners.GameHyperlinkOpener).GetProperty("CurrentJumpGameEvent")
                .SetValue(Components.App.GameHyperlinkOpener, null);
            Player.Scenes.Install();
            _ = Common.AppController.Instance;   // it tells the scene loader when a scene is loaded
            Components.App.GameLoader.EnterLocalGame(SceneType.XiaoXiaoLe);
            for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "XiaoXiaoLe"; i++) EngineLoop.RunFrames(1);
            EngineLoop.RunFrames(3);
            Assert.Equal("XiaoXiaoLe", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Null(Components.App.GameHyperlinkOpener.CurrentJumpGameEvent);   // no hyperlink jump was opened

            // The player closes the game from its home page.
            var closed = Components.App.viewModelPubsub.Publish(new Components.MatchThreeHome.View.ClickCloseGameEvent());
            for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Home"; i++) EngineLoop.RunFrames(1);

            Assert.Null(closed.Exception);
            Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        finally
        {
            EngineLoop.Reset();
            typeof(SceneLoader).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Debug.unityLogger.logEnabled = true;   // AppController.Awake turns it off
        }
    }
}
