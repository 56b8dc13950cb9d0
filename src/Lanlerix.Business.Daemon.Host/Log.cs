/*
 * Appends timestamped lines to a per-day UTF-8 file in a "log" folder under the application's base
 * directory. The constructor creates that folder if it is missing, and each WriteLog call opens,
 * writes and closes the file on its own.
 */
using System;
using System.Text;
using System.IO;

namespace Lanlerix.Business.Daemon.Host
{
    public class Log : ILog
    {
        protected String logFileName;

        protected StreamWriter sw = null;

        public Log()
        {
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "log"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "log");
            }
        }

        /// <summary>
        /// 记录日志 加入日志内容参数不为空
        /// </summary>
        /// <param name="text">日志内容</param>
        public void WriteLog(string text)
        {
            // Null or empty text writes nothing, not even a timestamp.
            if (String.IsNullOrEmpty(text))
                return;
            lock (this)
            {
                // The path is rebuilt on every call, so entries roll over to a new eight-digit
                // year-month-day file after midnight.
                logFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", DateTime.Today.ToString("yyyyMMdd") + ".log");
                // Append mode adds to an existing day's file, and the using block closes it after
                // each line, so no handle stays open between calls.
                using (StreamWriter sw = this.sw = new StreamWriter(logFileName, true, Encoding.UTF8))
                {
                    sw.WriteLine(String.Format("{0}:{1}", DateTime.Now, text));
                    sw.Flush();
                }
            }
        }
    }
}
