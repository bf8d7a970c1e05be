// Stand-in for IIS's Microsoft.Web.Administration (IIS cannot run here): ServerManager, which loads and saves applicationHost.config, and per-site Configuration.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public sealed class ServerManager : IDisposable
    {
        private readonly XDocument document;

        public ServerManager()
        {
            document = File.Exists(ConfigPath) ? XDocument.Load(ConfigPath) : new XDocument();
            if (document.Root == null) document.Add(new XElement("configuration"));
            var host = ConfigurationElement.Child(document.Root, "system.applicationHost");
            ApplicationPools = new ApplicationPoolCollection(ConfigurationElement.Child(host, "applicationPools"));
            Sites = new SiteCollection(ConfigurationElement.Child(host, "sites"));
        }

        public SiteCollection Sites { get; }

        public ApplicationPoolCollection ApplicationPools { get; }

        public void CommitChanges() => Save(document);

        /// <summary>The document is read whole and the file closed at once, so there is nothing to release.</summary>
        public void Dispose()
        {
        }

        public Configuration GetWebConfiguration(string siteName) => new Configuration(document.Root, siteName);

        /// <summary>
        /// Read from IIS_STANDIN_DIR or the user profile, unlike IIS, which reads
        /// applicationHost.config under the system's inetsrv\config folder.
        /// </summary>
        internal static string ConfigPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("IIS_STANDIN_DIR");
                if (string.IsNullOrWhiteSpace(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "iis-standin");
                return Path.Combine(dir, "inetsrv", "config", "applicationHost.config");
            }
        }

        internal static void Save(XDocument doc)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            doc.Save(ConfigPath);
        }

        /// <summary>Sets serverAutoStart on the site with this id in the file on disk, if it is there.</summary>
        internal static void WriteAutoStart(long id, string value)
        {
            if (!File.Exists(ConfigPath)) return;
            var doc = XDocument.Load(ConfigPath);
            var site = doc.Root?.Element("system.applicationHost")?.Element("sites")?.Elements("site")
                .FirstOrDefault(e => (string)e.Attribute("id") == id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (site == null) return;
            site.SetAttributeValue("serverAutoStart", value);
            Save(doc);
        }
    }

    public class Configuration
    {
        private readonly XElement root;
        private readonly string siteName;

        internal Configuration(XElement root, string siteName) { this.root = root; this.siteName = siteName; }

        public ConfigurationSection GetSection(string sectionPath)
        {
            var location = root.Elements("location")
                .FirstOrDefault(e => string.Equals((string)e.Attribute("path"), siteName, StringComparison.OrdinalIgnoreCase));
            if (location == null) root.Add(location = new XElement("location", new XAttribute("path", siteName ?? "")));
            var element = location;
            foreach (var part in sectionPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                element = ConfigurationElement.Child(element, part);
            return new ConfigurationSection(element);
        }
    }
}
