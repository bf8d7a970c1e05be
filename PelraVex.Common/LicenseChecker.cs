using System;
using System.Linq;
using System.Collections.Generic;

using PelraVex.Model;

namespace PelraVex.Common
{
    internal class LicenseChecker
    {
        /// <summary>
        /// Returns early when there is no token source or no key records; otherwise a failed check
        /// sets A10 and A19.
        /// </summary>
        internal static void ValidateActivation()
        {
            if (GlobalState.ExcludedNames == null || GlobalState.ExcludedNames.Length == 0 || GlobalState.KeyLabels == null || GlobalState.KeyLabels.Count <= 0) return;

            List<string> aa = new List<string>();
            // The key is built from the last character of each A8 entry in the index range,
            // followed by the last character of each A9 record's B.
            for (int i = DigitProvider.Digit3; i <= DigitProvider.Digit1 + DigitProvider.Digit4; i++) aa.Add(GlobalState.ExcludedNames[i].Last().ToString()); 

            // Records are ordered with SqlGuid comparison, which differs from Guid ordering, so
            // the key only matches when that comparer is used.
            List<Model.KeyLabel> whs = GlobalState.KeyLabels.OrderBy(p => new System.Data.SqlTypes.SqlGuid(p.Id)).ToList();
            List<string> bb = new List<string>();
            foreach (Model.KeyLabel wh in whs) bb.Add(wh.Label.Last().ToString());

            string s = string.Join("", aa) + string.Join("", bb);

            // The token fails if it does not decode, belongs to another machine id, has an End at
            // or before A11, or A11 is not later than the anchor ticks.
            TimeWindow token = JwtTokenReader.DecodeToken<TimeWindow>(GlobalState.ExcludedNames[DigitProvider.Digit8], s); if (token == null || GlobalState.DefaultSite != token.McId || token.End <= GlobalState.LastSyncTicks || !(GlobalState.LastSyncTicks > ClockAnchor.AnchorDate.Ticks)) { GlobalState.RefreshSeconds = DigitProvider.Digit8; GlobalState.IsDebug = true; } return; // 失效
        }
    }

    internal class JwtTokenReader
    {
        /// <summary>
        /// Expired or badly signed tokens return default(T); any other decode error propagates.
        /// </summary>
        public static T DecodeToken<T>(string token, string key) { try { JWT.IJsonSerializer serializer = new JWT.Serializers.JsonNetSerializer(); JWT.IDateTimeProvider service = new JWT.UtcDateTimeProvider(); JWT.IJwtValidator validator = new JWT.JwtValidator(serializer, service); JWT.IBase64UrlEncoder urlEncoder = new JWT.JwtBase64UrlEncoder(); JWT.IJwtDecoder decoder = new JWT.JwtDecoder(serializer, validator, urlEncoder); return decoder.DecodeToObject<T>(token, key, verify: true); } catch (JWT.TokenExpiredException) { return default(T); } catch (JWT.SignatureVerificationException) { return default(T); } }
    }

    internal class ClockAnchor
    {
        internal static DateTime AnchorDate { get; set; } = new DateTime(637581024000000000);
    }
}
