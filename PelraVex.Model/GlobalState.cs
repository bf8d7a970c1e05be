/*
 * Holds static settings and session state shared across the whole assembly, with no locking around
 * reads or writes. Values stay at their defaults (null, 0, false) until assigned, except
 * StartTicks, which captures the local clock when the type is first used. IsDataEmpty, IsExpired
 * and BaseDate are computed again on every read.
 */
namespace PelraVex.Model
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class GlobalState
    {
        internal static long StartTicks { get; set; } = DateTime.Now.Ticks;

        internal static string[] ValueKeys { get; set; }

        internal static string ServerAddress { get; set; }

        internal static string UserName { get; set; }

        internal static string AuthToken { get; set; }

        internal static string BaseUrl { get; set; }

        internal static string DefaultSite { get; set; }

        internal static string LogPath { get; set; }

        internal static string Culture { get; set; }

        internal static string[] ExcludedNames { get; set; }

        internal static List<KeyLabel> KeyLabels { get; set; }

        internal static int RefreshSeconds { get; set; }

        internal static Task PendingTask { get; set; }

        internal static int PageSize { get; set; }

        internal static int MaxRetries { get; set; }

        /// <summary>
        /// False only when both ExcludedNames and KeyLabels are non-null and each holds at least
        /// one item.
        /// </summary>
        internal static bool IsDataEmpty => ExcludedNames == null || ExcludedNames.Length == 0 || KeyLabels == null || KeyLabels.Count == 0;

        /// <summary>
        /// Strict greater-than against BaseDate, so while LastSyncTicks is still at its default 0
        /// this is false.
        /// </summary>
        internal static bool IsExpired => LastSyncTicks > BaseDate.Ticks;

        internal static DateTime BaseDate => new DateTime(638080416000000000L);

        internal static bool IsDebug { get; set; }

        internal static Guid? SelectedSiteId { get; set; }

        internal static int LeftWidth { get; set; }

        internal static int TopHeight { get; set; }

        /// <summary>
        /// Nullable, so an unset null stays distinct from an explicit false.
        /// </summary>
        internal static bool? IsLoggedIn { get; set; }

        internal static long LastSyncTicks { get; set; }

        internal static string CurrentUser { get; set; }

        internal static object ValueY { get; set; }

        internal static object ValueZ { get; set; }
    }
}
