// Tests for the app's own services and UI (Components.App's audio and data caches, the 012 player list): the audio hub
// that views drive through the scene's event hub, the data cache's trust modes, and the player list that shows a long
// list through a few recycled rows.
using System;
using System.Linq;
using System.Reflection;
using Components;
using Components.Audio;
using Components.EventHubSystem;
using Components.UI.PlayerList;
using Components.User;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.PubSub;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppTests
{
    [Fact]
    public void AudioHubPlaysRegisteredLoopAndFollowsGroupSwitchesUntilDisposed()
    {
        var hub = new EventHub(new PubSub());
        var player = new AudioPlayerHub(hub);
        var source = new GameObject("bgm").AddComponent<AudioSource>();
        var clip = AudioClip.Create("music", 44100, 1, 44100, false);

        hub.Publish(new AudioSourceRegisterEvent(true, source, AudioSourceType.BGM, AudioGroupType.BGM)).Wait();
        hub.Publish(new AudioPlayEvent(clip, AudioSourceType.BGM, isLoop: true)).Wait();
        Assert.True(source.isPlaying);
        Assert.Same(clip, source.clip);

        // Switching the group off stops the loop; on again restarts it.
        hub.Publish(new AudioGroupOnData(AudioGroupType.BGM, false)).Wait();
        Assert.False(player.IsAudioGroupOn(AudioGroupType.BGM));
        Assert.False(source.isPlaying);
        hub.Publish(new AudioGroupOnData(AudioGroupType.BGM, true)).Wait();
        Assert.True(source.isPlaying);

        // A one-shot on a muted group is not played and takes no time.
        player.SetAudioGroupOn(AudioGroupType.Sound, false);
        Assert.Equal(0f, player.PlayOneShot(clip, AudioSourceType.Sound));

        // After Dispose the hub's events no longer reach the player.
        player.Dispose();
        hub.Publish(new AudioGroupOnData(AudioGroupType.BGM, false)).Wait();
        Assert.True(player.IsAudioGroupOn(AudioGroupType.BGM));
    }

    [Fact]
    public void AudioHubKeepsASwitchedOffGroupsLoopSilentThroughMuteAndUnmute()
    {
        var player = new AudioPlayerHub();
        var source = new GameObject("bgm").AddComponent<AudioSource>();
        player.Register(AudioSourceType.BGM, source, AudioGroupType.BGM);
        player.PlayLoop(AudioClip.Create("music", 44100, 1, 44100, false), AudioSourceType.BGM);
        Assert.True(source.isPlaying);

        player.SetAudioGroupOn(AudioGroupType.BGM, false);
        player.IsMuteAll = true;
        player.IsMuteAll = false;
        Assert.False(source.isPlaying);

        // Switching the group on while all is muted starts nothing; unmuting does.
        player.IsMuteAll = true;
        player.SetAudioGroupOn(AudioGroupType.BGM, true);
        Assert.False(source.isPlaying);
        player.IsMuteAll = false;
        Assert.True(source.isPlaying);
    }

    [Theory]
    [InlineData(TrustMode.TrustCache, 0)]
    [InlineData(TrustMode.IgnoreCache, 1)]
    [InlineData(TrustMode.TrustCacheAndForceRefresh, 1)]
    public void DataCacheRefreshesAFreshCacheOnlyWhenTheModeAsks(TrustMode mode, int expectedRequests)
    {
        int requests = 0;
        var cache = new DataCache<string>(() =>
        {
            requests++;
            return Observable.Return("server");
        });
        cache.Set("cached");

        string first = null;
        cache.Get(r => first = first ?? r, e => throw e, 60000, mode);

        Assert.Equal(expectedRequests, requests);
        Assert.Equal(mode == TrustMode.IgnoreCache ? "server" : "cached", first);
        Assert.Equal(expectedRequests > 0 ? "server" : "cached", cache.cache);
    }

    class User : IUserInfoAdapter
    {
        public UserPropInfo PropInfo { get; } = new UserPropInfo();
        public UserActivity LatestActivity => null;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void PlayerListShowsTenUsersThroughTheRowsInSightAndKeepsTheSelectionWhileScrolling()
    {
        EngineLoop.Reset();
        var scrollRect = new GameObject("scroll", typeof(RectTransform)).AddComponent<ScrollRect>();
        scrollRect.content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
        scrollRect.content.SetParent(scrollRect.transform, false);
        var prefab = new GameObject("item", typeof(RectTransform)).AddComponent<PlayerListItemView>();
        Set(prefab, "buttonOnClick", prefab.gameObject.AddComponent<Button>());
        var list = new GameObject("list").AddComponent<PlayerListView>();
        Set(list, "scrollRect", scrollRect);
        Set(list, "parentRect", (RectTransform)scrollRect.transform);
        Set(list, "listItemViewPrefab", prefab);
        var users = Enumerable.Range(0, 10).Select(_ => (IUserInfoAdapter)new User()).ToList();
        int changes = 0;
        list.SelectionChanged = () => changes++;

        list.Create(users, 3, new Vector2(100, 50), true, SelectionMethod.Single);

        // Three rows in sight and one partly: four views for ten users.
        Assert.Equal(4, scrollRect.content.childCount);
        Assert.False(list.CanMovePrev());
        Assert.True(list.CanMoveNext());
        scrollRect.content.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Same(users[1], list.GetAllSelections().Single());
        Assert.Equal(1, changes);

        list.ScrollToNextPage();
        EngineLoop.RunFrames(30);

        // The next page: its views are the old ones, rebound; the selection stays with its user.
        Assert.Equal(4, scrollRect.content.childCount);
        Assert.True(list.CanMovePrev());
        Assert.Same(users[1], list.GetAllSelections().Single());
    }

    [Fact]
    public void AnAudioLinkOpenedInTheLobbyPlaysTheClipItsTagsName()
    {
        StartTests.RunTheStartOnce();
        // The lobby as the player builds it again (the start's objects may be gone with an earlier test's reset).
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        var sceneLoader = typeof(SceneLoader).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);
        try
        {
            Player.Scenes.Install();
            sceneLoader.SetValue(null, null);
            SceneLoader.Instance.Load(SceneType.Home);
            EngineLoop.RunFrames(10);
            var sounds = GameObject.Find("SystemAudio").GetComponent<AudioSource>();

            var link = new Nornerio.Bamboo.Hyperlink.Types.AudioHyperlink
            {
                audio = "voice/welcome", regionId = "00", gender = Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType.Male,
            };
            var opened = App.openerHub.OpenAsync(link);
            Assert.True(opened.Wait(5000));
            Assert.Same(link, opened.Result);
            Assert.Equal("welcome_male", sounds.LastOneShot.name);
        }
        finally
        {
            sceneLoader.SetValue(null, null);
            EngineLoop.Reset();
            Debug.unityLogger.logEnabled = true;
            Debug.WriteToConsole = true;
        }
    }
}
