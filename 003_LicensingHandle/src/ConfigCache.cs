using PelraVex.DataAccess;
using PelraVex.Model;

namespace Licensing.Handle
{
    /// <summary>
    /// 程序操作
    /// </summary>
    internal class ConfigCache
    {
        private static readonly ConfigDataAccess Da = new ConfigDataAccess();

        private static AppConfig Current { get; set; }

        /// <summary>
        /// 获取数据
        /// </summary>
        internal AppConfig Get()
        {
            if (Current == null)
            {
                Current = Da.Get();
            }
            return Current;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        internal bool UpdateSettings(AppConfig m)
        {
            var b = Da.Update(m);
            if (b)
            {
                Current = Da.Get();
            }
            return b;
        }
    }
}
