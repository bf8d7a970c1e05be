/*
 * Activates a window, ends the process when another copy seems to be running, and turns off WOW64
 * file system redirection; the methods share no state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PelraVex.Common
{
    class WindowUtils
    {
        /// <summary>
        /// 窗口激活
        /// </summary>
        /// <param name="hWnd">主窗口的handle</param>
        internal static void BringToFront(IntPtr hWnd)
        {
            try
            {
                // The call returns at once, and about 200 ms later a thread pool thread asks
                // Windows to bring hWnd to the front.
                Task.Run(() => { 
                    System.Threading.Thread.Sleep(200);
                    NativeMethods.SetForegroundWindow(hWnd); 
                });
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// 检查已经运行的进程
        /// </summary>
        internal static void ExitIfDuplicateRunning()
        {
            try
            {
                var current = System.Diagnostics.Process.GetCurrentProcess();
                var processes = System.Diagnostics.Process.GetProcessesByName(current.ProcessName);
                // A process counts only if it has the same name but another Id, priority boost is
                // on and its class is not BelowNormal; with two other copies, one of them
                // BelowNormal, the count is 1.
                int count = processes.Count(p => p.Id != current.Id && p.PriorityBoostEnabled && !(p.PriorityClass == System.Diagnostics.ProcessPriorityClass.BelowNormal));
                if (count > 0)
                {
                    Exit();
                } 
            }
            catch (Exception ex)
            {
                // Reading another process's properties can throw, and that also ends this process
                // with exit code 1.
                Exit();
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private static void Exit()
        {
            Environment.Exit(1);
        }

        /// <summary>
        /// 64位关闭其内置重定向
        /// </summary>
        internal static void DisableFsRedirection()
        {
            System.IntPtr ptr = System.IntPtr.Zero;
            NativeMethods.Wow64DisableWow64FsRedirection(ref ptr);
        }
    }
}
