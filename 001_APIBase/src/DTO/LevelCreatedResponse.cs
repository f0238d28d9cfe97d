/*
 * Response data for a created level: its Guid, version, raw creator ID bytes and creation
 * timestamp.
 */
using System;

namespace APIBase.DTO
{
    public class LevelCreatedResponse
    {
        public Guid Id { get; set; }
        public int Version { get; set; }
        public byte[] CreatorId { get; set; }
        public DateTimeOffset CreationDate { get; set; }
    }
}
