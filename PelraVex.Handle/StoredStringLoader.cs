using System;
using System.Linq;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 根数据加载
    /// </summary>
    internal class StoredStringLoader
    {
        internal static string[] GetStoredStrings()
        {
            if (!GlobalState.ServerAddress.FileExists())
            {
                return null;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new ConnectionString { Filename = GlobalState.ServerAddress, Password = GlobalState.BaseUrl });
                var sc = liteDatabase.GetCollection<Preset>(PathFormats.Hn);
                var sg = sc.FindAll().FirstOrDefault();
                if (string.IsNullOrWhiteSpace(sg?.Label))
                {
                    return null;
                }
                var sa = sg.Label.ToDeserialize<string[]>();
                return sa;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
