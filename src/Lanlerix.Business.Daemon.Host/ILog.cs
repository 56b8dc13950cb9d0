namespace Lanlerix.Business.Daemon.Host
{
    /// <summary>
    /// Sink for single-line text log entries, one per call.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="text">日志内容</param>
        void WriteLog(string text);
    }
}
