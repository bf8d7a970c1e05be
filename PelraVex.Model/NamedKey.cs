/*
 * Key and name pair; each new instance gets a fresh Guid Id from MassTransit's NewId.NextGuid.
 */
namespace PelraVex.Model
{
    using MassTransit;
    using System;

    internal class NamedKey : IGuidKeyed
    {
        public Guid Id { get; set; } = NewId.NextGuid();

        public string Key { get; set; }

        public string Name { get; set; }
    }
}
