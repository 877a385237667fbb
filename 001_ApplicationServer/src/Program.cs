/*
 * Starts the desktop server by running the controller's Start on a thread-pool thread while the
 * form's message loop runs on the STA main thread. Exceptions that escape either path are appended
 * to a log file. The controller is disposed once the message loop ends, and the form after that.
 */
using ApplicationServer;
using ApplicationServer.Controller;
using System;
using System.IO;
using System.Windows.Forms;

namespace ApplicationServer
{
    class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Registered before anything else so that exceptions thrown on other threads,
            // including the controller's background start, are also written to the log.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (ApplicationServerForm f = new ApplicationServerForm())
            {
                try
                {
                    using (MainController controller = new MainController(f))
                    {
                        Action asyncAction = new Action(() =>
                        {
                            controller.Start();
                        });
                        // The delegate's BeginInvoke queues Start to the thread pool and returns
                        // at once, so Application.Run is not blocked. EndInvoke as the callback
                        // rethrows any exception from Start on that callback thread, where the
                        // handler above logs it.
                        asyncAction.BeginInvoke(asyncAction.EndInvoke, null);
                        Application.Run(f);
                    }
                }
                catch (Exception ex)
                {
                    // The relative path is resolved against the current working directory, so the
                    // log may not sit beside the executable.
                    File.AppendAllText("jj", ex.ToString());
                }
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            File.AppendAllText("jj", e.ExceptionObject.ToString());
        }
    }
}
