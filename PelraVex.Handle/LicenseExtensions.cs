using System;
using System.IO;
using System.Linq;
using LiteDB;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 允许续签
    /// </summary>
    internal static class LicenseExtensions
    {
        internal static bool ApplyLicense(this RetryInfo e, LicenseRequest m)
        {
            E.G18 = e.LastError;
            e.UpdateLocalTime();
            WriteTimestamp(e.Attempts);
            ReencryptionService.ReencryptRecords(m.B, e.IsPending);
            return e.IsFailed;
        }
        /// <summary>
        /// 调整本地时间
        /// </summary>
        private static void UpdateLocalTime(this RetryInfo e)
        {
            var d = string.Format(AppStrings.Wd, PelraVex.Common.AppConfig.Rts);
            //使用的时候才调整本地时间
            if (!File.Exists(d))
            {
                return;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new ConnectionString { Filename = d, Password = SessionState.B });
                var col = liteDatabase.GetCollection<LogEntry>(AppStrings.Wi);
                var cei = col.FindById(1);
                if (cei == null)
                {
                    return;
                }
                cei.Value = e.NextAttemptTicks;
                col.Update(cei);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private static void WriteTimestamp(long t)
        {
            if (!GlobalState.ServerAddress.FileExists())
            {
                return;
            }
            try
            {
                using var liteDatabase = new LiteDatabase(new ConnectionString { Filename = GlobalState.ServerAddress, Password = GlobalState.BaseUrl });
                var sc = liteDatabase.GetCollection<Preset>(PathFormats.Hn);
                var sg = sc.FindAll().FirstOrDefault();
                if (string.IsNullOrWhiteSpace(sg?.Label))
                {
                    return;                    
                }

                var sa = sg.Label.ToDeserialize<string[]>();
                sa[CodeConstants.O] = t.ToString();

                sg.Label = sa.ToSerialize();
                sc.Update(sg);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
