/*
 * Keyed entry holding an int Id, a long value and a label.
 */
namespace PelraVex.Model
{
    internal class LogEntry : IKeyed
    {
        public int Id { get; set; }

        public long Value { get; set; }

        public string Label { get; set; }
    }
}
