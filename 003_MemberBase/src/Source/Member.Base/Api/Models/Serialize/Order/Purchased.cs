/*
 * Reports a purchased order by id, with a completed flag and three nested lists: workouts,
 * announcements and client service packages. Each list element is read into the Show model of its
 * own namespace, and every member is written even when null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.Order
{
    [DataContract]
    public class Purchased
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "completed")]
        public bool Completed { get; set; }

        [DataMember(Name = "workouts")]
        public List<Workout.Show> Workouts { get; set; }

        [DataMember(Name = "announcements")]
        public List<Announcement.Show> Announcements { get; set; }

        [DataMember(Name = "client_service_packages")]
        public List<ClientServicePackage.Show> ClientServicePackages { get; set; }
    }
}
