/*
 * Starts the client in one of three modes chosen by its arguments. With none, it builds an
 * HsmHelper, registers it with a DataServiceNotificator addressed under ClientAddress, and runs
 * MainForm. With "MesssageConsumer" and no main window running, it does the same against the
 * notification address and runs Form2. Otherwise it forwards its arguments to the running instance
 * by writing one quoted UTF-16 line into the shared buffer Local\jj1, once that buffer reads
 * empty. A named semaphore lets only one forwarding process write at a time.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrinoDor;
using QueryManagerCacheAndNotification;
using static GALROVEL.Utility.PInvoke.FileMapping;

namespace EmbededFileSystemHsmClient
{
    static class Program
    {
        /// <summary>
        /// A system-wide semaphore with one slot, shared by every process that opens this name, so
        /// two forwarding processes cannot interleave their wait-and-write on the buffer.
        /// </summary>
        private static Semaphore _mutex = new Semaphore(1,1,@"garvolix");
        [STAThread]
        static void Main(string[] args)
        {
            // The client's service calls are synchronous and made on the UI thread; under Mono a
            // WinForms synchronization context there never lets them complete. The client uses none.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            try
            {
                // No arguments opens MainForm, and "MesssageConsumer", spelled as matched, opens
                // Form2: while MainForm runs (its buffer Local\jj1 exists) it is forwarded there, and
                // the main window opens Form2 on its own HsmHelper, the one the server's notifications
                // reach. Any other first argument is forwarded to the running instance.
                if(args.Length == 0)
                {
                    var gatherer = new HsmHelper(Setting.Setting.Settings.ClientJobName, Setting.Setting.Settings.AgentPoolName,
                        new ObjectContextProvider(true) );

                    gatherer.JobDone += (sender, eventArgs) =>
                    {
                        
                    };

                    // TrimEnd strips every trailing slash before one is added, so a ClientAddress
                    // of "svc/", "svc//" or "svc" with user "user1" each gives "svc/user1".
                    using (var caller = new DataServiceNotificator(Setting.Setting.Settings.UserName, Setting.Setting.Settings.getPAss() ,
                        Setting.Setting.Settings.ClientAddress.TrimEnd('/') + "/" + Setting.Setting.Settings.UserName,
                        Setting.Setting.Settings.CertificationSerial))
                    {
                        // Unhandled exceptions are appended as text to a file named "garvolix" in
                        // the current directory.
                        AppDomain.CurrentDomain.UnhandledException +=(_ , e) =>
                        {
                            // Locks on the event's sender, so handlers raised on different threads
                            // append to the file one at a time.
                            lock (_)
                            {
                                System.IO.File.AppendAllText("garvolix",e.ExceptionObject.ToString());
                            }
                        };
                        // The helper is registered before the form runs, so notifications arriving
                        // during Application.Run reach it.
                        caller.Notified.Add((BrinoDor.DataServiceNotificatorInterface) gatherer);
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        // Run blocks until MainForm closes; only then does the using block dispose
                        // the notificator.
                        Application.Run(new MainForm(gatherer));
                    }
                }
                else if (args[0] == "MesssageConsumer" && !MainWindowRuns())
                {
                    var gatherer = new HsmHelper(Setting.Setting.Settings.ClientJobName ,Setting.Setting.Settings.AgentPoolName,
                        new ObjectContextProvider(false) );

                    gatherer.JobDone += (sender, eventArgs) =>
                    {
                        
                    };

                    AppDomain.CurrentDomain.UnhandledException += (_ , e) =>
                    {
                        lock (_)
                        {
                            System.IO.File.AppendAllText("garvolix",e.ExceptionObject.ToString());
                        }
                    };
                    using (var caller = new DataServiceNotificator(Setting.Setting.Settings.UserName, Setting.Setting.Settings.getPAss(),
                        Setting.Setting.Settings.GetNotificationAddress(false), Setting.Setting.Settings.CertificationSerial))
                    {
                        caller.Notified.Add(gatherer);
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new Form2(gatherer));
                    }
                }
                else
                {
                    // Blocks until any other forwarding process releases the slot; the finally
                    // block releases it even when mapping or writing throws.
                    _mutex.WaitOne();
                    try
                    {
                        if (args[0] == @"Search")
                        {
                            // Search sends the caller's current directory as its second value, so
                            // the running instance learns where the search was started.
                            args = new[] {args[0], System.IO.Directory.GetCurrentDirectory()};
                        }
                        else if (args[0] == "MesssageConsumer")
                        {
                            // Reaching here with MesssageConsumer means the main window already
                            // runs, so only an empty second value is sent.
                            args = new[] {args[0], ""};
                        }
                        var nBytes = 1024;
                        // Returns a zero handle when no process has created the mapping, which
                        // raises a Win32Exception shown by the outer message box.
                        var hMapFile = OpenFileMapping(FileMapAccess.FileMapAllAccess, false, "Local\\jj1\0");
                        if (hMapFile == IntPtr.Zero)
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                        var pBuf = MapViewOfFile(hMapFile, FileMapAccess.FileMapAllAccess, 0,
                            0, (UIntPtr)nBytes);
                        if (pBuf == IntPtr.Zero)
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                        
                        // The text is read up to its first null character; a sender waits until
                        // the receiver has emptied the buffer, so it never overwrites an unread
                        // line.
                        SpinWait.SpinUntil(() => Marshal.PtrToStringAuto(pBuf) == "");
                        
                        // For "Search" in D:\work this is "Search" "D:\work" followed by CRLF: 20
                        // characters, 40 bytes in UTF-16. A single argument other than the two
                        // above throws at args[1] and ends in the message box.
                        var args1 = "\"" + args[0] + "\" \"" + args[1] + "\"\r\n";
                        var byData = Encoding.Unicode.GetBytes(args1);
                        
                        Marshal.Copy(byData,0,pBuf,byData.Length);
                            
                        // Only this process's view and handle are released; the mapping itself
                        // stays while its creating process holds it.
                        UnmapViewOfFile(pBuf);
                        CloseHandle(hMapFile);

                    }
                    finally
                    {
                        _mutex.Release();
                    }
                }
                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>The main window runs while the shared buffer it creates, Local\jj1, exists.</summary>
        private static bool MainWindowRuns()
        {
            // The handle is opened only to test whether the mapping exists and is closed at once.
            var hMapFile = OpenFileMapping(FileMapAccess.FileMapAllAccess, false, "Local\\jj1\0");
            if (hMapFile == IntPtr.Zero)
                return false;
            CloseHandle(hMapFile);
            return true;
        }
        
    }
}
