using System;
using System.Linq;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace Licensing.Handle
{
    /// <summary>
    /// 根数据加载
    /// </summary>
    internal class StoredStringLoader
    {
        internal static string[] GetStoredStrings()
        {
            if (!AppState.A3.Fe())
            {
                return null;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new FileDiskService(AppState.A3, false), null, AppState.A6);
                var sc = liteDatabase.GetCollection<StoredProfile>(PathFormats.Hn);
                var sg = sc.FindAll().FirstOrDefault();
                if (string.IsNullOrWhiteSpace(sg?.S))
                {
                    return null;
                }
                var sa = sg.S.ToDeserialize<string[]>();
                return sa;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
