namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings read through a parser; each holds the plainest value that parses.
    /// </summary>
    internal static class LookupStrings
    {
        internal static string DecodedText01 => "2000-01-01";
    }
}
