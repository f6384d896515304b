/*
 * Lists trainer activities through two GETs to the same route: IndexAsync sends it as is, while
 * IndexAsyncMobile adds a query string asking to include non-bookable activities.
 */
using System;
using Member.Base.Api.Models.TrainerActivities.Index;
namespace Member.Base.Api.Controllers.Services
{
  public class TrainerActivitiesController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.TrainerActivities.Index.Response> IndexAsync(Member.Base.Api.Models.TrainerActivities.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.TrainerActivities.Index.Request();
          var uri = "/api/unified/services/trainer_activities";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.TrainerActivities.Index.Request, Member.Base.Api.Models.TrainerActivities.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

public async System.Threading.Tasks.Task<Member.Base.Api.Models.TrainerActivities.Index.Response> IndexAsyncMobile(Member.Base.Api.Models.TrainerActivities.Index.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.TrainerActivities.Index.Request();
          var uri = "/api/unified/services/trainer_activities";
      uri +=".json";
// The query goes after ".json", giving
// /api/unified/services/trainer_activities.json?include_non_bookable=true; it is fixed in the path
// rather than set on the request object, which is still passed to SendAsync.
uri +="?include_non_bookable=true";

      return await this.ServiceClient.SendAsync<Models.TrainerActivities.Index.Request, Models.TrainerActivities.Index.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }
}}
