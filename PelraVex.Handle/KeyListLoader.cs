using System;
using System.Collections.Generic;
using System.Linq;
using DwrUtility;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 根数据加载
    /// </summary>
    internal class KeyListLoader
    {
        internal static List<KeyLabel> GetKeyList()
        {
            if (!GlobalState.UserName.FileExists())
            {
                return null;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new ConnectionString { Filename = GlobalState.UserName, Password = GlobalState.ExcludedNames[CodeConstants.P] });
                return liteDatabase.GetCollection<KeyLabel>(PathFormats.Ni).FindAll()
                    .OrderBy(p => p.Id.ToSqlGuid()).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
