// Tests for issue 14's lobby and loose files (scene loader, toast, home config, game records, the 2D lobby launcher,
// the MITEDEX room) and issue 9's Common.GameModel models and Configs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Common.GameModel;
using Common.GameModel.Flag;
using Common.GameModel.Flag.View;
using Common.GameModel.View;
using Components.UI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    public LobbyTests()
    {
        EngineLoop.Reset();
        UnityEngine.Debug.WriteToConsole = false;
    }

    static void Set(object target, string name, object value)
    {
        FieldInfo f = null;
        for (var t = target.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        f.SetValue(target, value);
    }

    static Transform Seats(int count, params (string path, Type type)[] parts)
    {
        var seats = new GameObject("seats").transform;
        for (int i = 0; i < count; i++)
        {
            var seat = new GameObject("seat" + i).transform;
            seat.SetParent(seats, false);
            foreach (var (path, type) in parts)
            {
                var go = new GameObject(path);
                go.transform.SetParent(seat, false);
                go.AddComponent(type);
            }
        }
        return seats;
    }

    [Fact]
    public void PlayerScoreAndOfflineFlagShowAtTheirSeat()
    {
        var scores = new GameObject("scores").AddComponent<PlayerScoreView>();
        var numbers = new NumberView[3];
        for (int i = 0; i < 3; i++)
        {
            numbers[i] = new GameObject("n" + i).AddComponent<NumberView>();
            numbers[i].text = numbers[i].gameObject.AddComponent<Text>();
        }
        Set(scores, "vScores", numbers);
        Set(scores, "hideIfZero", true);
        scores.goEffectNormal = new[] { new GameObject("e0"), new GameObject("e1"), new GameObject("e2") };
        scores.minEffectNormal = 10;

        scores.UpdateModel(new PlayerScoreModel(1, 12));
        Assert.Equal("12", numbers[1].text.text);
        Assert.True(scores.goEffectNormal[1].activeSelf);
        scores.UpdateModel(new PlayerScoreModel(1, 5));
        Assert.Equal("5", numbers[1].text.text);
        Assert.False(scores.goEffectNormal[1].activeSelf);
        // a zero score is hidden when the view says so
        scores.UpdateModel(new PlayerScoreModel(1, 0));
        Assert.False(numbers[1].gameObject.activeSelf);
        Assert.Equal("", numbers[1].text.text);

        // the offline flag: 0 online, 1 offline, 2 ran away
        var seats = Seats(2, ("flag", typeof(FlagView)));
        var flags = new GameObject("flags").AddComponent<OfflineFlagView>();
        Set(flags, "viewPath", "flag");
        Set(flags, "boolActive", new[] { false, true, true });
        Set(flags, "sInfo", new[] { "", "离线", "逃跑" });
        Set(flags, "spInfo", new Sprite[0]);
        Set(flags, "cInfo", new Color[0]);
        flags.Init(seats, 2);
        var view = seats.GetChild(1).Find("flag").GetComponent<FlagView>();
        view.goActive = new GameObject("on");
        view.txtInfo = view.gameObject.AddComponent<Text>();

        flags.UpdateModel(new OfflineFlag(1, true, true));
        Assert.True(view.goActive.activeSelf);
        Assert.Equal("逃跑", view.txtInfo.text);
        // run-away counts only while offline
        flags.UpdateModel(new OfflineFlag(1, false, true));
        Assert.False(view.goActive.activeSelf);
        Assert.Equal("", view.txtInfo.text);
        // a seat past the table is ignored
        flags.UpdateModel(new OfflineFlag(5, true));
    }

    [Fact]
    public void ConfigsReadTheSwitchesFromTheSettingsFileAndKeepThemWithoutOne()
    {
        var path = Path.Combine(Application.persistentDataPath, Configs.CustomConfigsFileName);
        var had = File.Exists(path) ? File.ReadAllBytes(path) : null;
        bool log = Configs.g_IsLogMessage, repl = Configs.g_IsOpenRepl, test = Configs.g_IsLoadTestScene;
        try
        {
            File.Delete(path);
            Configs.g_IsOpenRepl = true;
            Configs.readCustomOnlineConfigs();
            Assert.True(Configs.g_IsOpenRepl);

            var ini = new GameBase.IniFile(path, Configs.gameKey, false);
            ini.writeValue("Configs", "IsLogMessage", "1");
            ini.writeValue("Configs", "IsOpenRepl", "0");
            Assert.True(ini.saveFile());
            Configs.g_IsLogMessage = false;
            Configs.g_IsLoadTestScene = true;
            Configs.readCustomOnlineConfigs();
            Assert.True(Configs.g_IsLogMessage);
            Assert.False(Configs.g_IsOpenRepl);
            Assert.True(Configs.g_IsLoadTestScene);   // not in the file: kept
        }
        finally
        {
            if (had != null) File.WriteAllBytes(path, had); else File.Delete(path);
            Configs.g_IsLogMessage = log; Configs.g_IsOpenRepl = repl; Configs.g_IsLoadTestScene = test;
        }
    }

    [Fact]
    public void ToastShowsItsTextHidesAfterItsTimeAndThenGoes()
    {
        var toast = new GameObject("toast").AddComponent<Toast>();
        Set(toast, "m_text", toast.gameObject.AddComponent<Text>());
        var anim = toast.gameObject.AddComponent<Animator>();
        Set(toast, "m_anim", anim);

        toast.Show("first", 2f);
        EngineLoop.RunSeconds(1f);
        // showing again restarts the time with the new text
        toast.Show("second", 2f);
        Assert.Equal("second", toast.GetComponent<Text>().text);
        EngineLoop.RunSeconds(1.5f);
        Assert.True(anim.GetBool("Show"));
        EngineLoop.RunSeconds(1f);
        Assert.False(anim.GetBool("Show"));
        Assert.True(toast != null);
        EngineLoop.RunSeconds(3.5f);
        Assert.True(toast == null);   // destroyed three seconds after it hid
    }

    [Fact]
    public void SceneLoaderSwapsHomeForTheGamesRoomSceneAndDefersALoadAskedMeanwhile()
    {
        var events = new List<string>();
        try
        {
            Player.Scenes.Install();
            Player.Scenes.Start();
            EngineLoop.RunFrames(600);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);

            var loader = SceneLoader.Instance;
            using var a = loader.OnSceneUnload.Subscribe(s => events.Add("unload " + s));
            using var b = loader.OnSceneLoad.Subscribe(s => events.Add("load " + s));
            using var c = loader.OnSceneLoadFinish.Subscribe(s => events.Add("finish " + s));
            // the room scene is chosen by the game's type: DDZ's is RoomDDZ
            typeof(Common.AppController).GetField("_gs", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "3DDDZ");
            loader.Load(SceneType.RoomScene);
            Assert.Null(loader.Load(SceneType.Home));   // asked while loading: waits for the room to finish
            Assert.Equal(SceneType.RoomScene, loader.NowSceneName);
            EngineLoop.RunFrames(3);
            Assert.Equal(new[] { "unload Home", "load RoomScene", "finish RoomScene" }, events.GetRange(0, 3));
            EngineLoop.RunFrames(5);
            Assert.Equal(new[] { "unload RoomScene", "load Home", "finish Home" }, events.GetRange(3, 3));
            Assert.Equal(SceneType.RoomScene, loader.LastSceneName);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }
        finally
        {
            Debug.unityLogger.logEnabled = true;
            typeof(Common.AppController).GetField("_gs", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
