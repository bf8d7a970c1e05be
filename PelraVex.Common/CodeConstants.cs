namespace PelraVex.Common
{
    /// <summary>
    /// Indexes and lengths used on the stored strings, key lists and generated keys.
    /// </summary>
    internal static class CodeConstants
    {
        internal const int E = 4;

        internal const int I = 1;

        internal const int O = 0;

        internal const int P = 3;

        internal const int Q = 5;

        internal const int R = 8;

        internal const int T = 3;

        internal const int U = 2;

        internal const int W = 6;

        internal const int Y = 5;
    }

    /// <summary>
    /// Digits by name.
    /// </summary>
    internal static class DigitProvider
    {
        internal const int Digit1 = 1;

        internal const int Digit3 = 3;

        internal const int Digit4 = 4;

        internal const int Digit8 = 8;
    }
}
