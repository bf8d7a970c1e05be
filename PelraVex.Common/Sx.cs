namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings: each member gives its own name, with the placeholders its callers fill.
    /// </summary>
    internal static class Sx
    {
        internal static string Ad => nameof(Ad);
        internal static string Ah => nameof(Ah);
        internal static string Bx => nameof(Bx);
        internal static string Ib => nameof(Ib);
        internal static string Jq => nameof(Jq);
        internal static string Ln => nameof(Ln);
        internal static string Ul => nameof(Ul);
        internal static string Wg => nameof(Wg);
        internal static string Xn => nameof(Xn);
    }
}
