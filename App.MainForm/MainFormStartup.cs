/*
 * Runs the main window's startup. It creates a Bootstrapper, then starts a background worker that
 * loads the session while the UI thread updates the window title and shows a progress form.
 * Finally it reads a stored setting from a password-protected LiteDB file. The worker reports
 * progress 10 first, 90 only in debug mode, and 80 only when the session load succeeds, and the UI
 * handler maps each value to one action. The password comes from SessionState.B. The stored
 * setting fills GlobalState and sets SessionState.C only when its record matches the value from
 * SessionState.A.
 */
using DwrUtility;
using LiteDB;
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;
using PelraVex.Model;
using System.ComponentModel;
using Microsoft.Web.Administration;
using PelraVex.Handle;
using PelraVex.Common;

namespace App.MainForm
{
    class MainFormStartup
    {
        static string LoadingTitle
        {
            get
            {
                return string.Format(Strings.My, AppConfig.R);
            }
        }
        static string DebugTitle
        {
            get
            {
                return string.Format(Strings.Hm, LoadingTitle);
            }
        }
        /// <summary>
        /// The order matters: the Bootstrapper exists before the worker starts, and the stored
        /// setting is loaded last, using the password that StartLoading returns.
        /// </summary>
        internal static void RunStartup(MainWindow self)
        {
            new Bootstrapper();

            var password = StartLoading(self);

            LoadStoredSetting(password);
        }
        /// <summary>
        /// 进度条
        /// </summary>
        /// <param name="self"></param>
        static string StartLoading(MainWindow self)
        {
            BackgroundWorker bw = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
            };
            bw.DoWork += (s, e) =>
            {
                bw.ReportProgress(10);

                // Blocks the worker until every task in GlobalState.PendingTask finishes, so the session load
                // never starts before them.
                Task.WaitAll(GlobalState.PendingTask);

                if (GlobalState.IsDebug)
                {
                    bw.ReportProgress(90);
                }

                bool b1 = new SessionLoader().A1(out DateRange cv1);

                if (b1)
                {
                    bw.ReportProgress(80, cv1);
                }

                e.Result = b1;
            };
            bw.ProgressChanged += (s, e) =>
            {
                if (e.ProgressPercentage == 10)
                {
                    self.Text = LoadingTitle;
                }

                if (e.ProgressPercentage == 90)
                {
                    self.Text = DebugTitle;
                }

                if (e.ProgressPercentage == 80)
                {
                    FormHelper.ShowInside(self, new ProgressForm(true));
                }
            };

            bw.RunWorkerCompleted += (s, e) =>
            {
                // An error or a null result selects style 1; any result, true or false, selects 2.
                int style = e.Error != null || e.Result == null ? 1 : 2;
                Notifier.Show(Strings.Kf, Strings.Im, Strings.Nq, style);
            };

            // RunWorkerAsync returns at once, so the value below is read while the worker may
            // still be running.
            bw.RunWorkerAsync();

            return SessionState.B;
        }

        /// <summary>
        /// Returns early with nothing changed on a blank password, a missing file, a missing or
        /// blank record, a failed or blank SessionState.A result, or a label mismatch; any
        /// exception is caught and ignored.
        /// </summary>
        static void LoadStoredSetting(string s)
        {
            if (s.IsWhiteSpace())
            {
                return;
            }
            string ad = string.Format(DatabaseSettings.Wd, AppConfig.Rts);
            if (!File.Exists(ad))
            {
                return;
            }

            try
            {
            LiteDatabase ldb = new LiteDatabase(new ConnectionString { Filename = ad, Password = s });
            using (ldb)
            {
                var cl = ldb.GetCollection<LogEntry>(DatabaseSettings.Wi);
                // Only the record with id 1 is consulted.
                var wt = cl.FindById(1);
                if (wt == null)
                {
                    return;
                }

                if (wt.Label.IsWhiteSpace())
                {
                    return;
                }

                var r = SessionState.A(AppConfig.Rts, out string mc);

                if (r == false)
                {
                    return;
                }
                if (mc.IsWhiteSpace())
                {
                    return;
                }

                // The stored label must match the value from SessionState.A for the same
                // AppConfig.Rts before any global state changes.
                if (!(wt.Label.IsEquals(mc)))
                {
                    return;
                }

                GlobalState.StartTicks = wt.Value;
                GlobalState.CurrentUser = wt.Label;
                SessionState.C = true;
            }
        }catch
            {
            }
        }
    }
}
