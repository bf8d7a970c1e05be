/*
 * Captioned date range with an enabled flag, whose start and end may each stay null.
 */
namespace PelraVex.Model
{
    using System;

    internal class DateRange
    {
        public string Caption { get; set; }

        public bool IsEnabled { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
