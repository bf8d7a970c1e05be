using System.Runtime.InteropServices;
using PelraVex.Model;

namespace PelraVex.Common
{
    /// <summary>
    /// These are thin P/Invoke declarations for user32 and kernel32. Each one returns the raw Win32
    /// result and throws nothing on failure.
    /// </summary>
    class NativeMethods
    {
        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="hWnd"/>
        /// <param name="cmdShow"/>
        /// <returns/>
        [DllImport("user32.dll")]
        internal static extern bool ShowWindowAsync(System.IntPtr hWnd, int cmdShow);

        /// <summary>
        /// 获取当前前台窗口的handle
        /// </summary>
        /// <returns/>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        internal static extern System.IntPtr GetForegroundWindow();

        /// <summary>
        /// 强制设置前台窗口
        /// </summary>
        /// <param name="hWnd">某进程窗口的handle</param>
        /// <returns/>
        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(System.IntPtr hWnd);

        /// <summary>
        /// 获取指定窗口的设备场景（DC）
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        [DllImport("user32.dll")]
        internal static extern System.IntPtr GetWindowDC(System.IntPtr hWnd);

        /// <summary>
        /// 释放设备场景（DC）供其他应用程序使用
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="hDc">DC的句柄</param>
        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(System.IntPtr hWnd, System.IntPtr hDc);

        /// <summary>发送消息</summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="msg">消息标识符</param>
        /// <param name="wParam">特定于消息的其他信息</param>
        /// <param name="lParam">特定于消息的附加信息</param>
        /// <returns/>
        /// <remarks>发送指定的消息到一个窗口或窗口， 它调用窗口程序直接回调，直到消息已经处理完成才会返回。</remarks>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern System.IntPtr SendMessage(System.Runtime.InteropServices.HandleRef hWnd, int msg, int wParam, ref Pft lParam);

        /// <summary>禁用 Windows 在 64 位平台上文件重定向</summary>
        /// <param name="ptr">指向指针的指针</param>
        /// <returns/>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64DisableWow64FsRedirection(ref System.IntPtr ptr);

        /// <summary>还原 Windows 在 64 位平台上文件重定向</summary>
        /// <param name="ptr">先前获取的指针</param>
        /// <returns/>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(System.IntPtr ptr);
    }
}
