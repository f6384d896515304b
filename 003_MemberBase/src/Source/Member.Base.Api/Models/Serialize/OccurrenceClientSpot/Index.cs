/*
 * Describes one spot in an occurrence's room map: its id, its disabled and reserved flags, and the
 * room map spot it points to. Every member is written, even when it holds a default value.
 */
using Member.Base.Api.Models.Serialize.RoomMapSpot;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.OccurrenceClientSpot
{
    [DataContract]
    public class Index
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "disabled")]
        public bool Disabled { get; set; }

        [DataMember(Name = "reserved")]
        public bool Reserved { get; set; }

        [DataMember(Name = "room_map_spot")]
        public RoomMapSpot.Index RoomMapSpot { get; set; }
    }
}
