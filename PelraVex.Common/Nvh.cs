using PelraVex.Model;

namespace PelraVex.Common
{
    /// <summary>
    /// Records the outcome of a licence check.
    /// </summary>
    internal static class Nvh
    {
        /// <summary>
        /// b is true when the check failed or got no answer.
        /// </summary>
        internal static void Ini(bool b)
        {
            GlobalState.IsLoggedIn = !b;
        }
    }

    /// <summary>
    /// The server's time.
    /// </summary>
    internal static class Svh
    {
        internal static void A(long ticks)
        {
            GlobalState.StartTicks = ticks;
        }
    }

    /// <summary>
    /// The last error that the licence server reported.
    /// </summary>
    internal static class E
    {
        internal static string G18 { get; set; }
    }

    /// <summary>
    /// Temporary work before a restore.
    /// </summary>
    internal static class Wow64Redirection
    {
        /// <summary>
        /// Turns off WOW64 file-system redirection where Windows applies it: a 32-bit process on a
        /// 64-bit system.
        /// </summary>
        internal static void Disable()
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT && System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
            {
                WindowUtils.DisableFsRedirection();
            }
        }
    }
}
