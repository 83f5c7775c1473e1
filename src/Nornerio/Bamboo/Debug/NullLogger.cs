namespace Nornerio.Bamboo.Debug
{
    /// <summary>
    /// 不输出任何内容的日志。
    /// </summary>
    public class NullLogger : ILogger
    {
        public void Log(string message)
        {
        }

        public void LogWarning(string message)
        {
        }

        public void LogError(string message)
        {
        }
    }
}
