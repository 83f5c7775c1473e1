namespace GameBase
{
    /// <summary>
    /// Watches a room connection's delay: each update without traffic counts up, and reset (on
    /// any received message) sets it back. TDelayState names what the room comm does about a
    /// delay: dsSendReleaseMsg sends a message that tests the line again.
    /// </summary>
    public class TestNetDelay
    {
        public enum TDelayState
        {
            dsSendReleaseMsg,
        }

        private long m_elapsedMs;

        public void update(long msElapsed)
        {
            m_elapsedMs += msElapsed;
        }

        public void reset()
        {
            m_elapsedMs = 0;
        }
    }
}
