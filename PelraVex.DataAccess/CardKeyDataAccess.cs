/*
 * Stores and reads records in a LiteDB file under the application base directory, treating the
 * record whose Guid Id sorts highest as SqlGuid as the latest. AddKaMi first runs Check, which
 * refuses the insert when the stored maximum Id sorts above a newly generated NewId guid.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using DwrUtility;
using MassTransit;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.DataAccess
{
    /// <summary>
    /// 卡密
    /// </summary>
    internal class CardKeyDataAccess : BaseDataAccess
    {
        protected override LiteDatabase GetDatabase(string p = null)
        {
            // The p argument is ignored, so every call opens the same file named by Sx.Xn.
            return new LiteDatabase(AppDomain.CurrentDomain.BaseDirectory + Sx.Xn);
        }

        private bool Check<T>() where T : IGuidKeyed
        {
            // Takes the largest stored Id as SqlGuid; on an empty collection FirstOrDefault yields
            // a default SqlGuid, which is null, so Check passes.
            var parentId = this.Db(db => db.GetCollection<T>().FindAll().Select(p => p.Id.ToSqlGuid()).OrderByDescending(p => p).FirstOrDefault());
            if (!parentId.IsNull)
            {
                var newId = NewId.NextGuid().ToSqlGuid();
                var list = new List<SqlGuid>();
                list.Add(parentId.Value);
                list.Add(newId);
                // If the new guid does not sort first, the stored Id ranks higher and Check fails.
                if (list.OrderByDescending(p => p).FirstOrDefault() != newId)
                {
                    return false;
                }
            }
            return true;
        }

        internal bool AddKaMi(string key, string salt)
        {
            if (!Check<NamedKey>())
            {
                return false;
            }
            var m = new NamedKey { Key = key, Name = salt };
            this.Db(db =>
            {
                var col = db.GetCollection<NamedKey>();
                m.Id = (Guid)col.Insert(m);
                return m;
            });
            return true;
        }

        internal NamedKey GetKaMi()
        {
            return Get<NamedKey>();
        }

        internal TimestampItem GetServer()
        {
            return Get<TimestampItem>();
        }

        private T Get<T>() where T : IGuidKeyed
        {
            return this.Db(db =>
            {
                var list = db.GetCollection<T>().FindAll().ToList();
                // Ordering by SqlGuid makes Get return the latest record, or null if the
                // collection is empty.
                return list.OrderByDescending(p => p.Id.ToSqlGuid()).FirstOrDefault();
            });
        }
    }
}
