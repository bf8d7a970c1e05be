using System.Linq;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace Licensing.Handle
{
    /// <summary>
    /// 初始化加载
    /// </summary>
    internal class AppStateInitializer
    {
        internal static void InitializeState()
        {
            var r = string.Format(PathFormats.Gx, PelraVex.Common.AppConfig.Rt);
            AppState.A5 = PelraVex.Common.AppConfig.Rt;
            AppState.A3 = string.Format(PathFormats.Df, r);
            AppState.A4 = string.Format(PathFormats.Cu, r);
            AppState.A7 = MessageCodes.A;
            var a = EncryptionHelper.Md5(AppState.A7).Substring(13, 7);
            AppState.A6 = string.Join("", a.Reverse());
            AppState.A8 = StoredStringLoader.GetStoredStrings();
            AppState.A9 = KeyListLoader.GetKeyList();
            LicenseKeyLoader.LoadLicenseKey(AppState.A8);
            var l = AppState.A8 != null && AppState.A8.Length > CodeConstants.O ? AppState.A8[CodeConstants.O].ToLong() : 0;
            //本地信息与加载信息不一致
            if (AppState.A8 != null && AppState.A8.Length > CodeConstants.O && l > AppState.A11)
            {
                AppState.A11 = l;
            }
        }
    }
}
