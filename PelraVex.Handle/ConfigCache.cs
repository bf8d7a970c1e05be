using PelraVex.DataAccess;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 程序操作
    /// </summary>
    internal class ConfigCache
    {
        private static readonly ConfigDataAccess Da = new ConfigDataAccess();

        private static ConfigModel Current { get; set; }

        /// <summary>
        /// 获取数据
        /// </summary>
        internal ConfigModel Get()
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
        internal bool UpdateSettings(ConfigModel m)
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
