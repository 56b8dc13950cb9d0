/*
 * xUnit tests for the daemon. One runs the host executable under mono and reads its first output
 * line. One checks that the transport from AppContext accepts connections on the port stored in
 * shared memory. One checks that Log writes each non-empty text on its own line in a file for the
 * current day.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Lanlerix.Transport.Interface;
using Lanlerix.Transport.Service.Tcp;
using Xunit;
using AppContext = Lanlerix.Infrastructure.AppContext;

namespace Lanlerix.Business.Daemon.Host.Tests
{
    public class DaemonHostTests
    {
        [Fact]
        public async Task DaemonStarts()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "Lanlerix.Business.Daemon.Host.exe");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.StandardOutputEncoding = Encoding.UTF8;
            using (Process process = Process.Start(info))
            {
                Task<string> line = process.StandardOutput.ReadLineAsync();
                // Races the line read against a 60000 ms delay. The process is killed before the
                // asserts run, so it is stopped whether the checks pass or fail.
                Task first = await Task.WhenAny(line, Task.Delay(60000));
                process.Kill();
                Assert.Same(line, first);
                Assert.Equal("服务启动成功", await line);
            }
        }

        [Fact]
        public void TransportListensOnThePortInSharedMemory()
        {
            // Start reads this key from the same shared provider when it creates the shared
            // memory, so the key must be set first.
            AppContext.Instance.Get<TcpEndPointProvider>().ShareMemoryKey = "Daemon.Tests";
            AppContext.Instance.Get<ITransportService>().Start();
            using (MemoryMappedFile memory = MemoryMappedFile.OpenExisting("Daemon.Tests"))
            using (MemoryMappedViewAccessor accessor = memory.CreateViewAccessor())
            using (TcpClient client = new TcpClient("127.0.0.1", accessor.ReadInt32(0)))
            {
                Assert.True(client.Connected);
            }
        }

        [Fact]
        public void WriteLogAppendsNonEmptyTextsToTheDayFile()
        {
            // The file is in a log folder under the base directory and is named from today's date
            // as yyyyMMdd. Deleting it first means the line count comes only from the three calls
            // below.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", DateTime.Today.ToString("yyyyMMdd") + ".log");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Delete(file);
            Log log = new Log();
            log.WriteLog("hello");
            log.WriteLog("");
            log.WriteLog("world");
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(":hello", lines[0]);
            Assert.EndsWith(":world", lines[1]);
        }
    }
}
