namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings: each member gives its own name, with the placeholders its callers fill.
    /// </summary>
    internal static class CryptoSettings
    {
        internal static string Iq => nameof(Iq);
        internal static string Ml => nameof(Ml);
        internal static string Na => nameof(Na);
        internal static string Pi => nameof(Pi);
        internal static string Pt => nameof(Pt);
    }
}
