namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings: each member gives its own name, with the placeholders its callers fill.
    /// </summary>
    internal static class DatabaseSettings
    {
        internal static string Lr => nameof(Lr);
        internal static string Wd => "{0}" + nameof(Wd);
        internal static string Wi => nameof(Wi);
    }
}
