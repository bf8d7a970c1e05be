/*
 * Links a Guid Id to a string key and its label.
 */
namespace PelraVex.Model
{
    using System;

    internal class KeyLabel
    {
        public Guid Id { get; set; }

        public string Key { get; set; }

        public string Label { get; set; }
    }
}
