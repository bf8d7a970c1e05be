using System;
using System.Collections.Generic;
using System.Linq;
using DwrUtility;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace Licensing.Handle
{
    /// <summary>
    /// 根数据加载
    /// </summary>
    internal class KeyListLoader
    {
        internal static List<KeyRecord> GetKeyList()
        {
            if (!AppState.A4.Fe())
            {
                return null;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new FileDiskService(AppState.A4, false), null, AppState.A8[CodeConstants.P]);
                return liteDatabase.GetCollection<KeyRecord>(PathFormats.Ni).FindAll()
                    .OrderBy(p => p.Id.ToSqlGuid()).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
