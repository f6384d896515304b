/*
 * Wire values for the mobile app's area sections, buttons and main sections. Under DataContract
 * serialization, each member is written and read as its EnumMember string, not its integer.
 */
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.MobileApplicationSection
{
    [DataContract]
    public enum AreaSection
    {
        [EnumMember(Value = "stopwatch")]
        Stopwatch,
        [EnumMember(Value = "workouts")]
        Workouts,
        [EnumMember(Value = "media_files")]
        MediaFiles,
    }

    /// <summary>
    /// This is a separate type from the Button enum in the workout namespace. That enum has
    /// different members and different wire strings.
    /// </summary>
    [DataContract]
    public enum Button
    {
        [EnumMember(Value = "left_button")]
        LeftButton,
        [EnumMember(Value = "right_button")]
        RightButton,
    }

    [DataContract]
    public enum Section
    {
        [EnumMember(Value = "timetable")]
        Timetable,
        [EnumMember(Value = "trainers")]
        Trainers,
        [EnumMember(Value = "classes")]
        Classes,
        [EnumMember(Value = "products")]
        Products,
        [EnumMember(Value = "my_development")]
        MyDevelopment,
    }
}
