using System;
using System.Linq;
using DwrUtility;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace Licensing.Handle
{
    internal class ReencryptionService
    {
        internal static void ReencryptRecords(bool a, bool b)
        {
            if (!a)
            {
                return;
            }
            if (b)
            {
                return;
            }
            try
            {
                using var ldb = new LiteDatabase(new FileDiskService(AppState.A4, false), null, AppState.A8[CodeConstants.P]);
                var lc = ldb.GetCollection<KeyRecord>(PathFormats.Ni);
                var list = lc.FindAll().OrderBy(p => p.Id.ToSqlGuid()).ToList();
                var l2 = list.OrderBy(p => p.Id).ToList();
                for (var i = 0; i < list.Count; i++)
                {
                    var str = string.Join("", l2[i].B.Reverse());
                    list[i].B = str;
                    lc.Update(list[i]);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            AppState.A6 = null;
            AppState.A8 = null;
            AppState.A9 = null;
        }
    }
}
