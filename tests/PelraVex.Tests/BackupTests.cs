using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using App.MainForm;
using Microsoft.Web.Administration;
using PelraVex.Common;
using PelraVex.Handle;
using PelraVex.Model;
using Xunit;

namespace PelraVex.Tests
{
    /// <summary>
    /// These tests run backup and restore through SiteService, FormHelper, BackupManager and
    /// ImportPanelBinder, and check the result in ServerManager's applicationHost.config and in the
    /// data store.
    /// </summary>
    public class BackupTests : TestBase
    {
        readonly SiteService sites = new SiteService();
        readonly CategoryHandler categoryHandler = new CategoryHandler();

        /// <summary>
        /// Every test here starts from this: one category "c" and site "one" on port 10001 with
        /// runtime "v2.0" and remark "r". It returns the category's Guid, so a later restore can be
        /// shown to keep it.
        /// </summary>
        Guid Sites()
        {
            var cache = new ConfigCache();
            var m = cache.Get();
            m.C = m.D = false;
            cache.UpdateSettings(m);
            Assert.True(categoryHandler.TryAddCategories(new List<string> { "c" }, 1, out _));
            var cate = categoryHandler.GetSortedCategories().Single().Guid;
            Assert.True(sites.CreateSite("one", Folder("one"), 10001, "v2.0", cate, out var msg), msg);
            Assert.True(sites.UpdateSiteSettings(new SiteRecord { SiteName = "one", Remark = "r" }));
            return cate;
        }

        /// <summary>
        /// Runs ImportPanelBinder's restore on an ImportForm, as its restore button does, and waits
        /// until the button comes back.
        /// </summary>
        static string Restore(int strategy, string file)
        {
            // With this context, work the restore posts back to the UI context runs on this
            // thread, pumped by the DoEvents loop below.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var form = new ImportForm();
            // RestoreBackup is private and static, so it is reached by reflection. A rename or a
            // change to its parameters fails here at run time, not at compile time.
            typeof(ImportPanelBinder).GetMethod("RestoreBackup", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { form, new BlobPart { Number = strategy, Text = file } });
            // There is no time limit: the loop ends only when btnBack is enabled again.
            while (!form.btnBack.Enabled)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            return form.tbxMsg.Text;
        }

        /// <summary>
        /// The strategy is passed as BlobPart.Number; all four must give back the same pools,
        /// sites, categories and records.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void BackupThenRestoreBringsBackPoolsSitesCategoriesAndRecords(int strategy)
        {
            var cate = Sites();
            Assert.True(FormHelper.BackupSites(Folder("backup"), out var err, out var file), err);
            // Clearing the sites and deleting the data file means anything found afterwards came
            // from the backup file.
            Assert.True(sites.ClearAllSites(out _));
            File.Delete(AppConfig.GetDataPath);
            Restore(strategy, file);
            var sm = new ServerManager();
            Assert.Equal("one", sm.Sites["one"].Applications.First().ApplicationPoolName);
            Assert.Equal("v2.0", sm.ApplicationPools["one"].ManagedRuntimeVersion);
            Assert.Equal(cate, categoryHandler.GetSortedCategories().Single().Guid);
            var site = sites.GetSiteList().Single();
            Assert.Equal(new object[] { cate, "r" }, new object[] { site.CategoryId, site.Remark });
            // The restore must leave the folder of the Strings.Th path under the system directory
            // empty.
            Assert.Empty(Directory.GetDirectories(Path.GetDirectoryName(string.Format(Strings.Th, DwrUtility.EnvironmentHelper.GetSystemDir(), "x"))));
        }

        [Fact]
        public void RestoreOverwritesOrRenamesClashingSites()
        {
            Sites();
            Assert.True(FormHelper.BackupSites(Folder("backup"), out var err, out var file), err);
            Assert.True(sites.UpdateSiteSettings(new SiteRecord { SiteName = "one", Remark = "changed" }));
            // Strategy 3 keeps a single "one" and puts its remark back from "changed" to the
            // backed-up "r".
            Restore(3, file);
            Assert.Equal(new[] { "one" }, new ServerManager().Sites.Select(p => p.Name));
            Assert.Equal("r", sites.GetSiteList().Single().Remark);
            // Strategy 2 keeps the existing site and adds the restored one under AppStrings.Gh
            // with "one" and 1.
            Restore(2, file);
            var renamed = string.Format(AppStrings.Gh, "one", 1);
            Assert.Equal(new[] { "one", renamed }, new ServerManager().Sites.Select(p => p.Name));
        }

