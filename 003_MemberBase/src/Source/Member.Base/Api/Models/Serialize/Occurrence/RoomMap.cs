/*
 * Bundles an occurrence's room map: its id, the trainer lookup, the list of per-spot client states
 * and the room map layout itself.
 */
using Member.Base.Api.Models.Serialize.OccurrenceClientSpot;
using Member.Base.Api.Models.Serialize.User;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NewRoomMap = Member.Base.Api.Models.Serialize.RoomMap;

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    [DataContract]
    public class RoomMap
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "trainer")]
        public Lookup Trainer { get; set; }

        [DataMember(Name = "occurrence_client_spots")]
        public List<OccurrenceClientSpot.Index> OccurrenceClientSpots { get; set; }

        [DataMember(Name = "room_map")]
        public NewRoomMap.Index NewRoomMap { get; set; }
    }
}
