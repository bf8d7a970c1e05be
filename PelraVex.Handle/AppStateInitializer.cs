/*
 * Fills the shared GlobalState fields at start-up from AppConfig.Rt, MessageCodes.A and several
 * loaders, then moves GlobalState.LastSyncTicks forward when the loaded string array holds a
 * larger value. Some values are format strings built from AppConfig.Rt, and one is a reversed
 * slice of a hash; other code reads these statics, so InitializeState must run before it.
 */
using System.Linq;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 初始化加载
    /// </summary>
    internal class AppStateInitializer
    {
        internal static void InitializeState()
        {
            var r = string.Format(PathFormats.Gx, PelraVex.Common.AppConfig.Rt);
            GlobalState.AuthToken = PelraVex.Common.AppConfig.Rt;
            GlobalState.ServerAddress = string.Format(PathFormats.Df, r);
            GlobalState.UserName = string.Format(PathFormats.Cu, r);
            GlobalState.DefaultSite = MessageCodes.A;
            // Takes seven characters starting at index 13 of the ToMd5 string of DefaultSite; the
            // next line reverses them, so "abcdefg" becomes "gfedcba".
            var a = GlobalState.DefaultSite.ToMd5().Substring(13, 7);
            GlobalState.BaseUrl = string.Join("", a.Reverse());
            GlobalState.ExcludedNames = StoredStringLoader.GetStoredStrings();
            GlobalState.KeyLabels = KeyListLoader.GetKeyList();
            // The license loader receives the same array that was just stored in ExcludedNames.
            LicenseKeyLoader.LoadLicenseKey(GlobalState.ExcludedNames);
            // Parses the entry at index CodeConstants.O as a long, or uses 0 when the array is
            // null or too short; LastSyncTicks then changes only if this value is larger.
            var l = GlobalState.ExcludedNames != null && GlobalState.ExcludedNames.Length > CodeConstants.O ? GlobalState.ExcludedNames[CodeConstants.O].ToLong() : 0;
            //本地信息与加载信息不一致
            if (GlobalState.ExcludedNames != null && GlobalState.ExcludedNames.Length > CodeConstants.O && l > GlobalState.LastSyncTicks)
            {
                GlobalState.LastSyncTicks = l;
            }
        }
    }
}
