/*
 * Schedules local notifications for prop events and keeps them across runs. Awake loads the
 * registered and fired event lists from two JSON files, plus the last exit and startup times.
 * BuildQueue then counts registered events that fell between the last exit and this startup as
 * fired. It cancels the earlier notifications and generates fresh events from
 * PropEventGenerator.Current. It drops muted and over-quota events, registers the rest with
 * NotificationService and saves both lists. BuildQueue needs the lists loaded by Awake first.
 */
using UnityEngine;
using Cheers;
using System;
using System.IO;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using Components.Notification;
using LitJson;
using System.Collections.Generic;
using System.Linq;

namespace Components.Prop {

public class PropEventNotification : MonoBehaviour
{
    const string regedFile = "local_notf_reg_list.dat";
    const string firedFile = "local_notf_frd_list.dat";

    /// <summary>
    /// Minutes before expiry that a willOutdate notice fires; available notices fire at their own
    /// time.
    /// </summary>
    [Range(1, 120)]
    public float outDateMaxDuration = 30;
    [Range(1, 20)]
    public int maxFireCountOneDay = 5;
    [SerializeField]
    int test_data_count = 20;

    List<Event> regEvents, firedEvents;

    static public PropEventNotification Current { get; private set; }

    [Serializable]
    public struct Time
    {
        [Range(0, 23)]
        public int Hour;
        [Range(0, 59)]
        public int Minute;
        [Range(0, 59)]
        public int Second;

        public Time(int hour, int minute, int second) {
            this.Hour = hour;
            this.Minute = minute;
            this.Second = second;
        }
        public int TotalSeconds() {
            return this.Hour * 3600 + this.Minute * 60 + this.Second;
        }
    }

    [Serializable]
    public struct TimeRange 
    {
        public Time Begin;
        public Time End;
        /// <summary>
        /// Both ends are inclusive, in seconds of the day. A range matches only when Begin is not
        /// later than End.
        /// </summary>
        public bool IsIn(Time time) {
            return time.TotalSeconds() >= this.Begin.TotalSeconds() && time.TotalSeconds() <= this.End.TotalSeconds();
        }
    }

    public TimeRange[] muteTimes = new TimeRange[] {
        new TimeRange { Begin = new Time(0, 0, 0), End = new Time(8, 0, 0)}
    };

    /// <summary>
    /// Static, so each is read once per process even if this component is recreated.
    /// </summary>
    static long lastExitTime = 0;
    static long appStartupTime = 0;


    void LoadEvents() {
        // reged
        if (this.regEvents == null) {
            this.regEvents = LoadEvents(regedFile);
        }

        // fired
        if (this.firedEvents == null) {
            this.firedEvents = LoadEvents(firedFile);
        }

        // load last exit time
        if (lastExitTime == 0) {
            lastExitTime = App.gameArchive.LastExitAppTime;
        }
        // this app start time
        if (appStartupTime == 0) {
            // App start time in milliseconds on the DateTime tick scale: the current local time
            // minus the time since startup.
            appStartupTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - (long)(UnityEngine.Time.realtimeSinceStartup * 1000);
        }
    }

    void SaveEvents()
    {
        SaveEvents(this.regEvents, regedFile);
        SaveEvents(this.firedEvents, firedFile);
    }

    /// <summary>
    /// Returns an empty list when the file is missing, maps to null or fails to read, and logs the
    /// failure.
    /// </summary>
    List<Event> LoadEvents(string file) {
        var storagePath = GameBase.CacheHelper.GetFullPath(file, "storage");
        var events = new List<Event>();
        if (File.Exists(storagePath)) {
            try {
                events = JsonMapper.ToObject<List<Event>>(File.ReadAllText(storagePath, GameBase.SysImport.getDefaultEncoding())) ?? events;
            }
            catch (Exception ex) {
                global::DebugWrapper.LogErrorFormat("#PropEvent# read events error:{0}", ex.Message);
            }
        }
        return events;
    }
    /// <summary>
    /// Write errors are ignored, so the files may lag the lists in memory.
    /// </summary>
    void SaveEvents(List<Event> events, string file) {
        if (events == null) {
            return;
        }

        var storagePath = GameBase.CacheHelper.GetFullPath(file, "storage");
        try {
            File.WriteAllText(storagePath, JsonMapper.ToJson(events), GameBase.SysImport.getDefaultEncoding());
        }
        catch { }
    }

    bool isIn(IEnumerable<TimeRange> timeRanges, long timeMs) {
        // timeMs is read on the DateTime tick scale, as Event.FromPropEvent builds fireTime, so
        // the hour comes from the local clock.
        var t = new DateTime(timeMs * TimeSpan.TicksPerMillisecond);
        var time = new Time(t.Hour, t.Minute, t.Second);
        return timeRanges.Any(tr => tr.IsIn(time));
    }

