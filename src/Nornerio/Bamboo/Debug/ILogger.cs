namespace Nornerio.Bamboo.Debug
{
    /// <summary>
    /// 日志输出接口，由宿主实现。
    /// </summary>
    public interface ILogger
    {
        void Log(string message);

        void LogWarning(string message);

        void LogError(string message);
    }
}
