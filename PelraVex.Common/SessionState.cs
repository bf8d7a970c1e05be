using System.IO;
using DwrUtility;

namespace PelraVex.Common
{
    /// <summary>
    /// The stored login kept in the Setting file.
    /// </summary>
    internal static class SessionState
    {
        /// <summary>
        /// True when the Setting file is in the folder rts; machineCode is this machine's code.
        /// </summary>
        internal static bool A(string rts, out string machineCode)
        {
            machineCode = MessageCodes.A;
            return File.Exists(string.Format(DatabaseSettings.Wd, rts));
        }

        /// <summary>
        /// The Setting file's password, bound to this machine.
        /// </summary>
        internal static string B => MessageCodes.A.ToMd5();

        /// <summary>
        /// True once a stored login is restored.
        /// </summary>
        internal static bool C { get; set; }
    }
}
