/*
 * Keeps a single ConfigModel in the collection named by Sx.Jq, opened through OpenFallbackDatabase
 * on the given path. Get reduces the collection to exactly one record before returning it, and
 * Update writes a changed record back through the base class.
 */
using LiteDB;
using System.Linq;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.DataAccess
{
    /// <summary>
    /// 配置
    /// </summary>
    internal class ConfigDataAccess : BaseDataAccess
    {
        private static readonly string ConfigTb = Sx.Jq;

        protected override LiteDatabase GetDatabase(string path = null)
        {
            return path.OpenFallbackDatabase();
        }

        /// <summary>
        /// 获取配置数据
        /// </summary>
        internal ConfigModel Get()
        {
            return this.Db(db =>
            {
                var col = db.GetCollection<ConfigModel>(ConfigTb);
                var list = col.FindAll().ToList();
                if (list.Count == 1)
                {
                    return list.First();
                }
                else if (list.Count == 0)
                {
                    // With an empty collection a default ConfigModel is stored, so Get never returns null.
                    var cf = new ConfigModel();
                    cf.Id = (int)col.Insert(cf);
                    return cf;
                }
                else
                {
                    // With several records, the one with the highest Id is kept and every other
                    // record is deleted, so the next Get finds exactly one.
                    var res = list.OrderByDescending(p => p.Id).First();
                    col.DeleteMany(p => p.Id != res.Id);
                    return res;
                }
            });
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="m">配置</param>
        internal bool Update(ConfigModel m)
        {
            // m needs the Id it got from Get, since the update finds the stored record by that Id.
            return this.Update(ConfigTb, m);
        }
    }
}
