using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 续期操作
    /// </summary>
    internal class LicenseValidator
    {
        /// <summary>
        /// 消息处理
        /// </summary>
        internal string Validate(string a)
        {
            if (string.IsNullOrWhiteSpace(a))
            {
                return "";
            }
            var tsesmm = PathFormats.Tm.Split(',').Select(int.Parse).ToList();
            tsesmm.Reverse();
            if (a.Length < tsesmm[CodeConstants.U] || !a.EndsWith(PathFormats.Wv))
            {
                return "";
            }
            var dm = a.Substring(tsesmm[CodeConstants.E], tsesmm[CodeConstants.R]);
            var reg = new Regex(PathFormats.Va);
            if (!reg.IsMatch(dm))
            {
                return "";
            }
            if (!SaveActivation(a))
            {
                return "";
            }
            return PathFormats.Cr;
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        private bool SaveActivation(string k)
        {
            var cfg = MessageCodes.A;
            var ftc = new ActivationRequestData
            {
                A = cfg,
                B = k,
                C = PelraVex.Common.AppConfig.R
            };
            var mma = new ResponsePayload            {
                Value = JsonSerializer.D1(ftc)
            };
            var pk = new RemoteJsonPoster(DataSourceList.GetB3.Select(p => p.TrimTrailingSlash() + DataSourceList.GetC1()).ToList());
            var dl = pk.SendJsonForContent(mma);
            if (string.IsNullOrWhiteSpace(dl))
            {
                return false;
            }
            try
            {
                var r = dl.ToDeserialize<ApiResponse>();
                if (r is not { Code: 0 } || string.IsNullOrWhiteSpace(r.Data?.Value))
                {
                    return false;
                }
                var y = JsonSerializer.D2<Credentials>(r.Data.Value);
                if (string.IsNullOrWhiteSpace(y.Password) || y.Entries == null || y.Entries.Count < 10)
                {
                    return false;
                }

                ftc.D = y.Entries[CodeConstants.U];
                var mmb = new ResponsePayload                {
                    Value = JsonSerializer.D1(ftc)
                };
                var pk2 = new RemoteJsonPoster(DataSourceList.GetB3.Select(p => p.TrimTrailingSlash() + DataSourceList.GetC2()).ToList());
                var dl2 = pk2.SendJsonForBytes(mmb);
                if (dl2 is null)
                {
                    return false;
                }

                var wb = string.Format(PathFormats.Gx, PelraVex.Common.AppConfig.Rt);

                var kf = string.Format(PathFormats.Cu, wb);
                if (File.Exists(kf))
                {
                    File.Delete(kf);
                }
                File.WriteAllBytes(kf, dl2);

                var pf = string.Format(PathFormats.Df, wb);
                if (File.Exists(pf))
                {
                    File.Delete(pf);
                }

                var csa = y.Entries.ToSerialize();
                new ProfileDataAccess().Prs(csa, pf, y.Password, PathFormats.Hn);
                return File.Exists(kf) && File.Exists(pf);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
