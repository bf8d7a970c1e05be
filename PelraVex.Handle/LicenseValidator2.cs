/*
 * Checks the license remotely. It first checks global state and that a local file exists, then
 * uploads that file with a serialized request to a list of endpoints through RemoteFileUploader,
 * and unwraps the reply into a DateRange. Failure paths return a DateRange with IsEnabled false
 * and a message in Caption rather than throwing.
 */
using PelraVex.Common;
using PelraVex.Model;
using System;
using System.IO;
using System.Linq;

namespace PelraVex.Handle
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
        internal DateRange GetLicense()
        {
            // ExcludedNames[0] is sent in the request below, so a null or empty array is rejected
            // first.
            if (GlobalState.ExcludedNames == null || GlobalState.ExcludedNames.Length == 0)
            {
                return Error(AppStrings.Sa);
            }

            var dir = string.Format(PathFormats.Gx, PelraVex.Common.AppConfig.Rt);
            var ezf = string.Format(PathFormats.Cu, dir);
            // Nothing is sent unless the file exists and RefreshSeconds equals CodeConstants.I.
            if (!File.Exists(ezf) || GlobalState.RefreshSeconds != CodeConstants.I)
            {
                return Error(AppStrings.Gr);
            }

            var act = JsonSerializer.D1(new LicenseRequest2
            {
                A = MessageCodes.A,
                B = GlobalState.ExcludedNames[0]
            });

            // Each base address from GetB3 has its trailing slash trimmed and is formatted with
            // AppStrings.Ab, and the uploader tries them in this order.
            var list = DataSourceList.GetB3.Select(p => string.Format(AppStrings.Ab, p.TrimTrailingSlash())).ToList();
            var cloud = new RemoteFileUploader(list);
            var res = cloud.UploadFileToUrls(ezf, act);
            // A null reply, which means every endpoint failed, becomes the AppStrings.Rs error in
            // ParseResponse.
            return ParseResponse(res);
        }

        /// <summary>
        /// 解析远程授权
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private DateRange ParseResponse(string d)
        {
            if (string.IsNullOrWhiteSpace(d))
            {
                return Error(AppStrings.Rs);
            }
            try
            {
                var m = CommonExtensions.ToDeserialize<ApiResponse>(d);
                // The wrapper must have Code 0 and a non-blank Data.Value before the payload is read.
                // A null Data throws here, and the catch turns that into an error result.
                if (m == null || m.Code != 0 ||
                    string.IsNullOrWhiteSpace(m.Data.Value))
                {
                    return Error(AppStrings.Dt);
                }

                return JsonSerializer.D2<DateRange>(m.Data.Value);
            }
            catch (Exception ex)
            {
                return Error(AppStrings.Ww, ex);
            }
        }

        private DateRange Error(string m, Exception e = null)
        {
            return new DateRange { IsEnabled = false, Caption = m };
        }
    }
}
