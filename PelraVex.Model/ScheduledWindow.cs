/*
 * Long Begin and End values tied to a McId string, with Mode defaulting to 0.
 */
namespace PelraVex.Model
{
    internal class ScheduledWindow
    {
        public string McId { get; set; }

        public long Begin { get; set; }

        public long End { get; set; }

        public int Mode { get; set; } = 0;
    }
}
