/*
 * Turns Property records into timed notices, timing everything in milliseconds from now. Props
 * waiting to become usable give available events timed by validFrom. Usable props that can expire
 * give willOutdate events timed by validTo. Expiry events that are close in time are merged into
 * PropEventGroup objects, which are yielded before the single available events. PropEvent and
 * PropEventGroup build each notice's title, body and target ids. The body takes an offset so that
 * the time shown is the time still left when the notice fires.
 */
using UnityEngine;
using Cheers;
using System;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using System.Collections.Generic;
using System.Linq;

namespace Components.Prop {

public class PropEventGenerator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can reach the last awakened instance; null until then.
    /// </summary>
    public static PropEventGenerator Current { get; private set; }

    /// <summary>
    /// Width in minutes of one expiry group window.
    /// </summary>
    [Range(1, 60)]
    public float outDateMaxConcatDuration = 15;

    void Awake() {
        Current = this;
    }

    /// <summary>
    /// The result is lazy, so nothing is computed until the caller enumerates it. Groups are
    /// ordered by their earliest member.
    /// </summary>
    public IEnumerable<IPropEvent> Generate(IEnumerable<Property> data, long deltaMs) {
        var now = EpochTime.ToEpochTime(System.DateTime.UtcNow);
        var waitings = data
            .Where(d => d.IsPropWaiting(deltaMs))
            .Select(d => new PropEvent { EventType = PropEventType.available, LastTimeMs = d.validFrom - now, target = d })
            .OrderBy(d => d.LastTimeMs);
        var outdates = data
            .Where(d => d.isCanUse && !d.IsNeverExpired())
            .Select(d => new PropEvent { EventType = PropEventType.willOutdate, LastTimeMs = d.validTo - now, target = d })
            .OrderBy(d => d.LastTimeMs);

        if (outdates.Any()) {
            var maxConcatMs = (int)(outDateMaxConcatDuration * 60 * 1000);
            var first = outdates.First().LastTimeMs;
            var gid = 0;
            // Each key depends on the previous ones, so members are taken in ascending time and
            // compared with the first member of the current group. Example: with 15 minutes
            // (900,000 ms), events at 1, 10 and 20 minutes split into {1, 10} and {20}, because 20
            // minutes exceeds 1 + 15 minutes.
            var groups = outdates.GroupBy(d => {
                if (d.LastTimeMs > maxConcatMs + first) {
                    gid++;
                    first = d.LastTimeMs;
                }
                return gid;
            }).Select(g => new PropEventGroup(g));
            foreach (var group in groups.OrderBy(d => d.lastTimeMsMin)) {
                yield return group;
            }
        }

        foreach (var waiting in waitings.OrderBy(d => d.LastTimeMs)) {
            yield return waiting;
        }
    }

    public void Test(IEnumerable<Property> data) {
        Generate(data, 0);
    }

    static public void Log(IEnumerable<IPropEvent> events) {
        foreach (var e in events) {
        }
    }

    static public IEnumerable<Property> BuildTestData(int count)
    {
        var now = EpochTime.ToEpochTime(System.DateTime.UtcNow);
        for (var i = 0; i < count; i++) {
            // validFrom falls from 120 minutes before to 60 minutes after now, and validTo from 60
            // to 90 minutes after. Props that have already started are marked used.
            var from = UnityEngine.Random.Range(-120, 60) * 60 * 1000 + now;
            var to = UnityEngine.Random.Range(60, 90) * 60 * 1000 + now;
			var status = from < now ? PropertyStatus.used : PropertyStatus.waiting;
            yield return new Property {
                name = "道具" + i,
                propId = "test_" + (now + i),
                validFrom = from, 
                validTo = to,
                status = status, 
            };
        }
    }

    [ClickMe]
    void Test() {

    }
}

public class PropEvent : IPropEvent
{
    /// <summary>
    /// Unit labels passed to TimeUtility.FriendlyShortTimeSpan, from largest to smallest.
    /// </summary>
    static string[] timeUnits = new string [] {"天", "小时", "分钟", "秒"};

    public Property target;

    public PropEventType EventType { get; set; }
    public long LastTimeMs { get; set; }

    static public string getLastTimeStr(long lastMs, int digits = 1) {
        return TimeUtility.FriendlyShortTimeSpan(TimeSpan.FromMilliseconds((double)lastMs), digits, timeUnits);
    }

    public IEnumerable<string> GetTargetIds()
    {
        yield return target.propId;
    }

    public string GetEventTitle()
    {
        return EventType == PropEventType.available ? string.Format("{0}现在可以使用", target.name) : string.Format("{0}即将过期", target.name);
    }

    /// <summary>
    /// offset is the delay until the notice fires, so LastTimeMs - offset is the time left at that
    /// moment. Available events ignore it.
    /// </summary>
    public string GetEventContent(long offset)
    {
        return EventType == PropEventType.available ? 
            string.Format("{0}正在道具包中等待您的使用！", target.name) : 
            string.Format("{0}还有{1}过期，赶紧去黄金岛道具包中使用吧！", target.name, getLastTimeStr(this.LastTimeMs - offset));
    }

}

public class PropEventGroup : IPropEvent
{
    public IEnumerable<PropEvent> targets;
    public long lastTimeMsMin, lastTimeMsMax;

    public PropEventType EventType { get; set; }
    /// <summary>
    /// A group reports its latest member's time, while Generate orders groups by the earliest.
    /// </summary>
    public long LastTimeMs { get { return this.lastTimeMsMax; } }

    public PropEventGroup(IEnumerable<PropEvent> events) {
        this.targets = events;
        this.lastTimeMsMax = this.targets.Max(t => t.LastTimeMs);
        this.lastTimeMsMin = this.targets.Min(t => t.LastTimeMs);
        // The type comes from the first member. Generate only groups expiry events, so it is
        // willOutdate there. An empty input throws at Max.
        this.EventType = events.First().EventType;
    }

    public string GetEventContent(long offset) {
        var nearestEnd = this.EventType == PropEventType.available ? 
            "正在道具包中等待您的使用！" : "，赶紧去黄金岛道具包中使用吧！";
        return string.Format("{0}{1}", combineProps(offset), nearestEnd);
    }

    public string GetEventTitle()
    {
        // The title is that of the member that expires soonest.
        return this.targets.First(t => t.LastTimeMs == this.lastTimeMsMin).GetEventTitle();
    }

    public IEnumerable<string> GetTargetIds() {
        return this.targets.Select(t => t.target.propId);
    }

    /// <summary>
    /// Each name is followed by its own remaining time, measured at the same fire offset.
    /// </summary>
    string combineProps(long offset) {
        var str = string.Join(", ", this.targets.Select(t => 
                    string.Format("{0}{1}", 
                        t.target.name, 
                        this.EventType == PropEventType.available ? 
                            string.Empty : 
                            string.Format("还有{0}过期", PropEvent.getLastTimeStr(t.LastTimeMs - offset)))).ToArray());
            return str;
    }

}

}
