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
                Logger.Log(Strings.Gr, null);
                return false;
            }

            if (SiteAllocator.TryAllocateSite(Strings.Ah, out string ver, out int expireDay, out string err))
            {
                var flag = false;
                // Blocks until the tasks in A12 finish, because the checks below read the GlobalState
                // values they fill.
                Task.WaitAll(GlobalState.PendingTask);
                // Any A10 value other than CodeConstants.I ends the run with false and nothing logged.
                if (GlobalState.RefreshSeconds == CodeConstants.I)
                {
                    if (!GlobalState.IsDataEmpty)
                    {
                        var arr1 = GlobalState.ExcludedNames;
                        var arr2 = GlobalState.KeyLabels.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                        flag = arr1[CodeConstants.W + CodeConstants.E].Substring(CodeConstants.U, CodeConstants.I) == arr2[CodeConstants.W].Id.ToString().Substring(CodeConstants.P, CodeConstants.I);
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

                // A failure from CreateSite is only logged. The expiry file and the process start still
                // happen.
                if (!new SiteService().CreateSite(ver, dir, expireDay, "", AppConfig.AllCategoryId, out err))
                {
                    Logger.Log(Strings.Id + err);
                }
                if (new ConfigCache().Get().E)
                {
                    var expireFileContent = string.Format(Strings.Gk, expireDay);
                    File.WriteAllText(string.Format(Strings.Gp, dir, expireDay), expireFileContent, Encoding.UTF8);
                }

                Process.Start(string.Format(Strings.Ys, expireDay));
                return true;
            }

            Logger.Log(Strings.Nj + err);
            return false;
        }

        #endregion
    }
}