    public void BuildQueue(IEnumerable<Property> data) {
        if (!FeatureConfig.IsSupportLocalNotification()) {
            return;
        }

        var gen = PropEventGenerator.Current;
        if (gen == null) {
            return;
        }

        var today = DateTime.Today.Ticks / TimeSpan.TicksPerMillisecond;

        // last fireTime between lastExitTime and now, fired
        firedEvents.AddRange(regEvents.Where(e => e.fireTime < appStartupTime && e.fireTime > lastExitTime));
        // Fired records from before seven days ahead of today's midnight (604,800,000 ms) are
        // dropped.
        firedEvents.RemoveAll(e => e.fireTime < today - 7 * 24 * 3600 * 1000);

        // Only fires after today's midnight and before this startup count toward today's cap.
        var firedCount = firedEvents.Count(e => e.fireTime < appStartupTime && e.fireTime > today);

        // all unfired
        ClearNotifications(this.regEvents);

        // Props whose expiry notice already fired are left out, so they are not warned twice. A
        // fired available notice does not exclude a prop.
        var fired_props = firedEvents.Where(e => e.eventType != PropEventType.available).SelectMany(e => e.targetProps).ToArray();
        var props = data.Where(d => !fired_props.Contains(d.propId));
        var events = gen.Generate(props, App.database.DeltaMsWithPropSvr).ToList();
        PropEventGenerator.Log(events);

        // Ids run from 2000 upward in generator order on every rebuild, matching the ids removed
        // above.
        var id_start = 2000;

        // Example: the default 30 minutes gives 1,800,000 ms, so a prop expiring in an hour is
        // announced in 30 minutes.
        var earilerMs = (int)(outDateMaxDuration * 60 * 1000);
        var mapped_events = events
            .Select(e => Event.FromPropEvent(e, id_start++, e.EventType == PropEventType.available ? 0 : earilerMs))
            .Where(e => !isIn(this.muteTimes, e.fireTime)).ToList();

        // build new reg events
        var fireCount = this.maxFireCountOneDay - firedCount;
        // Events are walked in generator order, not by fire time. An event past dayEnd moves the
        // window one day and resets the cap to the full count. Events over the remaining cap are
        // dropped. Example: a cap of 5 with 2 fired today leaves 3 for today.
        var dayTicks = TimeSpan.FromHours(24).TotalMilliseconds;
        var dayEnd = today + dayTicks;
        this.regEvents = new List<Event>();
        foreach (var e in mapped_events) {
            if (e.fireTime > dayEnd) {
                dayEnd += dayTicks;
                fireCount = this.maxFireCountOneDay;
            }
            if (fireCount >= 1) {
                this.regEvents.Add(e);
                fireCount--;
            }
        }

        SetNotifications(this.regEvents);

        // save 
        SaveEvents();
    }

    void ClearNotifications(List<Event> events) {
        if (events == null) {
            return;
        }

        // Removal goes by id only.
        events.ForEach(e => NotificationService.Instance.Remove(e.id));
    }

    void SetNotifications(IEnumerable<Event> events) {
        if (events == null) {
            return;
        }

        // fireLastTime is the delay from now in seconds.
        events.ForEach(e => NotificationService.Instance.Add(LocalNotification.CreateOnce(
                        e.id,
                        string.Format("PropEvent:{0}", e.eventType),
                        e.title,
                        e.content, 
                        e.fireLastTime)));
    }

    void Awake() {
        Current = this;

        if (!FeatureConfig.IsSupportLocalNotification()) {
            return;
        }

        LoadEvents();
    }

    [Serializable]
    class Event
    {
        public int id;
        public PropEventType eventType;
        public string title;
        public string content;
        public long fireTime;
        public long fireLastTime;
        public string[] targetProps;

        /// <summary>
        /// Example: LastTimeMs 3,600,000 and earlierMs 1,800,000 give a 1,800,000 ms delay,
        /// fireLastTime 1800 s, fireTime now plus that delay, and content showing 30 minutes left.
        /// A time already past clamps the delay to 0.
        /// </summary>
        static public Event FromPropEvent(IPropEvent propEvent, int id, int earlierMs) {
            var content = Math.Max(0L, propEvent.LastTimeMs - earlierMs);
            return new Event { 
                title = propEvent.GetEventTitle(), 
                content = propEvent.GetEventContent(content), 
                eventType = propEvent.EventType, 
                targetProps = propEvent.GetTargetIds().ToArray(),
                fireLastTime = content / 1000,
                fireTime = content + DateTime.Now.Ticks / 10000, 
                id = id };
        }

    }

    /// <summary>
    /// Runs the full queue on random data, which registers real notifications and overwrites the
    /// saved lists.
    /// </summary>
    [ClickMe]
    public void Test() {
        var data = PropEventGenerator.BuildTestData(test_data_count).ToList();
        BuildQueue(data);
    }

}

}
