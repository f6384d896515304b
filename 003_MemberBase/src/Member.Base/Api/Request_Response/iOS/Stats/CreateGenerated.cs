/*
 * Defines the request for recording one usage tick, and an empty response. The tick names a
 * feature through a nested enum and carries an operation name, a status and a list of DataItem
 * entries. No tick member is marked EmitDefaultValue = false, so each one is always written, with
 * null for unset strings or lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using App.Platform.Api;

namespace Member.Base.Api.Models.Stats.Create
{
    [DataContract]
    public class Request : RequestMessage
    {
        public Request() {}
        [DataMember(Name = "tick")]
        public TickHash Tick { get; set; }

        [DataContract]
        public class TickHash
        {
            public TickHash() {}
            /// <summary>
            /// Each feature is written as its EnumMember string: Application as application,
            /// Workouts as workouts, Announcements as announcements.
            /// </summary>
            [DataContract]
            public enum FeatureNameEnum
            {
                [EnumMember(Value = "application")]
                Application,
                [EnumMember(Value = "workouts")]
                Workouts,
                [EnumMember(Value = "announcements")]
                Announcements,
            };
            /// <summary>
            /// FeatureName is a non-nullable enum that is always sent. Left unset, it holds the
            /// first member, Application, so the tick reports application.
            /// </summary>
            [DataMember(Name = "feature_name")]
            public FeatureNameEnum FeatureName { get; set; }
            /// <summary>
            /// The wire strings are lowercase with underscores. For example, PreviewExercise maps
            /// to preview_exercise and WorkoutEnd maps to workout_end.
            /// </summary>
            [DataContract]
            public enum OperationNameEnum
            {
                [EnumMember(Value = "play")]
                Play,
                [EnumMember(Value = "open")]
                Open,
                [EnumMember(Value = "view")]
                View,
                [EnumMember(Value = "preview")]
                Preview,
                [EnumMember(Value = "preview_exercise")]
                PreviewExercise,
                [EnumMember(Value = "start")]
                Start,
                [EnumMember(Value = "skip")]
                Skip,
                [EnumMember(Value = "exercise_end")]
                ExerciseEnd,
                [EnumMember(Value = "workout_end")]
                WorkoutEnd,
                [EnumMember(Value = "play_video")]
                PlayVideo,
                [EnumMember(Value = "add_favorite")]
                AddFavorite,
            };
            /// <summary>
            /// OperationName and Status are plain strings, so whatever text the caller sets is sent
            /// verbatim, and null is written as null.
            /// </summary>
            [DataMember(Name = "operation_name")]
            public string OperationName { get; set; }
            [DataMember(Name = "status")]
            public string Status { get; set; }
            /// <summary>
            /// DataItems is written even when null, and an empty list is sent as an empty array.
            /// </summary>
            [DataMember(Name = "data_items")]
            public List<DataItem> DataItems { get; set; }
        }
    }

    [DataContract]
    public class Response : ResponseMessage
    {
        public Response() {}
    }
}
