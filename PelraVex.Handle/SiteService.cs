/*
 * Manages IIS sites and application pools through ServerManager and keeps a parallel store of
 * per-site records (remarks, proxy URLs, category) in SiteDataAccess, matched to sites by name.
 * Creation commits to IIS first, then adds the record, and removes the site again if that fails.
 * Deletion removes sites and their unshared pools, commits, then deletes the records. Listing
 * joins live sites with stored records. The backup part validates before saving, loads archives,
 * and either merges an archive into the store by Guid or overwrites the data file.
 */
using DwrUtility;
using DwrUtility.Lists;
using Microsoft.Web.Administration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;
using Application = Microsoft.Web.Administration.Application;
using Site = Microsoft.Web.Administration.Site;

namespace PelraVex.Handle
{
    /// <summary>
    ///     站点操作
    /// </summary>
    internal class SiteService
    {
        /// <summary>
        ///     静态操作
        /// </summary>
        private static readonly SiteDataAccess Da = new SiteDataAccess();

        #region 站点操作

        /// <summary>
        /// Adds the mapping only when no element of kind AppStrings.Ei already has the same
        /// AppStrings.Up value (compared with IsEquals), so repeated calls for one extension add it
        /// once. CommitChanges runs in both cases.
        /// </summary>
        internal void AddMimeType(string siteName, string fileExt, string mimeType)
        {
            using var s = new ServerManager();
            var collection = s.GetWebConfiguration(siteName)
                .GetSection(AppStrings.Lp)
                .GetCollection();
            if (!collection.Any(i => i.Schema.Name == AppStrings.Ei && i.Attributes[AppStrings.Up].Value.ToString().IsEquals(fileExt)))
            {
                var addElement = collection.CreateElement(AppStrings.Ei);
                addElement[AppStrings.Up] = fileExt;
                addElement[AppStrings.Yg] = mimeType;
                collection.Add(addElement);
            }

            s.CommitChanges();
        }

