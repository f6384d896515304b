/*
 * Workout-screen buttons. These names match AreaSection but in another order, so the integer
 * values differ; for example, Workouts is 0 here and 1 there.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.MobileApplicationWorkout
{
    [DataContract]
    public enum Button
    {
        [EnumMember(Value = "workouts")]
        Workouts,
        [EnumMember(Value = "media_files")]
        MediaFiles,
        [EnumMember(Value = "stopwatch")]
        Stopwatch,
    }
}
