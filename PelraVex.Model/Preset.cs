/*
 * Pairs a Guid identifier with a label string.
 */
namespace PelraVex.Model
{
    using System;

    internal class Preset
    {
        public Guid Id { get; set; }

        public string Label { get; set; }
    }
}
