using PelraVex.Common;
using PelraVex.Model;
using System;
using System.IO;
using System.Linq;

namespace Licensing.Handle
{
    /// <summary>
    /// 授权处理
    /// </summary>
    internal class LicenseValidator2
    {
        /// <summary>
        /// 获取授权
        /// </summary>
        /// <returns></returns>
        internal LicenseResult GetLicense()
        {
            if (AppState.A8 == null || AppState.A8.Length == 0)
            {
                return Error(AppStrings.Sa);
            }

            var dir = string.Format(PathFormats.Gx, PelraVex.Common.AppConfig.Rt);
            var ezf = string.Format(PathFormats.Cu, dir);
            // Nothing is sent unless the local file exists and A10 matches the expected code.
            if (!File.Exists(ezf) || AppState.A10 != CodeConstants.I)
            {
                return Error(AppStrings.Gr);
            }

            var act = JsonSerializer.D1(new LicenseRequest2
            {
                A = MessageCodes.A,
                B = AppState.A8[0]
            });

            // Each source entry is formatted into an upload URL, and the uploader tries them in
            // this order.
            var list = DataSourceList.GetB3.Select(p => string.Format(AppStrings.Ab, JsonHelper.Tes(p))).ToList();
            var cloud = new RemoteFileUploader(list);
            var res = cloud.UploadFileToUrls(ezf, act);
            return ParseResponse(res);
        }

        /// <summary>
        /// 解析远程授权
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private LicenseResult ParseResponse(string d)
        {
            if (string.IsNullOrWhiteSpace(d))
            {
                return Error(AppStrings.Rs);
            }
            try
            {
                var m = JsonHelper.ToDeserialize<ApiResponse>(d);
                // The wrapper must have Code 0 and a non-blank Data.S before the payload is read.
                // A null Data throws here, and the catch turns that into an error result.
                if (m == null || m.Code != 0 ||
                    string.IsNullOrWhiteSpace(m.Data.S))
                {
                    return Error(AppStrings.Dt);
                }

                return JsonSerializer.D2<LicenseResult>(m.Data.S);
            }
            catch (Exception ex)
            {
                return Error(AppStrings.Ww, ex);
            }
        }

        /// <summary>
        /// The exception is accepted, but only the message is carried in the result.
        /// </summary>
        private LicenseResult Error(string m, Exception e = null)
        {
            return new LicenseResult { A = false, B = m };
        }
    }
}
