/*
 * Tracks retry state: an attempt count, pending and failed flags, the tick value for the next
 * attempt, and the last error text.
 */
namespace PelraVex.Model
{
    internal class RetryInfo
    {
        public long Attempts { get; set; }

        public bool IsPending { get; set; }

        public bool IsFailed { get; set; }

        public long NextAttemptTicks { get; set; }

        public string LastError { get; set; }
    }
}
