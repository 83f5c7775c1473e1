// Tests for the room framework: the button that clicks
// itself when its time runs out, the countdown that reports each tick, the seat bubbles, the
// speed-mode model fed as RoomControllerAdapter feeds it, and the table countdown.
using System.Collections.Generic;
using System.Reflection;
using Common;
using GameBase;
using Common.SpeedMode;
using Components.CountDown;
using Components.PlayerInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives Unity components with EngineLoop's simulated time instead of real frames.
/// </summary>
public class RoomTests
{
    public RoomTests()
    {
        // xunit builds a new instance for each test, so every test starts on a freshly reset loop
        // with Debug's console output off.
        EngineLoop.Reset();
        UnityEngine.Debug.WriteToConsole = false;
    }

    /// <summary>
    /// Walks from the runtime type up through its base types to find the named field, public or
    /// not, so private fields declared in a base class are reached too. If no class declares the
    /// name, f stays null and SetValue throws.
    /// </summary>
    static void SetField(object target, string name, object value)
    {
        var t = target.GetType();
        FieldInfo f = null;
        for (; f == null && t != null; t = t.BaseType)
            f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        f.SetValue(target, value);
    }

    [Fact]
    public void ButtonTimeoutShowsTheSecondsLeftAndClicksWhenTheyRunOut()
    {
        var go = new GameObject("timeout");
        // The fields are set while the object is inactive, so that the component runs its
        // activation callbacks with m_button and m_showingText already filled in.
        go.SetActive(false);
        var timeout = go.AddComponent<ButtonTimeout>();
        timeout.m_button = go.AddComponent<Button>();
        timeout.m_showingText = new GameObject("text").AddComponent<Text>();
        go.SetActive(true);
        var clicks = 0;
        timeout.m_button.onClick.AddListener(() => clicks++);

        timeout.StartTimeout(2f);
        EngineLoop.RunSeconds(1.2f);
        // 0.8 s left shows as 1: the count is rounded up.
        Assert.Equal("1", timeout.m_showingText.text);
        Assert.Equal(0, clicks);

        // By 2.7 s the 2 s timeout has run out and clicked once. The further 3 s below bring no
        // second click.
        EngineLoop.RunSeconds(1.5f);
        Assert.Equal(1, clicks);
        // The click stops the countdown and clears the text.
        Assert.Equal(string.Empty, timeout.m_showingText.text);
        EngineLoop.RunSeconds(3f);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void CountDownReportsEachTickAndAFinalNegativeOne()
    {
        var countDown = new GameObject("countdown").AddComponent<CountDown>();
        var ticks = new List<float>();
        countDown.OnCountDownEvent.AddListener((left, total) =>
        {
            ticks.Add(left);
            // Every tick reports the total that StartCountDown was given.
            Assert.Equal(1f, total);
        });

        countDown.StartCountDown(1f);
        EngineLoop.RunSeconds(2f);

        Assert.Equal(1f, ticks[0]);
        // 1 s at 0.2 s per tick gives at least five ticks, starting at the full 1 s and ending on
        // a negative value.
        Assert.True(ticks.Count >= 5, "a tick every 0.2 s");
        Assert.True(ticks[ticks.Count - 1] < 0);
        Assert.True(ticks.GetRange(0, ticks.Count - 1).TrueForAll(t => t > 0));
        Assert.True(countDown.LastTime < 0);
    }

    [Fact]
    public void TableCountDownWarnsOnceWhenItEntersTheWarningTime()
    {
        var go = new GameObject("table countdown");
        var countDown = go.AddComponent<CountDownBase>();
        countDown.CountDownText = go.AddComponent<Text>();
        // A 2 s countdown run for 3 s crosses the 1 s mark once and then ends, so exactly one
        // Warning comes before End.
        countDown.WarningSec = 1;
        var events = new List<CountDownBase.EventType>();
        countDown.OnCountDownEvent.AddListener(events.Add);

        countDown.StartCountDown(2f);
        EngineLoop.RunSeconds(3f);

        Assert.Equal(new[] { CountDownBase.EventType.Warning, CountDownBase.EventType.End }, events);
    }

    [Fact]
    public void GameBubbleShowsTheSeatsTextAfterItsCallbackAndHidesAfterItsDuration()
    {
        // Two seat panels, each holding its bubble at "bubble".
        var seats = new GameObject("seats");
        // Each seat gets an inactive child named "bubble" carrying a RectTransform and a
        // BubbleView with its text.
        for (int i = 0; i < 2; i++)
        {
            var seat = new GameObject("seat" + i);
            seat.transform.SetParent(seats.transform, false);
            var bubbleGo = new GameObject("bubble");
            bubbleGo.SetActive(false);
            bubbleGo.AddComponent<RectTransform>();
            bubbleGo.transform.SetParent(seat.transform, false);
            var bubble = bubbleGo.AddComponent<BubbleView>();
            bubble.TargetText = new GameObject("text").AddComponent<Text>();
            bubble.TargetText.transform.SetParent(bubbleGo.transform, false);
        }
        var view = new GameObject("bubbles").AddComponent<GameBubbleViewHub>();
        var hub = view.gameObject.AddComponent<BubbleViewHub>();
        SetField(view, "m_GameBubbleViewHub", hub);
        SetField(view, "viewPath", "bubble");
        // After Init, hub.bubbles holds one bubble for each of the two seats, indexed in seat
        // order.
        view.Init(seats.transform, 2);

        // Starts true, so the false asserted below can only come from the callback running while
        // bubble 1 was still hidden.
        var shownWhenCalled = true;
        view.UpdateView(new GameBubbleModel(1, "不要", () => shownWhenCalled = hub.bubbles[1].IsShowing));

        Assert.False(shownWhenCalled);
        Assert.True(hub.bubbles[1].IsShowing);
        Assert.Equal("不要", hub.bubbles[1].TargetText.text);
        Assert.False(hub.bubbles[0].IsShowing);

        // The hub shows each bubble for its showDuration (1 s by default).
        EngineLoop.RunSeconds(0.5f);
        Assert.True(hub.bubbles[1].IsShowing);
        // 1.5 s in, the 1 s showDuration has passed.
        EngineLoop.RunSeconds(1f);
        Assert.False(hub.bubbles[1].IsShowing);
    }

    [Fact]
    public void SpeedModeAsksForSupportInTheHallAndInitsTheRoomWhenTheServerSupportsIt()
    {
        var ctrl = new SpeedModeModelController(RoomType.SPEED_MODE);
        var sent = new List<List<string>>();
        var views = new List<object>();
        // Returning true reports the send as accepted. Each sent line is kept as its list of
        // fields.
        ctrl.PushToComm = data => { sent.Add(data); return true; };
        ctrl.PushToView = vm => views.Add(vm.modelData);
        // The adapter registers the model on its comm-to-controller queue and the replies the
        // model names on the comm, parsed by their headers.
        var queue = new EventQueue();
        queue.Register(ctrl);
        var headers = new List<string>();
        ctrl.RegisterCommMsg(type => headers.Add(CommHelper.FetchHeader(type)));
        Assert.Contains("<s_CtrlSpeedMode_Support>", headers);

        // Entering the hall makes the controller send the support query, its header followed by a
        // version string.
        queue.PushMsg(new GameModelEvents.EnterHall());
        queue.Update();
        Assert.Equal(new List<string> { "<c_CtrlSpeedMode_Support>", "1.0.0" }, sent[0]);

        queue.PushMsg(CommHelper.Parse(typeof(Responses.SpeedModeSupport), new List<string> { "<s_CtrlSpeedMode_Support>", "0" }, 0));
        queue.Update();
        // A "0" reply pushes nothing to the view.
        Assert.Empty(views);

        queue.PushMsg(CommHelper.Parse(typeof(Responses.SpeedModeSupport), new List<string> { "<s_CtrlSpeedMode_Support>", "1" }, 0));
        queue.Update();
        // A "1" reply pushes exactly one InitRoom command for the speed-mode room type, carrying a
        // queue callback.
        var init = Assert.IsType<Commands>(Assert.Single(views));
        Assert.Equal(Commands.Type.InitRoom, init.type);
        Assert.Equal(RoomType.SPEED_MODE, init.roomType);
        Assert.NotNull(init.onQueue);
    }

    [Fact]
    public void CountdownViewCountsDownTheFirstSeatWithTimeLeftAndClearsWhenAllRanOut()
    {
        var clock = new GameObject("clock");
        var countdown = clock.AddComponent<CountDownObject>();
        var text = new GameObject("time").AddComponent<Text>();
        var pointer = new GameObject("pointer").transform;
        // The clock's private text and pointer fields are set by reflection, and the view reaches
        // the manager through its private Mgr field.
        typeof(CountDownObject).GetField("timeText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(countdown, text);
        typeof(CountDownObject).GetField("pointer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(countdown, pointer);
        var manager = new GameObject("countdowns").AddComponent<GlobalCountdownManager>();
        var view = manager.gameObject.AddComponent<CountdownView>();
        typeof(CountdownView).GetField("Mgr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, manager);
        view.UpdateCountdownGameObject(clock);

        // Seat 0 has run out, seat 1 has 3 s left: the clock turns to seat 1 of 4, clockwise.
        var now = Time.unscaledTime;
        // Expiry times are absolute values on Time.unscaledTime, so seat 0 at now - 1 has already
        // run out.
        view.UpdateModel(new CountdownModel
        {
            expireTimeList = new[] { now - 1, now + 3, 0f, 0f },
            SeatModel = new PlayerSeatModel { seatType = PlayerSeatType.Clockwis, playerCount = 4 },
        });
        Assert.Equal("3", text.text);
        // Seat 1 of 4, clockwise, puts the pointer a quarter turn round at -90 degrees, compared
        // to three decimal places.
        Assert.Equal(-90f, Mathf.DeltaAngle(0, pointer.localEulerAngles.z), 3);
        EngineLoop.RunSeconds(1.1f);
        // 1.1 s on, the 3 s left has dropped to 2.
        Assert.Equal("2", text.text);

        // With every seat expired, the clock object is hidden.
        view.UpdateModel(new CountdownModel { expireTimeList = new[] { now - 1, now - 1 } });
        Assert.False(clock.activeSelf);
    }
}
