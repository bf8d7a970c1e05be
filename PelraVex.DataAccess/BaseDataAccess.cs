using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using PelraVex.Model;

namespace PelraVex.DataAccess
{
    /// <summary>
    /// 基类
    /// </summary>
    internal abstract class BaseDataAccess
    {
        /// <summary>
        /// 全局数据操作器
        /// </summary>
        /// <param name="p">数据文件路径名</param>
        protected abstract LiteDatabase GetDatabase(string p = null);

        /// <summary>
        /// 数据库
        /// </summary>
        protected T Db<T>(Func<LiteDatabase, T> func, string path = null)
        {
            // Each call opens a fresh database from GetDatabase and disposes it on return, so func must
            // not hand back a lazy query or the collection itself; materialize results inside
            // func.
            using (var db = this.GetDatabase(path))
            {
                // The result is returned before the using block disposes the database, so any
                // enumeration must already be complete here.
                return func(db);
            }
        }

        /// <summary>
        /// 获取数据源
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        protected List<T> GetList<T>(string tb) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                // ToList runs inside the using block; returning the bare FindAll enumerable would
                // read from a disposed database.
                return db.GetCollection<T>(tb).FindAll().ToList();
            }
        }

        /// <summary>
        /// 添加单行数据
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        /// <param name="m">被添加数据</param>
        protected bool Add<T>(string tb, T m) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                var col = db.GetCollection<T>(tb);
                // The cast assumes the collection uses integer ids; the generated id is written
                // back onto m so the caller sees it.
                m.Id = (int)col.Insert(m);
                // Ids are treated as positive, so a zero or negative id counts as a failed insert.
                return m.Id > 0;
            }
        }

        /// <summary>
        /// 批量添加数据
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        protected int AddBulk<T>(string tb, List<T> list) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                // Returns how many documents were inserted; callers compare this against
                // list.Count to detect a partial insert.
                return db.GetCollection<T>(tb).InsertBulk(list);
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        /// <param name="m">更新后的数据</param>
        protected bool Update<T>(string tb, T m) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                return db.GetCollection<T>(tb).Update(m);
            }
        }

        /// <summary>
        /// 批量更新数据
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        protected int UpdateBulk<T>(string tb, List<T> list) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                // Returns the number of documents matched and updated; documents whose Id is not
                // found are not counted.
                return db.GetCollection<T>(tb).Update(list);
            }
        }

        /// <summary>
        /// 删除某一个数据
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        /// <param name="id">数据记录的Id</param>
        protected bool Delete<T>(string tb, int id) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                return db.GetCollection<T>(tb).Delete(id);
            }
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        /// <param name="tb">集合名，相当数据表</param>
        /// <param name="ids">被删除数据的Id集合</param>
        protected int DeleteMany<T>(string tb, List<int> ids) where T : IKeyed
        {
            using (var db = GetDatabase())
            {
                var col = db.GetCollection<T>(tb);
                // Count tallies only ids that were actually deleted, so ids that are missing or
                // duplicated make the result smaller than ids.Count.
                return ids.Count(id => col.Delete(id));
            }
        }
    }
}