        /// <summary>
        ///     启动站点
        /// </summary>
        /// <param name="name">站点名</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal bool RestartSite(string name, out string msg)
        {
            var s = new ServerManager();
            var site = s.Sites[name];
            if (site == null)
            {
                msg = AppStrings.Ea;
                return false;
            }

            // A running site is stopped first so Start begins from a stopped state. A site that is
            // not running is only started.
            if (site.State == ObjectState.Started)
            {
                site.Stop();
            }

            try
            {
                // Success is judged by the state Start returns. An exception from Start is
                // returned as its message.
                if (site.Start() != ObjectState.Started)
                {
                    msg = AppStrings.Kl;
                    return false;
                }

                msg = null;
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        ///     停止站点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal bool StopSite(string name, out string msg)
        {
            var s = new ServerManager();
            var site = s.Sites[name];
            if (site == null)
            {
                msg = AppStrings.Ea;
                return false;
            }

            // Success is judged only by the state Stop returns, not by the state the site had
            // before.
            var ed = site.Stop();
            if (ed != ObjectState.Stopped)
            {
                msg = AppStrings.Ck;
                return false;
            }

            msg = null;
            return true;
        }

        #endregion

        #region 站编辑

        /// <summary>
        /// An existing record, matched by SiteName, gets only NameRemark, ProxyUrls and Remark
        /// copied in, so its Guid and CategoryId are kept. When no record has that name, the whole
        /// model is added.
        /// </summary>
        internal bool UpdateSiteSettings(SiteRecord model)
        {
            var s = Da.GetSite(model.SiteName);
            if (s != null)
            {
                s.NameRemark = model.NameRemark;
                s.ProxyUrls = model.ProxyUrls;
                s.Remark = model.Remark;


                return Da.UpdateSite(s);
            }
            else
            {
                return Da.AddSite(model);
            }
        }

        #endregion

        #region 新增站点

        /// <summary>
        /// Creates a pool named after the site, or reuses one that already exists. Then it adds the
        /// site on the given path and port, assigns the pool to the site's first application, sets
        /// the pool's runtime version and commits. The store record is added only after the IIS
        /// commit. If the record fails, the site is removed and committed again, but the pool
        /// stays.
        /// </summary>
        internal bool CreateSite(string name, string physicalPath, int port, string runtimeVersion, Guid categoryId,
            out string msg)
        {
            try
            {
                var s = new ServerManager();
                if (s.Sites == null)
                {
                    msg = AppStrings.Fq;
                    return false;
                }

                if (!s.Sites.AllowsAdd)
                {
                    msg = AppStrings.Mn;
                    return false;
                }

                // An existing site name is rejected before anything is added, so this failure
                // leaves IIS unchanged.
                var exitSite = s.Sites[name];
                if (exitSite != null)
                {
                    msg = AppStrings.Ji;
                    return false;
                }

                if (s.ApplicationPools == null)
                {
                    msg = AppStrings.Tf;
                    return false;
                }

                if (!s.ApplicationPools.AllowsAdd)
                {
                    msg = AppStrings.Wx;
                    return false;
                }

                // A pool with this name is reused rather than added twice, and its runtime version
                // is still overwritten below.
                if (s.ApplicationPools[name] == null)
                {
                    s.ApplicationPools.Add(name);
                }


                var site = s.Sites.Add(name, physicalPath, port);
                var siteApp = site.Applications.FirstOrDefault();
                // Without a first application the method returns before CommitChanges, so nothing
                // reaches IIS.
                if (siteApp == null)
                {
                    msg = AppStrings.Yo;
                    return false;
                }


                siteApp.ApplicationPoolName = name;
                s.ApplicationPools[name].ManagedRuntimeVersion = runtimeVersion;
                s.CommitChanges();

                // The record gets a fresh Guid. ApplyPackageUpdate matches on that Guid, not on
                // the name, when it merges a backup.
                var add = Da.AddSite(new SiteRecord { Guid = Guid.NewGuid(), SiteName = site.Name, CategoryId = categoryId });
                if (!add)
                {
                    s.Sites.Remove(site);
                    s.CommitChanges();
                    msg = AppStrings.Tx;
                    return false;
                }


                // ConfigCache flags choose optional steps. C grants Everyone access to the
                // physical path, and D adds a fixed set of MIME mappings. Both run after the site
                // and record are committed, so a failure here returns false while the site and
                // record remain.
                var cm = new ConfigCache().Get();
                if (cm.C)
                {
                    if (!DirectoryHelper.AddDirectoryEveryoneAuth(physicalPath, out msg))
                    {
                        msg = "给文件夹添加权限失败";
                        return false;
                    }
                }

                if (cm.D)
                {
                    // Each AddMimeType call opens its own ServerManager and commits separately.
                    AddMimeType(site.Name, AppStrings.Ti, AppStrings.Dg);
                    AddMimeType(site.Name, AppStrings.Sh, AppStrings.Hw);
                    AddMimeType(site.Name, AppStrings.Qq, AppStrings.Xu);
                    AddMimeType(site.Name, AppStrings.Sf, AppStrings.Yh);
                    AddMimeType(site.Name, AppStrings.Fk, AppStrings.Sw);
                    AddMimeType(site.Name, AppStrings.Yz, AppStrings.Oh);
                    AddMimeType(site.Name, ".webp", "image/webp");
                }


                msg = null;
                return true;
            }
            catch (Exception ex)
            {
                // The message is the exception's full ToString text, stack trace included.
                msg = ex.ToString();
                return false;
            }
        }

        #endregion

        #region 更改分类

        internal bool UpdateSiteCategory(Guid cateId, List<string> siteNames)
        {
            return Da.UpdateSiteCategory(cateId, siteNames);
        }

        #endregion

        #region 清空列表

        /// <summary>
        /// Removes every site and every application pool in a single commit. The stored site
        /// records are left as they are.
        /// </summary>
        internal bool ClearAllSites(out string msg)
        {
            try
            {
                var serverMgr = new ServerManager();
                serverMgr.Sites.Clear();
                serverMgr.ApplicationPools.Clear();
                serverMgr.CommitChanges();
                msg = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message, ex);
                msg = ex.Message;
                return false;
            }
        }

        #endregion

        #region 删除站点

        /// <summary>
        ///     移除站点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal bool DeleteSite(string name, out string msg)
        {
            // GetDeletePlan checks that the site exists and decides whether its pool may go too.
            // The site and then the matching pools are removed, a single commit follows, and only
            // then is the store record deleted by name.
            var s = new ServerManager();
            if (!GetDeletePlan(s.Sites, name, out var m, out msg))
            {
                return false;
            }

            s.Sites.Remove(m.Site);
            if (m.Pool != null)
            {
                // Matching pools are gathered into a separate list first, so ApplicationPools is
                // not changed while it is being enumerated.
                var pools = new List<ApplicationPool>();
                foreach (var pool in s.ApplicationPools)
                {
                    if (pool.Name == m.Pool.Name)
                    {
                        pools.Add(pool);
                    }
                }

                foreach (var applicationPool in pools)
                {
                    s.ApplicationPools.Remove(applicationPool);
                }
            }

            s.CommitChanges();
            Da.DeleteSites(new[] { m.Site.Name }.ToList());
            msg = null;
            return true;
        }

        /// <summary>
        ///     移除站点
        /// </summary>
        /// <param name="names"></param>
        /// <param name="msg"></param>
        /// <param name="removeRelation"></param>
        /// <returns></returns>
        internal bool DeleteSites(List<string> names, out string msg, bool removeRelation)
        {
            // Every name is planned before anything is removed. If one name is missing, the method
            // returns with that message and IIS is left untouched.
            using var s = new ServerManager();
            var sites = s.Sites;
            var list = new List<SiteBinding>();
            foreach (var name in names)
            {
                if (!GetDeletePlan(sites, name, out var m, out msg))
                {
                    return false;
                }

                list.Add(m);
            }

            foreach (var v in list)
            {
                s.Sites.Remove(v.Site);
                // Pool decisions were made against the full site list before any removal. For
                // example, if sites A and B share pool P and both are deleted, each plan sees two
                // users of P, so P is kept.
                if (v.Pool != null)
                {
                    var pools = new List<ApplicationPool>();
                    foreach (var pool in s.ApplicationPools)
                    {
                        if (pool.Name == v.Pool.Name)
                        {
                            pools.Add(pool);
                        }
                    }

                    foreach (var applicationPool in pools)
                    {
                        s.ApplicationPools.Remove(applicationPool);
                    }
                }
            }

            s.CommitChanges();
            // With removeRelation false the records stay. GetSiteList matches by name, so a later
            // site with the same name picks them up again.
            if (removeRelation)
            {
                Da.DeleteSites(list.Select(p => p.Site.Name).ToList());
            }

            msg = null;
            return true;
        }

        /// <summary>
        ///     获取删除站点依赖条件
        /// </summary>
        /// <param name="sites"></param>
        /// <param name="name"></param>
        /// <param name="m"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static bool GetDeletePlan(SiteCollection sites, string name, out SiteBinding m, out string msg)
        {
            m = null;
            var s = sites[name];
            if (s == null)
            {
                msg = string.Format(AppStrings.Tl, name);
                return false;
            }

            m = new SiteBinding();
            // Only the pool of the site's first application is considered.
            var poolName = s.Applications.FirstOrDefault()?.ApplicationPoolName;
            if (poolName != null)
            {
                // This pool object comes from a separate ServerManager. Callers remove pools by
                // matching Name, so the different instance does not affect removal.
                var pool = new ServerManager().ApplicationPools[poolName];
                if (pool != null)
                {
                    // The count includes the site itself. So a value of 1 means no other site's
                    // applications use this pool, and only then is the pool scheduled for removal.
                    // With two users, Pool stays null.
                    var onlyOne = sites.Count(st => st.Applications.Select(p => p.ApplicationPoolName).ToList()
                        .Exists(p => p.IsEquals(poolName))) <= 1;
                    if (onlyOne)
                    {
                        m.Pool = pool;
                    }
                }
            }

            m.Site = s;

            msg = null;
            return true;
        }

        #endregion

        #region 查询

        /// <summary>
        ///     获取站点列表
        /// </summary>
        /// <returns></returns>
        internal List<ManagedSite> GetSiteList()
        {
            // Each IIS site appears once, joined to a stored record by exact SiteName equality. A
            // site without a record gets a bare ManagedSite, and the one named AppStrings.Yx gets
            // the AppStrings.Mz remark. Records whose name matches no IIS site are left out, and
            // the result is sorted by site name.
            var s = new ServerManager();
            var list = new List<ManagedSite>();
            var models = Da.GetSites();
            foreach (var site in s.Sites)
            {
                var data = models.Find(p => p.SiteName == site.Name);
                if (data != null)
                {
                    var model = data.Mapper<SiteRecord, ManagedSite>();
                    model.Site = site;
                    list.Add(model);
                }
                else
                {
                    var model = new ManagedSite { Site = site };
                    if (model.Site.Name.IsEquals(AppStrings.Yx))
                    {
                        model.NameRemark = AppStrings.Mz;
                    }

                    list.Add(model);
                }
            }
            return list.OrderBy(p => p.Site.Name).ToList();
        }

        /// <summary>
        ///     获取应用程序池列表
        /// </summary>
        /// <returns></returns>
        internal List<AppPoolItem> GetPoolList()
        {
            // Integrated pipeline mode shows AppStrings.Ld and any other mode shows AppStrings.Vs.
            // A blank runtime version shows AppStrings.Ez.
            return new ServerManager().ApplicationPools.Select(p => new AppPoolItem
            {
                Obj = p,
                Name = p.Name,
                PipelineMode = p.ManagedPipelineMode == ManagedPipelineMode.Integrated ? AppStrings.Ld : AppStrings.Vs,
                NetClrVersion = string.IsNullOrWhiteSpace(p.ManagedRuntimeVersion)
                    ? AppStrings.Ez
                    : p.ManagedRuntimeVersion
            }).ToList();
        }

        #endregion

        #region 数据库备份相关

        /// <summary>
        ///     校验后更新绑定数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal bool ValidateAndUpdateBinding(BlobRecord model)
        {
            // The check runs only when RefreshSeconds equals CodeConstants.I; otherwise the model
            // is saved directly. When it runs, empty data or a mismatch returns false without
            // saving.
            if (GlobalState.RefreshSeconds == CodeConstants.I)
            {
                if (GlobalState.IsDataEmpty)
                {
                    return false;
                }

                // KeyLabels is ordered by Id via ToSqlGuid. Then the same substring is taken from
                // the Label of entry E and from the Id text of entry P, and the two must be equal.
                var s = GlobalState.KeyLabels.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                var c = s[CodeConstants.E].Label.Substring(CodeConstants.U, CodeConstants.I);
                var ss = s[CodeConstants.P].Id.ToString().Substring(CodeConstants.U, CodeConstants.I);
                if (c != ss)
                {
                    return false;
                }
            }

            return Da.SaveBackup(model);
        }

        /// <summary>
        ///     解析备份文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal ConfigSnapshot LoadArchiveModel(string path, out string msg)
        {
            try
            {
                // A null result and an exception both return null. They differ only in msg
                // (AppStrings.Qb, or AppStrings.Yw with the exception message), and only the
                // exception is logged.
                var m = Da.GetBackup(path);
                if (m == null)
                {
                    msg = AppStrings.Qb;
                    return null;
                }

                msg = null;
                return m;
            }
            catch (Exception ex)
            {
                msg = string.Format(AppStrings.Yw, ex.Message);
                Logger.Log(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     写入数据库
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="m"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal bool ApplyPackageUpdate(BlobPart pm, ConfigSnapshot m, out string msg)
        {
            // GetBackup(null) loads the current stored data to merge the backup into.
            var data = Da.GetBackup(null);
            // Numbers 1, 2 and 3 all merge the backup into the store, and 4 replaces the data file
            // with the file at pm.Text. Any other number changes nothing and still returns true.
            switch (pm.Number)
            {
                case 1:
                case 2:
                case 3:
                {
                    // Categories present on both sides, matched by Guid, take the backup's Name
                    // and Sort. The stored objects are changed in place and collected for update.
                    // Stored categories missing from the backup are left untouched rather than
                    // deleted.
                    var updateCategories = data.Cate.Join(m.Cate, p => p.Guid, q => q.Guid,
                        (p, q) =>
                        {
                            p.Name = q.Name;
                            p.Sort = q.Sort;
                            return p;
                        }).ToList();


                    // Backup categories with no stored match (q is null) become inserts. For
                    // example, with stored {G1} and backup {G1, G2}, G1 is updated and G2 is
                    // added.
                    var addCategories = m.Cate.LeftJoin(data.Cate,
                            p => p.Guid,
                            q => q.Guid,
                            (p, q) => new { p, q })
                        .Where(g => g.q == null)
                        .Select(g => g.p)
                        .ToList();


                    // Sites are matched by Guid, not SiteName, so a backup entry with the same
                    // Guid but another name renames the stored record instead of adding a second
                    // one.
                    var updateSiteInfos = data.Server.Join(m.Server, p => p.Guid, q => q.Guid,
                        (p, q) =>
                        {
                            p.CategoryId = q.CategoryId;
                            p.NameRemark = q.NameRemark;
                            p.ProxyUrls = q.ProxyUrls;
                            p.Remark = q.Remark;
                            p.SiteName = q.SiteName;
                            return p;
                        }).ToList();

                    var addSiteInfo = m.Server.LeftJoin(data.Server, p => p.Guid, q => q.Guid,
                            (p, q) => new { p, q })
                        .Where(g => g.q == null)
                        .Select(g => g.p)
                        .ToList();

                    // Updates and inserts go to the store in one call. On failure its message is
                    // passed back unchanged.
                    if (!Da.MergeBackup(updateCategories, addCategories, updateSiteInfos, addSiteInfo, out var tm))
                    {
                        msg = tm;
                        return false;
                    }

                    break;
                }
                case 4: // 还原
                {
                    // The data file is overwritten in place. If this copy throws, the exception is
                    // not caught here. LiteDB 5 keeps recent writes in a log beside the data file,
                    // which it would lay over the copy, so a checkpoint first folds it in and removes it.
                    using (var db = PelraVex.Common.AppConfig.GetDataPath.OpenDatabase()) db.Checkpoint();
                    // The merge data loaded at the top is not used in this case. pm.Text is the
                    // path of the file copied over the data file.
                    File.Copy(pm.Text, PelraVex.Common.AppConfig.GetDataPath, true);
                    break;
                }
            }

            msg = null;
            return true;
        }

        #endregion
    }
}
