/*
 * Reads and updates notification settings sets: PersonalAsync GETs the fixed personal route with
 * no id, and UpdateAsync PUTs to the set chosen by the id the caller passes. Both swap a null
 * request for an empty one and return the service client's typed response.
 */
using System;
using Member.Base.Api.Models.NotificationSettingsSet.Personal;
using Member.Base.Api.Models.NotificationSettingsSet.Update;
namespace Member.Base.Api.Controllers.Settings
{
  public class NotificationSettingsSetsController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.NotificationSettingsSet.Personal.Response> PersonalAsync(Member.Base.Api.Models.NotificationSettingsSet.Personal.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.NotificationSettingsSet.Personal.Request();
          var uri = "/api/unified/settings/notification_settings_sets/personal";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.NotificationSettingsSet.Personal.Request, Member.Base.Api.Models.NotificationSettingsSet.Personal.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.NotificationSettingsSet.Update.Response> UpdateAsync(long id, Member.Base.Api.Models.NotificationSettingsSet.Update.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.NotificationSettingsSet.Update.Request();
          // For id 5 the PUT goes to /api/unified/settings/notification_settings_sets/5.json, and
          // the request object is passed along to SendAsync with it.
          var uri = "/api/unified/settings/notification_settings_sets/" + string.Format("{0}", id);
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.NotificationSettingsSet.Update.Request, Member.Base.Api.Models.NotificationSettingsSet.Update.Response>(uri, System.Net.Http.HttpMethod.Put, request);
    }

}}
