using System;
using System.IO;
using System.Linq;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace Licensing.Handle
{
    /// <summary>
    /// 允许续签
    /// </summary>
    internal static class LicenseExtensions
    {
        internal static bool ApplyLicense(this LicenseResponseData e, LicenseRequest m)
        {
            E.G18 = e.F;
            e.UpdateLocalTime();
            WriteTimestamp(e.A);
            ReencryptionService.ReencryptRecords(m.B, e.B);
            return e.D;
        }
        /// <summary>
        /// 调整本地时间
        /// </summary>
        private static void UpdateLocalTime(this LicenseResponseData e)
        {
            var d = string.Format(AppStrings.Wd, PelraVex.Common.AppConfig.Rts);
            //使用的时候才调整本地时间
            if (!File.Exists(d))
            {
                return;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new FileDiskService(d, false), null, Hrs.B);
                var col = liteDatabase.GetCollection<MachineRecord>(AppStrings.Wi);
                var cei = col.FindById(1);
                if (cei == null)
                {
                    return;
                }
                cei.A = e.E;
                col.Update(cei);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private static void WriteTimestamp(long t)
        {
            if (!AppState.A3.Fe())
            {
                return;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new FileDiskService(AppState.A3, false), null, AppState.A6);
                var sc = liteDatabase.GetCollection<StoredProfile>(PathFormats.Hn);
                var sg = sc.FindAll().FirstOrDefault();
                if (string.IsNullOrWhiteSpace(sg?.S))
                {
                    return;                    
                }

                var sa = sg.S.ToDeserialize<string[]>();
                sa[CodeConstants.O] = t.ToString();

                sg.S = sa.ToSerialize();
                sc.Update(sg);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
