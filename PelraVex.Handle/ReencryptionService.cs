using System;
using System.Linq;
using DwrUtility;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.Handle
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
                using var ldb = new LiteDatabase(new ConnectionString { Filename = GlobalState.UserName, Password = GlobalState.ExcludedNames[CodeConstants.P] });
                var lc = ldb.GetCollection<KeyLabel>(PathFormats.Ni);
                var list = lc.FindAll().OrderBy(p => p.Id.ToSqlGuid()).ToList();
                var l2 = list.OrderBy(p => p.Id).ToList();
                for (var i = 0; i < list.Count; i++)
                {
                    var str = string.Join("", l2[i].Label.Reverse());
                    list[i].Label = str;
                    lc.Update(list[i]);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            GlobalState.BaseUrl = null;
            GlobalState.ExcludedNames = null;
            GlobalState.KeyLabels = null;
        }
    }
}
