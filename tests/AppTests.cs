// Tests for the app's own services (Components.App's audio and data caches): the audio hub that views drive through
// the scene's event hub, and the data cache's trust modes.
using System;
using Components;
using Components.Audio;
using Components.EventHubSystem;
using Nornerio.Bamboo.PubSub;
using UniRx;
using UnityEngine;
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
}
