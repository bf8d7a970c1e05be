/*
 * Long Begin and End values associated with a McId string.
 */
namespace PelraVex.Model
{
    internal class TimeWindow
    {
        public string McId { get; set; }

        public long Begin { get; set; }

        public long End { get; set; }
    }
}
