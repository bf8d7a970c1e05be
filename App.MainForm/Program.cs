using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using DwrUtility;
using PelraVex.Common;
using PelraVex.Handle;

namespace App.MainForm
{
    static class Program
    {
        /// <summary>
        /// With a folder as its argument, creates a site from that folder and exits with 0 when it
        /// did; without one, opens the main window.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Runs before either mode, so a second copy exits even when given a folder.
            WindowUtils.ExitIfDuplicateRunning();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length == 0)
            {
                Application.Run(new MainWindow());
                return 0;
            }

            // Constructed only for what its constructor does. The instance is not kept.
            new Bootstrapper();
            var done = new ManualResetEvent(false);
            var ok = false;
            var bw = new BackgroundWorker();
            bw.DoWork += (s, e) => e.Result = ExportRunner.RunExport(e.ToArgumentString());
            bw.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null)
                {
                    Logger.Log(e.Error.Message, e.Error);
                }
                else
                {
                    // An error leaves ok false, so the exit code is 1.
                    ok = (bool)e.Result;
                }
                done.Set();
            };
            bw.RunWorkerAsync(string.Join(" ", args));
            // ok is written by the completion handler before it sets the event, so it is read only
            // after the work has finished.
            done.WaitOne();
            return ok ? 0 : 1;
        }
    }
}
