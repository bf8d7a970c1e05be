/*
 * Wires the import form: the folder box starts from a path built on AppConfig.Rt, the folder
 * picker is always attached, and the backup, file and restore controls are wired only when
 * SessionState.C is true. Backup and restore each run on a BackgroundWorker whose DoWork reaches
 * the UI only through ReportProgress codes: 10 appends a log line, 15 also sets the restore button
 * text, 20 appends and shows a warning, and 90 reports completion. RestoreBackup applies the
 * strategy chosen in cbxList, either rebuilding IIS from a packaged archive or merging pool and
 * site XML into the current server.
 */
using DwrUtility;
using Microsoft.Web.Administration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PelraVex.Common;
using PelraVex.Handle;
using PelraVex.Model;

namespace App.MainForm
{
    class ImportPanelBinder
    {
        /// <summary>
        /// Each call adds one more handler to every button, so this must run only once per form or
        /// each click would run its work again.
        /// </summary>
        internal static void BindEvents(ImportForm self)
        {
            self.tbxDir.Text = string.Format(Strings.Km, AppConfig.Rt);
            //选择目录
            self.btnSelDir.Click += (s, e) =>
            {
                FormHelper.SelectFolder(self.tbxDir);
            };
            // When this returns, only the folder picker works; the backup, file and restore
            // buttons get no handlers and cbxList is never filled.
            if (!SessionState.C)
            {
                return;
            }
            //备份网站
            self.btnBak.Click += (s1, e1) =>
            {
                // When GlobalState.IsDebug is false the user gets a message and no worker is started.
                if (!GlobalState.IsDebug)
                {
                    FormHelper.Message(self.ParentForm, DatabaseSettings.Lr, 5000);
                    return;
                }
                // The path is read here on the UI thread and captured by DoWork, because the
                // worker thread must not read controls.
                string dir = self.tbxDir.Text.Trim();
                // Creation errors are swallowed; the Exists check below decides whether the folder
                // can be used, which also covers an empty path or a folder that already exists.
                try
                {
                    System.IO.Directory.CreateDirectory(dir);
                }
                catch (Exception)
                {
                }
                if (!System.IO.Directory.Exists(dir))
                {
                    FormHelper.Message(self.ParentForm, Strings.Oa, 500);
                    self.tbxDir.Focus();
                    return;
                }

                // The caption is kept for RunWorkerCompleted to restore, and the button stays
                // disabled while the worker runs so a second backup cannot start.
                var @default = self.btnBak.Text;
                self.btnBak.Text = Strings.Ne;
                self.btnBak.Enabled = false;
                var bgw = new BackgroundWorker() { WorkerReportsProgress = true };
                bgw.DoWork += (s, e) =>
                {
                    string text, file;
                    // Sends code 10 with the error text on failure or code 20 with the created
                    // file path on success; ProgressChanged shows them on the UI thread.
                    if (!FormHelper.BackupSites(dir, out text, out file))
                    {
                        bgw.ReportProgress(10, text);
                        return;
                    }

                    bgw.ReportProgress(20, file);
                };
                bgw.ProgressChanged += (s, e) =>
                {
                    if (e.ProgressPercentage == 10)
                    {
                        FormHelper.Message(self.ParentForm, (string)e.UserState, 3000);
                    }
                    else if (e.ProgressPercentage == 20)
                    {
                        FormHelper.Success(self.ParentForm, Strings.Va, 1000);
                        ProcessHelper.OpenDirSelectFile((string)e.UserState);
                    }
                };
                // Runs after DoWork ends, even when it throws, so the button is re-enabled on
                // every outcome.
                bgw.RunWorkerCompleted += (s, e) =>
                {
                    self.btnBak.Text = @default;
                    self.btnBak.Enabled = true;
                };
                bgw.RunWorkerAsync();
            };
            //导入网站
            //选择文件
            self.btnSelFile.Click += (s, e) =>
            {
                FormHelper.SelectFile(self.tbxFile, self.tbxDir.Text, Strings.Ur, Strings.Wx, null);
            };
            ComboBoxExtensions.SetRestoreStrategies(self.cbxList);
            self.btnBack.Click += (s, e) =>
            {
                self.tbxMsg.Text = "";
                string file = self.tbxFile.Text.Trim();
                // CheckRestoreFile validates the backup file path. On failure, err holds the text shown to the
                // user.
                if (!FormHelper.CheckRestoreFile(file, out string err))
                {
                    FormHelper.Message(self.ParentForm, err, 1000);
                    self.tbxFile.Focus();
                    return;
                }
                // The values come from SetRestoreStrategies, where "0" is the placeholder entry,
                // so the list is dropped open to make the user choose.
                int refreshStrategy = self.cbxList.SelectedValue.ToString().ToInt();
                if (refreshStrategy == 0)
                {
                    FormHelper.Message(self.ParentForm, Strings.Du, 2000);
                    self.cbxList.DroppedDown = true;
                    return;
                }

                // BlobPart carries the strategy in Number and the file path in Text into the
                // worker as its argument, and is later passed to ApplyPackageUpdate.
                var obj = new BlobPart() { Number = refreshStrategy, Text = file };
                RestoreBackup(self, obj);
            };
        }

