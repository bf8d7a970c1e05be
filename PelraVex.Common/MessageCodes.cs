using System;
using DwrUtility;

namespace PelraVex.Common
{
    /// <summary>
    /// Codes that identify this machine.
    /// </summary>
    internal static class MessageCodes
    {
        /// <summary>
        /// This machine's code: the MD5 of its name and processor count, the same on every run.
        /// </summary>
        internal static string A { get; } = (Environment.MachineName + Environment.ProcessorCount).ToMd5();
    }
}
