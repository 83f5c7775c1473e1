/*
 * Runs a two-phase timer over the elapsed milliseconds that the caller feeds to Update. The timer
 * is idle until intervalMs passes, then waits for traffic after each send. m_elapsedMs counts only
 * the current phase and restarts at every change of phase, and Reset returns the timer to idle.
 */
using System;

namespace GameBase
{
    /// <summary>
    /// Keeps a connection checked: after intervalMs without traffic it sends a heartbeat; when no
    /// traffic answers within responseTimeoutMs it reports Retry and sends again, and after
    /// csMaxRetry unanswered heartbeats it reports Dead and stops. Any received message calls
    /// Reset. A sleeping heartbeat does nothing.
    /// </summary>
    public class HeartBeat : IDisposable
    {
        public enum Status
        {
            Retry,
            Dead,
        }

        /// <summary>
        /// With an interval of 5000 and a timeout of 2000, heartbeats go out at 5000, 7000 and 9000
        /// ms, Retry is reported at 7000 and 9000, and Dead at 11000.
        /// </summary>
        private const int csMaxRetry = 3;

        private Action m_send;
        private Action<Status> m_onTimeout;
        private readonly string m_name;
        private readonly long m_intervalMs;
        private readonly long m_responseTimeoutMs;
        private long m_elapsedMs;
        private bool m_waiting;
        private int m_retries;

        public bool isSleep { get; set; }

        public HeartBeat(Action send, Action<Status> onTimeout, string name, long intervalMs, long responseTimeoutMs)
        {
            m_send = send;
            m_onTimeout = onTimeout;
            m_name = name;
            m_intervalMs = intervalMs;
            m_responseTimeoutMs = responseTimeoutMs;
        }

        public void Reset()
        {
            m_elapsedMs = 0;
            m_waiting = false;
            m_retries = 0;
        }

        public void Update(long msElapsed)
        {
            if (isSleep || m_send == null)
            {
                return;
            }
            m_elapsedMs += msElapsed;
            if (!m_waiting)
            {
                if (m_elapsedMs >= m_intervalMs)
                {
                    // One Update sends at most once; time beyond the interval is dropped, not
                    // carried over.
                    m_elapsedMs = 0;
                    m_waiting = true;
                    m_send();
                }
                return;
            }
            if (m_elapsedMs < m_responseTimeoutMs)
            {
                return;
            }
            m_elapsedMs = 0;
            ++m_retries;
            if (m_retries >= csMaxRetry)
            {
                TextLog.writeLineWithParams(TLogType.ltWarning, "HeartBeat {0}: dead after {1} tries", m_name, m_retries);
                // Sleep stays set after Dead, so the heartbeat stays silent until the caller
                // clears isSleep. Reset runs before the callback, so the callback can restart the
                // timer from a clean state.
                isSleep = true;
                Reset();
                if (m_onTimeout != null)
                {
                    m_onTimeout(Status.Dead);
                }
                return;
            }
            if (m_onTimeout != null)
            {
                m_onTimeout(Status.Retry);
            }
            m_send();
        }

        public void Dispose()
        {
            // A null send makes every later Update return at once.
            m_send = null;
            m_onTimeout = null;
        }
    }
}
