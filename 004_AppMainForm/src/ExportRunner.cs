using DwrUtility;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PelraVex.Common;
using PelraVex.Handle;
using PelraVex.Model;

namespace App.MainForm
{
    class ExportRunner
    {
        #region 进入试用

        /// <summary>
        /// 进入试用
        /// </summary>
        internal static bool RunExport(string dir)
        {
            // Returns false without any call when the directory is blank or does not exist.
            if (dir.IsWhiteSpace() || !Directory.Exists(dir))
            {
                ErrorLog.Log(Strings.Gr, null);
                return false;
            }

            if (SiteAllocator.TryAllocateSite(Strings.Ah, out string ver, out int expireDay, out string err))
            {
                var flag = false;
                // Blocks until the tasks in A12 finish, because the checks below read the AppModel
                // values they fill.
                Task.WaitAll(AppModel.A12);
                // Any A10 value other than Ns.I ends the run with false and nothing logged.
                if (AppModel.A10 == Ns.I)
                {
                    if (!AppModel.A15)
                    {
                        var arr1 = AppModel.A8;
                        var arr2 = AppModel.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                        flag = arr1[Ns.W + Ns.E].Substring(Ns.U, Ns.I) == arr2[Ns.W].Id.ToString().Substring(Ns.P, Ns.I);
                    }
                }
                else
                {
                    return false;
                }
                // When flag is false the method returns false without logging, and nothing is
                // written or started.
                if (!flag)
                {
                    return flag;
                }

                // A failure from Asr is only logged. The expiry file and the process start still
                // happen.
                if (!new Svb().Asr(ver, dir, expireDay, "", AppConfig.C1, out err))
                {
                    ErrorLog.Log(Strings.Id + err);
                }
                if (new Cfb().Get().E)
                {
                    var expireFileContent = string.Format(Strings.Gk, expireDay);
                    File.WriteAllText(string.Format(Strings.Gp, dir, expireDay), expireFileContent, Encoding.UTF8);
                }

                Process.Start(string.Format(Strings.Ys, expireDay));
                return true;
            }

            ErrorLog.Log(Strings.Nj + err);
            return false;
        }

        #endregion
    }
}
