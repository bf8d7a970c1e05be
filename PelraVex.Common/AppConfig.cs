using System;

namespace PelraVex.Common
{
    /// <summary>
    /// Program paths, fixed Guids and settings.
    /// </summary>
    internal static class AppConfig
    {
        /// <summary>
        /// The program folder, ending with a separator (a test host gives its base folder without one).
        /// </summary>
        internal static string Rt => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// The folder of the Setting file.
        /// </summary>
        internal static string Rts => Rt;

        /// <summary>
        /// The program's version.
        /// </summary>
        internal static string R => typeof(AppConfig).Assembly.GetName().Version.ToString();

        /// <summary>
        /// The main data file.
        /// </summary>
        internal static string GetDataPath => Rt + nameof(GetDataPath);

        /// <summary>
        /// The config data file.
        /// </summary>
        internal static string DataFilePath => Rt + nameof(DataFilePath);

        /// <summary>
        /// The data files' password.
        /// </summary>
        internal static string ProductName => typeof(AppConfig).Assembly.GetName().Name;

        internal static string ConfigName => nameof(ConfigName);

        /// <summary>
        /// The default choice; sites without a category carry it.
        /// </summary>
        internal static Guid DefaultCategoryId { get; } = Guid.Empty;

        /// <summary>
        /// The "all" choice, also the category of a quick-created site.
        /// </summary>
        internal static Guid AllCategoryId { get; } = new Guid("00000000-0000-0000-0000-000000000001");

        /// <summary>
        /// The "ungrouped" choice.
        /// </summary>
        internal static Guid UngroupedCategoryId { get; } = new Guid("00000000-0000-0000-0000-000000000002");

        internal static string Cn => nameof(Cn);
    }
}
