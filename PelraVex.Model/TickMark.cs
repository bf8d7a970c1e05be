namespace PelraVex.Model
{
    /// <summary>
    /// Records one tick value for each McId.
    /// </summary>
    internal class TickMark
    {
        /// <summary>
        /// Machine guid
        /// </summary>
        public string McId { get; set; }

        public long Ticks { get; set; }
    }
}
