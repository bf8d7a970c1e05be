/*
 * Long timestamp whose Guid Id comes from NewId.NextGuid at construction.
 */
namespace PelraVex.Model
{
    using MassTransit;
    using System;

    internal class TimestampItem : IGuidKeyed
    {
        public Guid Id { get; set; } = NewId.NextGuid();

        public long Timestamp { get; set; }
    }
}
