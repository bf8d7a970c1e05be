using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace PelraVex.Common
{
    /// <summary>
    /// The licence server addresses and request paths.
    /// </summary>
    internal static class DataSourceList
    {
        /// <summary>
        /// The addresses from the LicenceServers setting in App.config, comma separated.
        /// </summary>
        internal static List<string> GetB3 => (ConfigurationManager.AppSettings["LicenceServers"] ?? "")
            .Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();

        internal static string B() => "/" + nameof(B);

        internal static string GetC1() => "/" + nameof(GetC1);

        internal static string GetC2() => "/" + nameof(GetC2);
    }
}
