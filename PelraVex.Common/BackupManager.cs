using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DwrUtility;
using Microsoft.Web.Administration;

namespace PelraVex.Common
{
    /// <summary>
    /// IIS configuration backups, kept in IIS's own backup folders under the system folder, and the
    /// pools and sites of a site backup as XML.
    /// </summary>
    internal static class BackupManager
    {
        private static string ConfigFile => Path.Combine(EnvironmentHelper.GetSystemDir(), "inetsrv", "config", "applicationHost.config");

        /// <summary>
        /// The folder of a configuration backup.
        /// </summary>
        internal static string BackupDir(string name) => string.Format(Strings.Th, EnvironmentHelper.GetSystemDir(), name);

        private static string BackupFile(string name) => Path.Combine(BackupDir(name), Path.GetFileName(ConfigFile));

        /// <summary>
        /// Makes a configuration backup named by the time.
        /// </summary>
        internal static bool CreateBackup(out string name, out string err)
        {
            name = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            try
            {
                Directory.CreateDirectory(BackupDir(name));
                if (File.Exists(ConfigFile))
                {
                    File.Copy(ConfigFile, BackupFile(name), true);
                }
                err = null;
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Restores a configuration backup.
        /// </summary>
        internal static bool RestoreBackup(string name, out string err)
        {
            try
            {
                if (name.IsWhiteSpace() || !Directory.Exists(BackupDir(name)))
                {
                    err = string.Format(AppStrings.Tl, name);
                    return false;
                }
                if (File.Exists(BackupFile(name)))
                {
                    File.Copy(BackupFile(name), ConfigFile, true);
                }
                else
                {
                    File.Delete(ConfigFile);
                }
                err = null;
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes a configuration backup; one that is not there counts as deleted.
        /// </summary>
        internal static bool DeleteBackup(string name, out string err)
        {
            try
            {
                if (!name.IsWhiteSpace() && Directory.Exists(BackupDir(name)))
                {
                    Directory.Delete(BackupDir(name), true);
                }
                err = null;
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The application pools as XML.
        /// </summary>
        internal static string Pools(ServerManager sm)
        {
            return new XElement("applicationPools", sm.ApplicationPools.Select(p => new XElement("add",
                new XAttribute("name", p.Name),
                new XAttribute("managedRuntimeVersion", p.ManagedRuntimeVersion ?? ""),
                new XAttribute("managedPipelineMode", p.ManagedPipelineMode)))).ToString();
        }

        /// <summary>
        /// The sites, with their applications, virtual directories and bindings, as XML.
        /// </summary>
        internal static string Sites(ServerManager sm)
        {
            return new XElement("sites", sm.Sites.Select(s => new XElement("site",
                new XAttribute("name", s.Name),
                s.Applications.Select(a => new XElement("application",
                    new XAttribute("path", a.Path),
                    new XAttribute("applicationPool", a.ApplicationPoolName ?? ""),
                    a.VirtualDirectories.Select(v => new XElement("virtualDirectory",
                        new XAttribute("path", v.Path), new XAttribute("physicalPath", v.PhysicalPath ?? ""))))),
                s.Bindings.Select(b => new XElement("binding",
                    new XAttribute("protocol", b.Protocol), new XAttribute("bindingInformation", b.BindingInformation)))))).ToString();
        }

        /// <summary>
        /// The pools in a backup's XML.
        /// </summary>
        internal static List<XElement> GetPools(string xml) => XElement.Parse(xml).Elements("add").ToList();

        /// <summary>
        /// The sites in a backup's XML.
        /// </summary>
        internal static List<XElement> GetSites(string xml) => XElement.Parse(xml).Elements("site").ToList();

        /// <summary>
        /// The site names in a backup's XML.
        /// </summary>
        internal static List<string> GetSiteNames(string xml) => GetSites(xml).Select(p => (string)p.Attribute("name")).ToList();

        /// <summary>
        /// Renames the pools whose names clash with existing ones; renamed holds their new names.
        /// </summary>
        internal static string RenamePools(string xml, List<string> existing, out List<string> renamed) => Rename(xml, "add", existing, out renamed);

        /// <summary>
        /// Renames the sites whose names clash with existing ones; renamed holds their new names.
        /// </summary>
        internal static string RenameSites(string xml, List<string> existing, out List<string> renamed) => Rename(xml, "site", existing, out renamed);

        private static string Rename(string xml, string element, List<string> existing, out List<string> renamed)
        {
            var root = XElement.Parse(xml);
            var names = new List<string>(existing);
            names.AddRange(root.Elements(element).Select(p => (string)p.Attribute("name")));
            renamed = new List<string>();
            foreach (var e in root.Elements(element).Where(p => existing.Exists(n => n.IsEquals((string)p.Attribute("name")))))
            {
                var count = 0;
                string name;
                do
                {
                    name = string.Format(AppStrings.Gh, (string)e.Attribute("name"), ++count);
                } while (names.Exists(n => n.IsEquals(name)));
                e.SetAttributeValue("name", name);
                names.Add(name);
                renamed.Add(name);
            }
            return root.ToString();
        }

        /// <summary>
        /// Makes a safety backup (its name in backupName), then adds the pools and sites to IIS,
        /// reporting each name; a pool that exists is kept. Nothing is committed on a failure.
        /// </summary>
        internal static bool AddPoolsAndSites(string pools, string sites, out string err, Action<string> report, out string backupName)
        {
            if (!CreateBackup(out backupName, out err))
            {
                return false;
            }
            try
            {
                using var sm = new ServerManager();
                foreach (var p in GetPools(pools).Where(p => sm.ApplicationPools[(string)p.Attribute("name")] == null))
                {
                    var pool = sm.ApplicationPools.Add((string)p.Attribute("name"));
                    pool.ManagedRuntimeVersion = (string)p.Attribute("managedRuntimeVersion");
                    pool.ManagedPipelineMode = (ManagedPipelineMode)Enum.Parse(typeof(ManagedPipelineMode), (string)p.Attribute("managedPipelineMode"));
                    report(pool.Name);
                }
                foreach (var s in GetSites(sites))
                {
                    var apps = s.Elements("application").ToList();
                    var bindings = s.Elements("binding").ToList();
                    var site = sm.Sites.Add((string)s.Attribute("name"), (string)bindings[0].Attribute("protocol"),
                        (string)bindings[0].Attribute("bindingInformation"), (string)apps[0].Element("virtualDirectory")?.Attribute("physicalPath"));
                    site.Applications.Clear();
                    foreach (var a in apps)
                    {
                        var app = site.Applications.Add((string)a.Attribute("path"), (string)a.Element("virtualDirectory")?.Attribute("physicalPath"));
                        app.ApplicationPoolName = ((string)a.Attribute("applicationPool")).IsWhiteSpace() ? null : (string)a.Attribute("applicationPool");
                    }
                    foreach (var b in bindings.Skip(1))
                    {
                        site.Bindings.Add((string)b.Attribute("bindingInformation"), (string)b.Attribute("protocol"));
                    }
                    report(site.Name);
                }
                sm.CommitChanges();
                err = null;
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }
    }
}
