using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.MainForm;
using Microsoft.Web.Administration;
using PelraVex.Common;
using PelraVex.Handle;
using PelraVex.Model;
using Xunit;

namespace PelraVex.Tests
{
    public class SiteTests : TestBase
    {
        readonly SiteService sites = new SiteService();

        /// <summary>
        /// Each test writes settings first, because CreateSite's behavior depends on D.
        /// </summary>
        void Settings(bool mime)
        {
            var cache = new ConfigCache();
            var m = cache.Get();
            m.C = false;
            m.D = mime;
            Assert.True(cache.UpdateSettings(m));
        }

        string Create(string name, int port)
        {
            Assert.True(sites.CreateSite(name, Folder(name), port, "v4.0", AppConfig.DefaultCategoryId, out var msg), msg);
            return name;
        }

        [Fact]
        public void CreateStopStartAndListASite()
        {
            Settings(false);
            Create("one", 10001);
            Assert.True(sites.StopSite("one", out _));
            Assert.Equal(ObjectState.Stopped, new ServerManager().Sites["one"].State);
            Assert.True(sites.RestartSite("one", out _));
            var site = Assert.Single(sites.GetSiteList());
            Assert.Equal(ObjectState.Started, site.Site.State);
            Assert.Equal("one", site.SiteName);
            Assert.Equal("one", site.Site.Applications.First().ApplicationPoolName);
            Assert.Equal("v4.0", Assert.Single(sites.GetPoolList()).NetClrVersion);
        }

        [Fact]
        public void StartAndStopRefuseAnUnknownSite()
        {
            Assert.False(sites.RestartSite("none", out var msg));
            Assert.Equal(AppStrings.Ea, msg);
            Assert.False(sites.StopSite("none", out msg));
            Assert.Equal(AppStrings.Ea, msg);
        }

        [Fact]
        public void CreateSiteRefusesADuplicateAndAddsMimeTypesOnce()
        {
            Settings(true);
            Create("one", 10001);
            // "ONE" differs from the existing "one" only in case, so the name check ignores case
            // and refuses it with Ji.
            Assert.False(sites.CreateSite("ONE", Folder("two"), 10002, "", AppConfig.DefaultCategoryId, out var msg));
            Assert.Equal(AppStrings.Ji, msg);
            sites.AddMimeType("one", AppStrings.Ti, AppStrings.Dg);
            var mimes = new ServerManager().GetWebConfiguration("one").GetSection(AppStrings.Lp).GetCollection().ToList();
            // The single match on Ti shows AddMimeType did not add a second copy of that type.
            Assert.Equal(7, mimes.Count);
            Assert.Single(mimes, p => (string)p[AppStrings.Up] == AppStrings.Ti);
            Assert.Single(sites.GetSiteList());
        }

        [Fact]
        public void DeleteSitesKeepsAPoolThatAnotherSiteUses()
        {
            Settings(false);
            Create("one", 10001);
            Create("two", 10002);
            var sm = new ServerManager();
            // Pointing site "two" at pool "one" makes the pool shared, so deleting "one" must keep
            // the pool until "two" is gone too.
            sm.Sites["two"].Applications.First().ApplicationPoolName = "one";
            sm.CommitChanges();
            Assert.True(sites.DeleteSites(new List<string> { "one" }, out _, true));
            // A new ServerManager re-reads the configuration; the earlier instance would still
            // show the state from before the delete.
            sm = new ServerManager();
            Assert.Null(sm.Sites["one"]);
            Assert.NotNull(sm.ApplicationPools["one"]);
            Assert.True(sites.DeleteSites(new List<string> { "two" }, out _, true));
            Assert.Null(new ServerManager().ApplicationPools["one"]);
            // A second delete of a site that no longer exists fails, and the message is Tl
            // formatted with that name.
            Assert.False(sites.DeleteSites(new List<string> { "two" }, out var msg, true));
            Assert.Equal(string.Format(AppStrings.Tl, "two"), msg);
        }

        [Fact]
        public void ClearAllSitesEmptiesIis()
        {
            Settings(false);
            Create("one", 10001);
            Assert.True(sites.ClearAllSites(out _));
            var sm = new ServerManager();
            Assert.Equal(0, sm.Sites.Count);
            Assert.Equal(0, sm.ApplicationPools.Count);
        }

        [Fact]
        public void UpdateSiteSettingsAddsANewRecordAndEditsAnExistingOne()
        {
            Settings(false);
            Create("one", 10001);
            var cate = Guid.NewGuid();
            Assert.True(sites.UpdateSiteSettings(new SiteRecord { Guid = Guid.NewGuid(), SiteName = "new", CategoryId = cate, Remark = "r1" }));
            Assert.True(sites.UpdateSiteSettings(new SiteRecord { Guid = Guid.NewGuid(), SiteName = "one", CategoryId = cate, NameRemark = "n", ProxyUrls = "p", Remark = "r" }));
            var one = sites.GetSiteList().Single();
            Assert.Equal(new[] { "n", "p", "r" }, new[] { one.NameRemark, one.ProxyUrls, one.Remark });
            // The record passes a new category, but the existing site keeps the default one, so
            // this update does not change the category.
            Assert.Equal(AppConfig.DefaultCategoryId, one.CategoryId);
            // "new" has no IIS site, yet its record is still stored.
            Assert.Equal("r1", new PelraVex.DataAccess.SiteDataAccess().GetSite("new").Remark);
        }

        [Fact]
        public void UpdateSiteCategoryMatchesNamesIgnoringCaseAndAddsMissingOnes()
        {
            Settings(false);
            Create("One", 10001);
            var cate = Guid.NewGuid();
            Assert.True(sites.UpdateSiteCategory(cate, new List<string> { "ONE", "other" }));
            Assert.Equal(cate, sites.GetSiteList().Single().CategoryId);
            // "other" has no IIS site, so a record is added for it with the category.
            Assert.Equal(cate, new PelraVex.DataAccess.SiteDataAccess().GetSite("other").CategoryId);
        }

        [Fact]
        public void SiteAllocatorTakesTheNextFreeNameAndPort()
        {
            Settings(false);
            Create(string.Format(AppStrings.Gh, "s", 1), 10001);
            Create(string.Format(AppStrings.Gh, "s", 2), 10002);
            // Port 10003 is left free between used ports, so the allocator takes the lowest free
            // port and the next name index, 3.
            Create("x", 10004);
            Assert.True(SiteAllocator.TryAllocateSite("s", out var name, out var port, out _));
            Assert.Equal(string.Format(AppStrings.Gh, "s", 3), name);
            Assert.Equal(10003, port);
        }
    }
}
