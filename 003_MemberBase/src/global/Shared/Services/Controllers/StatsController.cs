/*
 * Records usage statistics. CreateAsync POSTs one stats request; the static Track methods each
 * build a tick with a feature, an operation name and status "ok", start CreateAsync on a fresh
 * controller and hand the running task to Await without waiting on it. Await keeps each task in a
 * shared static set until it finishes, so callers return at once while the sends continue in the
 * background.
 */
using System;
using Member.Base.Api.Models.Stats.Create;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Member.Base.Api.Controllers.Stats
{
  public class StatsController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Stats.Create.Response> CreateAsync(Member.Base.Api.Models.Stats.Create.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Stats.Create.Request();
          var uri = "/api/unified/stats/stats";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Stats.Create.Request, Member.Base.Api.Models.Stats.Create.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

        /// <summary>
        /// Shared across all controllers and threads; every access goes through lock (tasks).
        /// </summary>
        protected static HashSet<Task> tasks = new HashSet<Task>();

        protected static void Await(Task task)
        {
            // Don't release task until completed and track all sent statistics
            lock (tasks)
            {
                tasks.Add(task); // Keep task alive until completed
            }
            // ContinueWith with no options runs when the task finishes in any state, faulted or
            // cancelled included, so each added task is removed again; the lock is needed because
            // this continuation runs apart from the caller that added the task.
            task.ContinueWith(result =>
            {
                lock (tasks)
                {
                    tasks.Remove(task);
                }
            });
        }

        public static void TrackAppOpen()
        {
            // Tick for the application opening: FeatureName Application, OperationName the enum
            // name "Open", and no data items.
            Await(new StatsController().CreateAsync(new Request(){
                Tick = new Request.TickHash() {
                    FeatureName = Request.TickHash.FeatureNameEnum.Application,
                    OperationName = Request.TickHash.OperationNameEnum.Open.ToString(),
                    Status = "ok"}}));
        }

        public static void TrackAnnouncementView(long announcementId)
        {
            // Marks one announcement as viewed; the announcement id goes in a single data item
            // typed as the announcement media kind.
            Await(new StatsController().CreateAsync(new Request()
            {
                Tick = new Request.TickHash()
                {
                    FeatureName = Request.TickHash.FeatureNameEnum.Announcements,
                    OperationName = Request.TickHash.OperationNameEnum.View.ToString(),
                    Status = "ok",
                    DataItems = new List<Models.Stats.Create.DataItem>() {
                        new DataItem() {
                            Type = DataItem.TypeEnum.Heritage_Media_Announcement,
                            Id = announcementId
                        }
                    }
                }
            }));
        }

        public static void TrackAnnouncementPlay(long announcementId)
        {
            // Same as TrackAnnouncementView except that OperationName is "Play".
            Await(new StatsController().CreateAsync(new Request()
            {
                Tick = new Request.TickHash()
                {
                    FeatureName = Request.TickHash.FeatureNameEnum.Announcements,
                    OperationName = Request.TickHash.OperationNameEnum.Play.ToString(),
                    Status = "ok",
                    DataItems = new List<Models.Stats.Create.DataItem>() {
                        new DataItem() {
                            Type = DataItem.TypeEnum.Heritage_Media_Announcement,
                            Id = announcementId
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The caller picks the operation; its enum name becomes OperationName, and the workout id
        /// is attached as a single workout data item.
        /// </summary>
        public static void TrackWorkoutEvent(Request.TickHash.OperationNameEnum workoutEvent, long workoutId)
        {
            Await(new StatsController().CreateAsync(new Request()
            {
                Tick = new Request.TickHash()
                {
                    FeatureName = Request.TickHash.FeatureNameEnum.Workouts,
                    OperationName = workoutEvent.ToString(),
                    Status = "ok",
                    DataItems = new List<Models.Stats.Create.DataItem>() {
                        new DataItem() {
                            Type = DataItem.TypeEnum.Heritage_Workouts_Workout,
                            Id = workoutId
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Adds the exercise number to the operation name with an underscore, so Play with
        /// exerciseNum 3 is sent as "Play_3"; otherwise identical to the two-argument overload.
        /// </summary>
        public static void TrackWorkoutEvent(Request.TickHash.OperationNameEnum workoutEvent, long workoutId, int exerciseNum)
        {
            Await(new StatsController().CreateAsync(new Request()
            {
                Tick = new Request.TickHash()
                {
                    FeatureName = Request.TickHash.FeatureNameEnum.Workouts,
                    OperationName = string.Format("{0}_{1}", workoutEvent, exerciseNum),
                    Status = "ok",
                    DataItems = new List<Models.Stats.Create.DataItem>() {
                        new DataItem() {
                            Type = DataItem.TypeEnum.Heritage_Workouts_Workout,
                            Id = workoutId
                        }
                    }
                }
            }));
        }
    }}