        [Fact]
        public void BackupManagerRenamesClashingPoolsAndSites()
        {
            var pools = new XElement("applicationPools", new XElement("add", new XAttribute("name", "a")), new XElement("add", new XAttribute("name", "b"))).ToString();
            // "A" clashes with "a" although the case differs, and Gh(a, 1) is taken too, so "a"
            // becomes Gh(a, 2). "b" is untouched, and only renamed names come back in changed.
            var renamedPools = XElement.Parse(BackupManager.RenamePools(pools, new List<string> { "A", string.Format(AppStrings.Gh, "a", 1) }, out var changed));
            var expected = string.Format(AppStrings.Gh, "a", 2);
            Assert.Equal(new[] { expected, "b" }, renamedPools.Elements().Select(p => (string)p.Attribute("name")));
            Assert.Equal(new[] { expected }, changed);
            var siteXml = new XElement("sites", new XElement("site", new XAttribute("name", "s"))).ToString();
            // A site whose name is not in the list keeps it, and changed is empty.
            Assert.Equal(new[] { "s" }, BackupManager.GetSiteNames(BackupManager.RenameSites(siteXml, new List<string> { "t" }, out changed)));
            Assert.Empty(changed);
        }

        [Fact]
        public void LoadArchiveModelRefusesAFileThatIsNoDataFile()
        {
            var file = Path.Combine(Folder("x"), "file");
            // 20000 bytes of 'x' give a file that LoadArchiveModel must refuse with a message
            // starting with AppStrings.Yw.
            File.WriteAllText(file, new string('x', 20000));
            Assert.Null(sites.LoadArchiveModel(file, out var msg));
            Assert.StartsWith(string.Format(AppStrings.Yw, ""), msg);
            Assert.False(FormHelper.CheckRestoreFile(Path.Combine(Root, "missing"), out msg));
            Assert.Equal(Strings.Ur, msg);
        }

        [Fact]
        public void ApplyPackageUpdateMergesByGuidOrReplacesTheDataFile()
        {
            var cate = Sites();
            var record = sites.GetSiteList().Single();
            var other = Guid.NewGuid();
            var backup = new ConfigSnapshot
            {
                Cate = new List<Category> { new Category { Guid = cate, Name = "c2", Sort = 5 }, new Category { Guid = other, Name = "d", Sort = 1 } },
                Server = new List<SiteRecord> { new SiteRecord { Guid = record.Guid, SiteName = "one", CategoryId = other, Remark = "x" }, new SiteRecord { Guid = Guid.NewGuid(), SiteName = "two" } }
            };
            // Number 1 merges by Guid. The existing category takes name "c2" and sort 5, and "d"
            // (sort 1) is added, so the order is d, c2. The matching record takes the new
            // CategoryId and remark.
            Assert.True(sites.ApplyPackageUpdate(new BlobPart { Number = 1 }, backup, out _));
            Assert.Equal(new[] { "d", "c2" }, categoryHandler.GetSortedCategories().Select(p => p.Name));
            // GetSiteList still has one entry, yet the data store now holds a record for "two".
            var one = sites.GetSiteList().Single();
            Assert.Equal(new object[] { other, "x" }, new object[] { one.CategoryId, one.Remark });
            Assert.NotNull(new PelraVex.DataAccess.SiteDataAccess().GetSite("two"));
            var copy = Path.Combine(Folder("copy"), "data");
            File.Copy(AppConfig.GetDataPath, copy);
            File.Delete(AppConfig.GetDataPath);
            // Number 4 replaces the deleted data file with the copy. Both categories come back
            // from the copy, with no snapshot given.
            Assert.True(sites.ApplyPackageUpdate(new BlobPart { Number = 4, Text = copy }, null, out _));
            Assert.Equal(2, categoryHandler.GetSortedCategories().Count);
        }
    }
}
