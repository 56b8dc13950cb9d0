/*
 * Starts the daemon host as a single instance. It optionally configures log4net, loads the
 * protocol and transport assemblies, takes a named mutex and hooks exception handlers. It then
 * initializes the JavaScript engine, starts the transport service and runs a window-less message
 * loop. When the application exits, the loop ends and the engine is shut down.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.IO;
using Lanlerix.Transport.Service.Tcp;
using Lanlerix.Infrastructure;
using Lanlerix.Transport.Interface;
using Lanlerix.JavascriptEngine;
using System.Threading.Tasks;

namespace Lanlerix.Business.Daemon.Host
{
    static class Program
    {
        internal static Log log = new Log();
        static Mutex mutex;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Any failure while configuring log4net is swallowed, so a bad or missing config never
            // stops startup.
            try
            {
                string log4netConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4.xml");
                if (File.Exists(log4netConfig))
                {
                    // ConfigureAndWatch also reloads the settings whenever log4.xml changes while
                    // the host runs.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(log4netConfig));
                }
            }
            catch
            {
            }
            // These assemblies are loaded by name before AppContext resolves any services below.
            Assembly.Load("Lanlerix.Protocol");
            Assembly.Load("Lanlerix.Protocol.Daemon");
            Assembly.Load("Lanlerix.Protocol.Serializer");
            Assembly.Load("Lanlerix.Transport.Service.Abstract");
            Assembly.Load("Lanlerix.Transport.Service.Tcp");
            Assembly.Load("Lanlerix.Business.Daemon");
            Assembly.Load("Lanlerix.Platform.Common");

            bool createdNew;
            // The mutex is named after the app domain's friendly name, and the calling thread asks
            // to own it. If another process already holds it, createdNew is false and this
            // instance returns at once. Keeping it in a static field keeps it referenced for the
            // process lifetime.
            mutex = new Mutex(true, AppDomain.CurrentDomain.FriendlyName, out createdNew);
            if (!createdNew)
            {
                return;
            }
            // Marking unobserved task exceptions as observed keeps them from escalating when
            // faulted tasks are collected.
            TaskScheduler.UnobservedTaskException += (s,e)=>{
            	e.SetObserved();
            };
            // CatchException sends UI-thread exceptions to ThreadException instead of the default
            // dialog. It must be set before any control is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            JavascriptEngineHelper.Initialize();
            // The key is assigned before the transport service starts.
            AppContext.Instance.Get<TcpEndPointProvider>().ShareMemoryKey = "Lanlerix.Business.Daemon";
            AppContext.Instance.Get<ITransportService>().Start();
            Console.WriteLine("服务启动成功");
            // An ApplicationContext with no main form keeps the message loop alive without showing
            // a window.
            ApplicationContext context = new ApplicationContext();
            Application.ApplicationExit += (s,e)=> JavascriptEngineHelper.Shutdown();
            Application.Run(context);
        }

        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // The exception is written to the console only, and the loop keeps running.
            if (e.Exception != null)
            {
                Console.WriteLine(e.Exception.Message);
                Console.WriteLine( e.Exception.StackTrace);
            }
        }
        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Exception objects that are not System.Exception are ignored. This handler only
            // reports the error and does not stop the process from terminating.
            if (e.ExceptionObject != null && e.ExceptionObject is System.Exception)
            {
                System.Exception ex = e.ExceptionObject as System.Exception;
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