        #region 方法

        /// <summary>
        /// DoWork reads only its BlobPart argument and never touches controls, so every UI change
        /// in a restore happens in ProgressChanged.
        /// </summary>
        static void RestoreBackup(ImportForm self, BlobPart obj)
        {
            // Code 15 messages overwrite the button text during the run, and RunWorkerCompleted
            // puts this saved caption back.
            var txt = self.btnBack.Text;
            self.btnBack.Text = Strings.Ny;
            self.btnBack.Enabled = false;
            var bgw = new BackgroundWorker() { WorkerReportsProgress = true };
            bgw.DoWork += (s, e) =>
            {
                var param = (BlobPart)e.Argument;
                var snapshot = new SiteService().LoadArchiveModel(param.Text, out string err);
                // A null snapshot or a null BlobRecord both end up in the err branch.
                var model = snapshot?.Blob;
                if (model == null)
                {
                    bgw.ReportProgress(20, err);
                    return;
                }

                // Header and Body are compressed blocks that are decompressed further down. An empty block
                // means the backup cannot be used.
                if (model.Header == null || model.Header.Length == 0 || model.Body == null || model.Body.Length == 0)
                {
                    bgw.ReportProgress(20, Strings.Dj);
                    return;
                }

                // Calls BackupManager.RestoreBackup with the given value. A failure is logged and reported, and the
                // worker carries on.
                Action<string> rollBack = str =>
                {
                    bgw.ReportProgress(15, Strings.Qq);
                    if (!BackupManager.RestoreBackup(str, out string restoreErr))
                    {
                        bgw.ReportProgress(10, restoreErr);
                        Logger.Log(restoreErr);
                    }

                    // This message is reported after the restore attempt whether it succeeded or
                    // not.
                    bgw.ReportProgress(10, Strings.Lj);
                };

                // Strategy 4 wipes IIS and restores from the packaged archive in model.Checksum. It
                // returns before the merge path below.
                if (param.Number == 4)
                {
                    // Steps in this branch, in order: safety backup, clear every site, write
                    // model.Checksum to a temporary file, extract it, restore the backup named
                    // model.FileName, delete both backups, then save the package record.
                    bgw.ReportProgress(10, Strings.Pw);
                    // safetyBackup comes from CreateBackup. Every later failure in this branch passes it to
                    // rollBack.
                    if (!BackupManager.CreateBackup(out string safetyBackup, out err))
                    {
                        // rollBack still runs here with whatever safetyBackup holds, even though
                        // CreateBackup failed.
                        bgw.ReportProgress(20, err);
                        bgw.ReportProgress(10, Strings.Ax);
                        rollBack(safetyBackup);
                        return;
                    }

                    bgw.ReportProgress(10, Strings.Ub);
                    if (!new SiteService().ClearAllSites(out err))
                    {
                        //还原失败
                        bgw.ReportProgress(20, err);
                        bgw.ReportProgress(10, Strings.Ub);
                        rollBack(safetyBackup);
                        return;
                    }

                    // Each run writes to a new Guid file name under the Logs folder of
                    // AppConfig.Rt, so an earlier file is never reused.
                    var file = $@"{AppConfig.Rt}\Logs\{Guid.NewGuid()}";
                    System.IO.File.WriteAllBytes(file, model.Checksum);
                    // If the file is missing, the branch returns with nothing reported and no
                    // rollback.
                    if (System.IO.File.Exists(file))
                    {
                        string tempDir = string.Format(Strings.Th, EnvironmentHelper.GetSystemDir(), model.FileName);
                        bgw.ReportProgress(10, Strings.Qc);
                        // A DeleteBackup failure here is only logged. The restore goes on regardless.
                        if (!BackupManager.DeleteBackup(model.FileName, out err))
                        {
                            bgw.ReportProgress(10, Strings.Ip);
                            Logger.Log(err + ":" + safetyBackup);
                        }
                        // Called before extracting into tempDir, whose path is built from
                        // EnvironmentHelper.GetSystemDir().
                        Wow64Redirection.Disable();
                        bgw.ReportProgress(10, Strings.Rm);
                        bool flag = ZipHelper.Decompression(file, tempDir, out err);
                        // The temporary archive is deleted before flag is checked, so it is
                        // removed on both outcomes.
                        FileHelper.DeleteFile(file, true);
                        if (!flag)
                        {
                            bgw.ReportProgress(10, err);
                            bgw.ReportProgress(10, Strings.Yc);
                            rollBack(safetyBackup);
                            return;
                        }

                        if (!System.IO.Directory.Exists(tempDir))
                        {
                            bgw.ReportProgress(10, Strings.Bp);
                            rollBack(safetyBackup);
                            return;
                        }

                        bgw.ReportProgress(10, Strings.Ma);
                        // Here rollBack does the actual restore: it restores the backup named
                        // model.FileName that was just extracted, and its code 15 message also
                        // shows on the button.
                        rollBack(model.FileName);
                        bgw.ReportProgress(10, Strings.Md);
                        bgw.ReportProgress(10, Strings.Kb);
                        if (!BackupManager.DeleteBackup(safetyBackup, out err))
                        {
                            bgw.ReportProgress(10, Strings.Ss);
                            Logger.Log(err + ":" + safetyBackup);
                        }
                        if (!BackupManager.DeleteBackup(model.FileName, out err))
                        {
                            bgw.ReportProgress(10, Strings.Gx);
                            Logger.Log(err + ":" + model.FileName);
                        }
                        // On success, code 90 is sent with no state, so ProgressChanged shows
                        // Strings.If instead of pool and site counts.
                        if (new SiteService().ApplyPackageUpdate(param, snapshot, out err))
                        {
                            bgw.ReportProgress(90);
                        }
                        else
                        {
                            bgw.ReportProgress(20, err);
                        }
                    }
                    return;
                }

                // poolXml holds the application pool data and siteXml holds the site data. Strategy 2 and
                // strategy 3 rewrite these before import.
                var poolXml = Encoding.UTF8.GetString(CompressHelper.Decompress(model.Header));
                var siteXml = Encoding.UTF8.GetString(CompressHelper.Decompress(model.Body));
                // Strategy 2 skips clashes: RenamePools and RenameSites get the existing pool and site names and
                // return the lists they changed, which are reported.
                if (param.Number == 2)
                {
                    //应用程序池
                    using ServerManager sm = new ServerManager();
                    List<string> appPools = sm.ApplicationPools.Select(p => p.Name).Distinct().ToList();
                    List<string> appPools2;
                    poolXml = BackupManager.RenamePools(poolXml, appPools, out appPools2);
                    // The message is sent even when appPools2 is empty, with an empty joined list.
                    bgw.ReportProgress(10, string.Format(Strings.Lg, string.Join("、", appPools2)));
                    //网站
                    List<string> sites = sm.Sites.Select(p => p.Name).Distinct().ToList();
                    List<string> sites2;
                    siteXml = BackupManager.RenameSites(siteXml, sites, out sites2);
                    bgw.ReportProgress(10, string.Format(Strings.Mx, string.Join("、", sites2)));
                }
                else if (param.Number == 3)
                {
                    //覆盖现有的冲突
                    using ServerManager sm = new ServerManager();
                    // Strategy 3 removes only clashing sites; pools are kept, and the imported
                    // pools are renamed against the existing names.
                    List<string> sites = sm.Sites.Select(p => p.Name).Distinct().ToList();
                    // The match below compares ToLower forms and keeps the server's spelling, so
                    // existing "Web" and imported "web" put "Web" on the delete list.
                    List<string> addSites = BackupManager.GetSiteNames(siteXml);
                    //取出与现有重复的网站
                    var adds = sites.Join(addSites, p => p.ToLower(), p => p.ToLower(), (p, q) => p).ToList();
                    // A failed delete ends the worker with a code 20 message before anything is
                    // imported.
                    if (new SiteService().DeleteSites(adds, out string err2, false))
                    {
                        //应用程序池
                        List<string> appPools = sm.ApplicationPools.Select(p => p.Name).Distinct().ToList();
                        poolXml = BackupManager.RenamePools(poolXml, appPools, out List<string> appPools2);
                        bgw.ReportProgress(10, string.Format(Strings.Wc, string.Join("、", appPools2)));
                    }
                    else
                    {
                        Logger.Log(err2);
                        bgw.ReportProgress(20, err2);
                        return;
                    }
                }

                //导入的应用程序池数,导入的网站数
                int poolCount = BackupManager.GetPools(poolXml).Count, siteCount = BackupManager.GetSites(siteXml).Count;
                // Strategy 1 reaches this point with the XML unchanged. The counts come from the
                // XML as rewritten above; with zero pools and zero sites the import is skipped and
                // only ApplyPackageUpdate runs.
                if (poolCount > 0 || siteCount > 0)
                {
                    // Removes the backup that AddPoolsAndSites made and reports a failed delete;
                    // it writes to the outer err variable.
                    Action<string> deleteBackup = n =>
                    {
                        bgw.ReportProgress(10, Strings.Kb);
                        if (!BackupManager.DeleteBackup(n, out err))
                        {
                            bgw.ReportProgress(10, Strings.Ss);
                            Logger.Log(err + ":" + n);
                        }
                    };
                    // Lets AddPoolsAndSites send its own progress lines as code 10 messages.
                    Action<string> report = p =>
                    {
                        bgw.ReportProgress(10, p);
                    };
                    // On failure, backupName still goes to rollBack and to deleteBackup, so cleanup uses
                    // whatever value AddPoolsAndSites returned.
                    if (!BackupManager.AddPoolsAndSites(poolXml, siteXml, out string addErr, report, out string backupName))
                    {
                        //还原失败,清空IIS工作目录
                        bgw.ReportProgress(20, addErr);
                        rollBack(backupName);
                        deleteBackup(backupName);
                        bgw.ReportProgress(10, Strings.Ki);
                        return;
                    }

                    // deleteBackup is run on success as well, with the backup name returned by AddPoolsAndSites.
                    deleteBackup(backupName);
                }

                //保存数据库
                if (new SiteService().ApplyPackageUpdate(param, snapshot, out string err3))
                {
                    // Sends 90 with the pool count as Key and the site count as Value.
                    bgw.ReportProgress(90, new KeyValue<int, int>() { Key = poolCount, Value = siteCount });
                }
                else
                {
                    bgw.ReportProgress(20, err3);
                }
            };
            // Runs on the UI thread that started the worker, so controls can be changed here; only
            // codes 10, 15, 20 and 90 are handled, and any other code is ignored.
            bgw.ProgressChanged += (s, e) =>
            {
                if (e.ProgressPercentage == 10)
                {
                    AppendMessage(self, (string)e.UserState);
                }
                else if (e.ProgressPercentage == 15)
                {
                    AppendMessage(self, (string)e.UserState);
                    self.btnBack.Text = (string)e.UserState;
                }
                else if (e.ProgressPercentage == 20)
                {
                    AppendMessage(self, (string)e.UserState);
                    // The box is modal on the UI thread, while the worker keeps running and
                    // queuing further messages.
                    MessageBox.Show((string)e.UserState, Strings.Jf, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else if (e.ProgressPercentage == 90)
                {
                    string text2;
                    // A null state comes from the strategy 4 path; the merge path sends a
                    // KeyValue, so Key 2 and Value 3 put 2 pools and 3 sites into Strings.Us.
                    if (e.UserState == null)
                    {
                        text2 = Strings.If;
                    }
                    else
                    {
                        KeyValue<int, int> keyValue = (KeyValue<int, int>)e.UserState;
                        text2 = string.Format(Strings.Us, keyValue.Key, keyValue.Value);
                    }

                    AppendMessage(self, text2);
                    FormHelper.Success(self.ParentForm, text2, 2000);
                }
            };
            bgw.RunWorkerCompleted += (s, e) =>
            {
                // Runs after every outcome, including an exception thrown in DoWork.
                self.btnBack.Enabled = true;
                self.btnBack.Text = txt;
            };
            bgw.RunWorkerAsync(obj);
        }

        /// <summary>
        /// Blank messages are skipped. Otherwise the message gets the current time through
        /// Strings.Vs and goes on a new line, or replaces the text when the box holds only
        /// whitespace.
        /// </summary>
        static void AppendMessage(ImportForm self, string msg)
        {
            if (msg.IsWhiteSpace())
            {
                return;
            }
            msg = string.Format(Strings.Vs, DateTime.Now, msg);
            var str = self.tbxMsg.Text.TrimEndSlash();
            self.tbxMsg.Text = str.IsWhiteSpace() ? msg : str + "\r\n" + msg;
        }

        #endregion
    }
}
