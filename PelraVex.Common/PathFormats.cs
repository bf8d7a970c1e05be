namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings: each member gives its own name, with the placeholders its callers fill.
    /// </summary>
    internal static class PathFormats
    {
        internal static string Cr => nameof(Cr);
        internal static string Cu => "{0}/" + nameof(Cu);
        internal static string Df => "{0}/" + nameof(Df);
        internal static string Gx => "{0}" + nameof(Gx);
        internal static string Hn => nameof(Hn);
        internal static string Ni => nameof(Ni);
        internal static string Va => nameof(Va);
        internal static string Wv => nameof(Wv);

        /// <summary>
        /// A comma list of lengths that LicenseValidator reverses and indexes (U, E and R): the
        /// least length of an activation code, and the start and length of the part that Va must
        /// match, so that a code of the form Va...Wv is sent to the server.
        /// </summary>
        internal static string Tm => "2,0,0,0,0,0,4,0,0";
    }
}
