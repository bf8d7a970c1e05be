/*
 * Static theme name and window size, shared process-wide and unset until assigned.
 */
namespace PelraVex.Model
{
    internal class UserPreferences
    {
        internal static string Theme { get; set; }

        internal static int WindowWidth { get; set; }

        internal static int WindowHeight { get; set; }
    }
}
