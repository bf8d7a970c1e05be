using DwrUtility;
using PelraVex.Common;

namespace PelraVex.Handle
{
    /// <summary>
    /// 校验操作
    /// </summary>
    internal class RegistrySync
    {
        /// <summary>
        /// 启动校验
        /// </summary>
        internal static void SyncRegistry()
        {
            var f = AppStrings.Li;
            var v = AppConfig.R;
            var a = Cms.Gcv(f);
            if (!v.IsEquals(a))
            {
                Cms.Cas(f, v);
            }
        }
    }
}
