/*
 * Builds a license request, sends it once at start and schedules a repeat through WhileHelper
 * every 43,200,000 ms (twelve hours), building a new request each time. SendRequest serializes the
 * request together with values from Bootstrapper.A, posts it to the DataSourceList addresses and
 * passes the decoded RetryInfo to ApplyLicense. Every failure path calls Nvh.Ini(true) and returns
 * false.
 */
using System;
using System.Linq;
using DwrUtility;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 许可操作
    /// </summary>
    internal class LicenseChecker
    {
        /// <summary>
        /// 启动许可校验
        /// </summary>
        internal bool Start(out LicenseRequest m)
        {
            m = CreateRequest();
            // Each scheduled run builds its own request, so it picks up later changes to
            // RefreshSeconds and ExcludedNames; only the first request is returned through m.
            WhileHelper.StartAsync(false, 43200000, () => { SendRequest(CreateRequest()); });
            return SendRequest(m);
        }

        private static LicenseRequest CreateRequest()
        {
            // The two Cms.B calls run only when the data is empty and RefreshSeconds equals
            // CodeConstants.I.
            if (GlobalState.IsDataEmpty && GlobalState.RefreshSeconds == CodeConstants.I)
            {
                Cms.B(AppStrings.Eh, AppStrings.Ye, AppStrings.Mu, CodeConstants.U);
                Cms.B(AppStrings.Eh, AppStrings.Ye, AppStrings.De, false);
            }
            return new LicenseRequest
            {
                C = MessageCodes.A,
                B = GlobalState.RefreshSeconds == CodeConstants.I
            };
        }

        private static bool SendRequest(LicenseRequest m)
        {
            var p = Bootstrapper.A.Result;
            // F holds the first ExcludedNames entry only when m.B is set and the array is not
            // empty; A holds the current local time in ticks.
            var b = new ResponsePayload            {
                Value = JsonSerializer.D1(new LicenseRequestData
                {
                    E = PelraVex.Common.AppConfig.R,
                    C = m.C,
                    B = m.B,
                    A = DateTime.Now.Ticks,
                    F = (m.B && GlobalState.ExcludedNames != null && GlobalState.ExcludedNames.Length > 0 ? GlobalState.ExcludedNames[0] : null),
                    G = p.A,
                    H = p.B,
                    I = p.C,
                    J = p.D,
                    K = p.E,
                    L = p.F,
                    M = p.G,
                    N = p.H,
                    O = p.I
                })
            };
            // Each source address loses its trailing slash before the DataSourceList.B() suffix is
            // added.
            var i = new JsonUrlSender(DataSourceList.GetB3.Select(n => n.TrimTrailingSlash() + DataSourceList.B()).ToList());
            var o = i.SendJsonToUrls(b);
            // An empty or whitespace reply counts as failure, as do a non-zero Code, an empty
            // Data.Value, a null RetryInfo and any exception below.
            if (string.IsNullOrWhiteSpace(o))
            {
                Nvh.Ini(true);
                return false;
            }
            try
            {
                var s = CommonExtensions.ToDeserialize<ApiResponse>(o);
                if (s is not { Code: 0 } || string.IsNullOrWhiteSpace(s.Data.Value))
                {
                    Nvh.Ini(true);
                    return false;
                }
                var r = JsonSerializer.D2<RetryInfo>(s.Data.Value);
                if (r is null)
                {
                    Nvh.Ini(true);
                    return false;
                }
                // Only this path passes a computed value to Nvh.Ini: NextAttemptTicks goes to
                // Svh.A first, then the result of ApplyLicense goes to Nvh.Ini and is returned.
                var a = r.ApplyLicense(m);
                Svh.A(r.NextAttemptTicks);
                Nvh.Ini(a);
                return a;
            }
            catch (Exception)
            {
                Nvh.Ini(true);
                return false;
            }
        }
    }
}
