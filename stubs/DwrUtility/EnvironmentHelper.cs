// Stand-in for the maker's DwrUtility library (not available): the system folder, which here is the IIS stand-in's system folder (IIS_STANDIN_DIR, else ~/iis-standin).
using System;
using System.IO;

namespace DwrUtility
{
    public static class EnvironmentHelper
    {
        public static string GetSystemDir()
        {
            var dir = Environment.GetEnvironmentVariable("IIS_STANDIN_DIR");
            if (!string.IsNullOrWhiteSpace(dir)) return dir;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "iis-standin");
        }
    }
}
