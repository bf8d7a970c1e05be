using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using DwrUtility;

using PelraVex.Model;

namespace PelraVex.Common
{
    internal class FileChecksum
    {
        internal static bool TryHashFiles(string ph, out string m)
        {
            // Names are sorted so the combined hash does not depend on their listed order.
            List<string> filePaths = CryptoSettings.Na.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).OrderBy(p => p).Select(p => $"{ph.TrimEndSlash()}/{p}").ToList();

            List<string> filePathNos = filePaths.Where(p => !System.IO.File.Exists(p)).ToList();

            // Any missing file fails the check and m lists the missing paths, separated by
            // semicolons.
            if (filePathNos.Count > 0) { m = string.Join(";", filePathNos); return false; }

            // The lowercase per-file MD5 values are joined and hashed again, so changing any file
            // changes m.
            string s = string.Join(";", filePaths.Select(p => p.ToFileMd5().ToLower()).ToList());

            m = s.ToMd5(); return true;
        }

        internal static string PackageList { get; set; }

        internal static bool IsReady { get; set; } = false;
    }

    internal class StartupValidator
    {
		internal static bool Validate() => SystemInfo.SetStaticField(CryptoSettings.Iq, CryptoSettings.Pt, CryptoSettings.Ml, CryptoSettings.Pi);
    }
}
