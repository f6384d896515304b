/*
 * Maps each occurrence operation to a unified schedule endpoint and sends it through the inherited
 * ServiceClient: reads go as GET, join and wait as PUT, precheck as POST, and the cancel, decline,
 * late-cancel and leave calls as DELETE. On top of these, PerformActionAsync turns an Action value
 * into the matching call. The id-based overload builds the request, sends it and folds the outcome
 * into an ActionResponse. The two model-based overloads feed it the occurrence's id and lock
 * version and, only on success, copy the returned join and waiting-list state back onto the model
 * they were given.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Index = Member.Base.Api.Models.Occurrences.Index;
using Cancel = Member.Base.Api.Models.Occurrences.Cancel;
using Decline = Member.Base.Api.Models.Occurrences.Decline;
using LateCancel = Member.Base.Api.Models.Occurrences.LateCancel;
using Leave = Member.Base.Api.Models.Occurrences.Leave;
using Show = Member.Base.Api.Models.Occurrences.Show;
using RoomMap = Member.Base.Api.Models.Occurrences.RoomMap;
using Join = Member.Base.Api.Models.Occurrences.Join;
using Wait = Member.Base.Api.Models.Occurrences.Wait;

namespace Member.Base.Api.Controllers.Schedule
{
    public class OccurrencesController : App.Platform.Api.Controller
    {
        public async Task<Index.Response> IndexAsync(Index.Request request = null)
        {
            // Every endpoint method swaps a null request for an empty one, so callers may omit it
            // and SendAsync never receives null.
            request = request ?? new Index.Request();
            var endpoint = "/api/unified/schedule/occurrences.json";
            return await ServiceClient.SendAsync<Index.Request, Index.Response>(endpoint, HttpMethod.Get, request);
        }
        
        /// <summary>
        /// Cancel, Decline, LateCancel and Leave differ only in the path segment; all four send
        /// DELETE with the occurrence id in the route.
        /// </summary>
        public async Task<Cancel.Response> CancelAsync(long id, Cancel.Request request = null)
        {
            request = request ?? new Cancel.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/cancel.json";
            return await ServiceClient.SendAsync<Cancel.Request, Cancel.Response>(endpoint, HttpMethod.Delete, request);
        }
        
        public async Task<Decline.Response> DeclineAsync(long id, Decline.Request request = null)
        {
            request = request ?? new Decline.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/decline.json";
            return await ServiceClient.SendAsync<Decline.Request, Decline.Response>(endpoint, HttpMethod.Delete, request);
        }
        
        public async Task<LateCancel.Response> LateCancelAsync(long id, LateCancel.Request request = null)
        {
            request = request ?? new LateCancel.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/late_cancel.json";
            return await ServiceClient.SendAsync<LateCancel.Request, LateCancel.Response>(endpoint, HttpMethod.Delete, request);
        }
        
        public async Task<Leave.Response> LeaveAsync(long id, Leave.Request request = null)
        {
            request = request ?? new Leave.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/leave.json";
            return await ServiceClient.SendAsync<Leave.Request, Leave.Response>(endpoint, HttpMethod.Delete, request);
        }
        
        /// <summary>
        /// Show and RoomMap are GETs scoped to one occurrence by its id.
        /// </summary>
        public async Task<Show.Response> ShowAsync(long id, Show.Request request = null)
        {
            request = request ?? new Show.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}.json";
            return await ServiceClient.SendAsync<Show.Request, Show.Response>(endpoint, HttpMethod.Get, request);
        }
        
        public async Task<RoomMap.Response> RoomMapAsync(long id, RoomMap.Request request = null)
        {
            request = request ?? new RoomMap.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/room_map.json";
            return await ServiceClient.SendAsync<RoomMap.Request, RoomMap.Response>(endpoint, HttpMethod.Get, request);
        }
        
        /// <summary>
        /// Join and Wait send PUT with the occurrence id in the route.
        /// </summary>
        public async Task<Join.Response> JoinAsync(long id, Join.Request request = null)
        {
            request = request ?? new Join.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/join.json";
            return await ServiceClient.SendAsync<Join.Request, Join.Response>(endpoint, HttpMethod.Put, request);
        }
        
        public async Task<Wait.Response> WaitAsync(long id, Wait.Request request = null)
        {
            request = request ?? new Wait.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/wait.json";
            return await ServiceClient.SendAsync<Wait.Request, Wait.Response>(endpoint, HttpMethod.Put, request);
        }
        
        /// <summary>
        /// Precheck reuses the Join request and response types but posts to precheck.json, so its
        /// result is read through the same Occurrence and error fields as JoinAsync.
        /// </summary>
        public async Task<Join.Response> PreCheckAsync(long id, Join.Request request = null)
        {
            request = request ?? new Join.Request();
            var endpoint = $"/api/unified/schedule/occurrences/{id}/precheck.json";
            return await ServiceClient.SendAsync<Join.Request, Join.Response>(endpoint, HttpMethod.Post, request);
        }

        /// <summary>
        /// For list-row models: sends the action without a room-map spot. Only when Success is true
        /// does it overwrite the row's joined, requested and waiting flags, waiting-list position,
        /// attended count and available Actions with the server's values. On failure the model is
        /// left as it was, and the caller inspects the returned ActionResponse.
        /// </summary>
        public async Task<ActionResponse> PerformActionAsync(Models.Serialize.Occurrence.Index occurrence, Member.Base.Api.Models.Serialize.Occurrence.Action action, Models.Serialize.Client.Index onBehalfOf)
        {
            var response = await PerformActionAsync(occurrence.Id, occurrence.LockVersion, action, onBehalfOf);
            if (response.Success)
            {
                // Each field is copied individually, so the caller keeps the same model instance
                // and its other properties are untouched.
                occurrence.IsJoined = response.Result.IsJoined;
                occurrence.IsRequested = response.Result.IsRequested;
                occurrence.IsWaiting = response.Result.IsWaiting;
                occurrence.PositionOnWaitingList = response.Result.PositionOnWaitingList;
                occurrence.AttendedClientsCount = response.Result.AttendedClientsCount;
                occurrence.Actions = response.Result.Actions;
            }
            return response;
        }

        /// <summary>
        /// Same as the Index overload, but for the form model, which also forwards its
        /// RoomMapSpotId; only the Join and Precheck cases put that spot into their request.
        /// </summary>
        public async Task<ActionResponse> PerformActionAsync(Models.Serialize.Occurrence.Form occurrence, Member.Base.Api.Models.Serialize.Occurrence.Action action, Models.Serialize.Client.Index onBehalfOf)
        {
            var response = await PerformActionAsync(occurrence.Id, occurrence.LockVersion, action, onBehalfOf, occurrence.RoomMapSpotId);
            if (response.Success)
            {
                occurrence.IsJoined = response.Result.IsJoined;
                occurrence.IsRequested = response.Result.IsRequested;
                occurrence.IsWaiting = response.Result.IsWaiting;
                occurrence.PositionOnWaitingList = response.Result.PositionOnWaitingList;
                occurrence.AttendedClientsCount = response.Result.AttendedClientsCount;
                occurrence.Actions = response.Result.Actions;
                
            }
            return response;
        }
        
        /// <summary>
        /// Builds the request for the given action, awaits the matching endpoint method and reports
        /// Success when the returned StatusCode is None. ClientId comes from onBehalfOf and is null
        /// when onBehalfOf is null; only Join and Precheck send the lock version and spot id.
        /// Example: Join for occurrence 42 with lock version 7, no spot and no onBehalfOf sends
        /// ClientId null, LockVersion 7 and RoomMapSpotId null as a PUT to the join endpoint.
        /// </summary>
        public async Task<ActionResponse> PerformActionAsync(long occurrenceId, long? occurrenceLockVersion, Member.Base.Api.Models.Serialize.Occurrence.Action action, Models.Serialize.Client.Index onBehalfOf, long? spotId = null)
        {
            // Starts with Success false, Result null and IsNotEnoughCreditsError false; each case
            // fills in only what it knows.
            var result = new ActionResponse();
            switch (action)
            {
                case Member.Base.Api.Models.Serialize.Occurrence.Action.Cancel:
                    var cancelResponse = await CancelAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.Cancel.Request
                    {
                        ClientId = onBehalfOf?.Id
                    });
                    // StatusCode.None is the only value treated as success; the response's
                    // Occurrence is passed through as Result either way.
                    result.Success = cancelResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = cancelResponse.Occurrence;
                    return result;
                case Member.Base.Api.Models.Serialize.Occurrence.Action.Decline:
                    var declineResponse = await DeclineAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.Decline.Request
                    {
                        ClientId = onBehalfOf?.Id
                    });
                    result.Success = declineResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = declineResponse.Occurrence;
                    return result;
                case Member.Base.Api.Models.Serialize.Occurrence.Action.Join:
                    var joinResponse = await JoinAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.Join.Request
                    {
                        ClientId = onBehalfOf?.Id,
                        LockVersion = occurrenceLockVersion,
                        RoomMapSpotId = spotId
                    });
                    result.Success = joinResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = joinResponse.Occurrence;
                    // Errors are checked apart from Success: the flag is true when any error has
                    // type not_enough_credits, whatever the status code, and stays false when
                    // there are no errors.
                    if (joinResponse.Occurrence?.Errors?.Any() == true)
                    {
                        result.IsNotEnoughCreditsError = joinResponse.Occurrence.Errors.Any(x => x.Type == "not_enough_credits");
                    }
                    return result;
                case Member.Base.Api.Models.Serialize.Occurrence.Action.Precheck:
                    // Precheck mirrors Join, including the credit check, but goes through
                    // PreCheckAsync.
                    var  preCheckResponse = await PreCheckAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.Join.Request
                    {
                        ClientId = onBehalfOf?.Id,
                        LockVersion = occurrenceLockVersion,
                        RoomMapSpotId = spotId
                    });
                    result.Success = preCheckResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = preCheckResponse.Occurrence;
                    if (preCheckResponse.Occurrence?.Errors?.Any() == true)
                    {
                        result.IsNotEnoughCreditsError = preCheckResponse.Occurrence.Errors.Any(x => x.Type == "not_enough_credits");
                    }
                    return result;
                // LateCancel, Leave and Wait follow the Cancel pattern: ClientId only, Success
                // from the status code, Result from the returned occurrence.
                case Member.Base.Api.Models.Serialize.Occurrence.Action.LateCancel:
                    var lateCancelResponse = await LateCancelAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.LateCancel.Request
                    {
                        ClientId = onBehalfOf?.Id
                    });
                    result.Success = lateCancelResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = lateCancelResponse.Occurrence;
                    return result;
                case Member.Base.Api.Models.Serialize.Occurrence.Action.Leave:
                    var leaveResponse = await LeaveAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.Leave.Request
                    {
                        ClientId = onBehalfOf?.Id
                    });
                    result.Success = leaveResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = leaveResponse.Occurrence;
                    return result;
                case Member.Base.Api.Models.Serialize.Occurrence.Action.Wait:
                    var waitResponse = await WaitAsync(occurrenceId, new Member.Base.Api.Models.Occurrences.Wait.Request
                    {
                        ClientId = onBehalfOf?.Id
                    });
                    result.Success = waitResponse.StatusCode == App.Platform.Api.StatusCode.None;
                    result.Result = waitResponse.Occurrence;
                    return result;
                // An action with no case sends nothing and returns the default result, so Success
                // is false and the model-based overloads leave their model unchanged.
                default:
                    return result;
            }
        }
        
        /// <summary>
        /// Outcome of PerformActionAsync as callers see it; Result is the Form-shaped occurrence
        /// the server returned, which the model-based overloads copy from.
        /// </summary>
        public class ActionResponse
        {
            public Models.Serialize.Occurrence.Form Result { get; set; }
            
            public bool Success { get; set; }
            /// <summary>
            /// Set only by the Join and Precheck cases; every other action leaves it false.
            /// </summary>
            public bool IsNotEnoughCreditsError { get; set; }
        }
    }
}
