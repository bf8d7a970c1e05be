/*
 * Reads and writes site records, categories and a backup blob in three collections whose names
 * come from Sx. Most methods use the base helpers and open the database once per helper call,
 * while UpdateSiteCategory, AddSite, SaveBackup and MergeBackup do all their steps inside a single
 * Db call. GetBackup gathers the three collections into a ConfigSnapshot, and MergeBackup applies
 * category and site changes back, stopping at the first count mismatch.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using PelraVex.Common;
using PelraVex.Model;
using DwrUtility;
using DwrUtility.Lists;

namespace PelraVex.DataAccess
{
    /// <summary>
    /// 数据库
    /// </summary>
    internal class SiteDataAccess : BaseDataAccess
    {
        private static readonly string ServerTb = Sx.Wg;
        private static readonly string CategoryTb = Sx.Ad;
        private static readonly string BackupTb = Sx.Ib;
        /// <summary>
        /// This is the default data file used by GetBackup when no path is given.
        /// </summary>
        private static string Path => AppConfig.GetDataPath;

        protected override LiteDatabase GetDatabase(string path = null)
        {
            // The base-class helpers call this with no argument, so GetBackup is the only method
            // here that passes a path.
            return path.OpenDatabase();
        }

        #region 服务器

        /// <summary>
        /// 获取服务器全部数据源
        /// </summary>
        internal List<SiteRecord> GetSites()
        {
            return this.GetList<SiteRecord>(ServerTb);
        }

        /// <param name="list">待更新的数据</param>
        internal bool UpdateSites(List<SiteRecord> list)
        {
            var res = this.UpdateBulk(ServerTb, list);
            // Succeeds only if LiteDB counts every record as updated; a record whose Id is not in
            // the collection leaves the count short and gives false.
            return res == list.Count;
        }

        internal bool UpdateSite(SiteRecord m)
        {
            return this.Update(ServerTb, m);
        }

        internal bool UpdateSiteCategory(Guid cateId, List<string> siteNames)
        {
            
            return Db(db =>
            {
                var col = db.GetCollection<SiteRecord>(ServerTb);
                var originalList = col.FindAll().ToList();
                // Matches stored names to siteNames case-insensitively and sets CategoryId to
                // cateId; a name listed twice in siteNames yields the same record twice, so it is
                // updated twice.
                var upList = originalList.Join(siteNames, p => p.SiteName.ToLower(), p => p.ToLower(), (p, q) =>
                {
                    p.CategoryId = cateId;
                    return p;
                }).ToList();
                // Names with no matching record become new records under cateId. A name that
                // appears twice in siteNames is inserted twice.
                var inList = siteNames.LeftJoin(originalList, p => p.ToLower(), p => p.SiteName.ToLower(), (p, q) => new { p, q }).Where(m => m.q == null).Select(g => new SiteRecord { Guid = Guid.NewGuid(), CategoryId = cateId, SiteName = g.p }).ToList();
                if (upList.Count > 0)
                {
                    foreach (var i in upList)
                    {
                        col.Update(i);
                    }
                }
                if (inList.Count > 0)
                {
                    foreach (var i in inList)
                    {
                        i.Id = (int)col.Insert(i);
                    }
                }
                return true;
            });
        }

        internal bool AddSite(SiteRecord m)
        {
            return Db(db =>
            {
                var col = db.GetCollection<SiteRecord>(ServerTb);
                // Every record with the same site name is deleted first, so AddSite acts as
                // replace-by-name and leaves only m.
                var list = col.FindAll().Where(p => p.SiteName.IsEquals(m.SiteName)).ToList();
                if (list.Count > 0)
                {
                    foreach (var i in list)
                    {
                        col.Delete(i.Id);
                    }
                }
                m.Id = (int)col.Insert(m);
                return m.Id > 0;
            });
        }

        internal bool DeleteSites(List<string> siteNames)
        {
            // Unlike UpdateSiteCategory and AddSite, this match is case-sensitive.
            var ids = this.GetList<SiteRecord>(ServerTb).Where(p => siteNames.Contains(p.SiteName)).Select(p => p.Id).ToList();
            // res counts the ids whose Delete returned true, so true means every matched record
            // was removed; with no matching names both counts are zero and the result is true.
            var res = this.DeleteMany<SiteRecord>(ServerTb, ids);
            return res == ids.Count;
        }

        internal SiteRecord GetSite(string siteName)
        {
            // Exact, case-sensitive match returning the first such record, or null when none
            // matches.
            return this.GetList<SiteRecord>(ServerTb).FirstOrDefault(p => p.SiteName == siteName);
        }

        #endregion


        #region 备案种类

        internal List<Category> GetCategories()
        {
            return this.GetList<Category>(CategoryTb);
        }

        internal bool AddCategories(List<Category> list)
        {
            // InsertBulk returns how many were inserted, so true means every category in list was
            // stored.
            var res = this.AddBulk<Category>(CategoryTb, list);
            return res == list.Count;
        }

        internal bool DeleteCategories(List<int> ids)
        {
            // An id not found leaves the count short, so the result is false even when the other
            // ids were deleted.
            var res = this.DeleteMany<Category>(CategoryTb, ids);
            return res == ids.Count;
        }

        /// <summary>
        /// 更新备案种类
        /// </summary>
        internal bool UpdateCategory(Category m)
        {
            return this.Update(CategoryTb, m);
        }

        #endregion


        #region 备份

        /// <summary>
        /// 异地备份
        /// </summary>
        internal bool SaveBackup(BlobRecord model)
        {
            return this.Db(db =>
            {
                var col = db.GetCollection<BlobRecord>(BackupTb);
                // Clears every earlier backup before inserting, so at most one BlobRecord remains
                // after a successful call.
                col.DeleteMany(p => true);
                model.Id = (int)col.Insert(model);
                if (model.Id <= 0)
                {
                    return false;
                }
                // Reads the record back by its new Id, so the checks below compare what was
                // stored, not the in-memory model.
                var newModel = col.FindById(model.Id);
                if (newModel == null)
                {
                    return false;
                }
                // Reads the saved document back and compares the lengths of Header and Body and the value
                // of ContentType, so a write that did not stick shows up as a failure. At this point the old
                // snapshot has already been deleted.
                if (newModel.Header.Length != model.Header.Length || newModel.Body.Length != model.Body.Length || newModel.ContentType != model.ContentType)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// 导出备份数据
        /// </summary>
        /// <param name="path">如果指定，表示在指定路径操作数据</param>
        internal ConfigSnapshot GetBackup(string path = null)
        {
            // When IsWhiteSpace holds for path, the default file from AppConfig.GetDataPath is
            // used.
            if (path.IsWhiteSpace())
            {
                path = SiteDataAccess.Path;
            }
            // Blob is the record with the highest Id, or null when the backup collection is empty;
            // both lists are materialized before the database is disposed.
            return Db(db => new ConfigSnapshot
            {
                Blob = db.GetCollection<BlobRecord>(BackupTb).FindAll().OrderByDescending(p => p.Id).FirstOrDefault(),
                Cate = db.GetCollection<Category>(CategoryTb).FindAll().ToList(),
                Server = db.GetCollection<SiteRecord>(ServerTb).FindAll().ToList()
            },
            path);
        }

        internal bool MergeBackup(List<Category> updateCate, List<Category> addCate, List<SiteRecord> updateServer, List<SiteRecord> addServer, out string msg)
        {
            // mg is captured by the lambda, so a message set inside Db can be handed out through
            // msg.
            var mg = string.Empty;
            var b = this.Db(db =>
            {
                var cc = db.GetCollection<Category>(CategoryTb);
                // Steps run in order: update categories, insert categories, update sites, insert
                // sites. A null or empty list skips its step, and the first count mismatch sets mg
                // to that step's Sx message and stops before the later steps.
                if (updateCate != null && updateCate.Count > 0 && cc.Update(updateCate) != updateCate.Count)
                {
                    mg = Sx.Ul;
                    return false;
                }
                if (addCate != null && addCate.Count > 0 && cc.InsertBulk(addCate) != addCate.Count)
                {
                    mg = Sx.Ln;
                    return false;
                }
                var cs = db.GetCollection<SiteRecord>(ServerTb);
                if (updateServer != null && updateServer.Count > 0 && cs.Update(updateServer) != updateServer.Count)
                {
                    mg = Sx.Ah;
                    return false;
                }
                if (addServer != null && addServer.Count > 0 && cs.InsertBulk(addServer) != addServer.Count)
                {
                    mg = Sx.Bx;
                    return false;
                }
                // On success msg is null, not an empty string.
                mg = null;
                return true;
            });
            msg = mg;
            return b;
        }

        #endregion

    }


}
