/*
 * Keyed binary record holding an int Id and a Guid, a creation time, header and body bytes, a file
 * name, a content type and checksum bytes.
 */
namespace PelraVex.Model
{
    using System;

    internal class BlobRecord : IKeyed
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }

        public DateTime CreatedAt { get; set; }

        public byte[] Header { get; set; }

        public byte[] Body { get; set; }

        public string FileName { get; set; }

        public string ContentType { get; set; }

        public byte[] Checksum { get;set; }
    }
}
