/*
 * Wraps three schedule calls on the appointments routes: a GET for the time slots of one
 * appointment, and two POSTs that share the create request and response models, one to create an
 * appointment and one to the precheck route. Each method swaps a null request for an empty one,
 * builds a route, appends ".json" and awaits the service client.
 */
using System;
using Member.Base.Api.Models.Appointments.TimeSlots;
using Member.Base.Api.Models.Appointments.Create;
namespace Member.Base.Api.Controllers.Schedule
{
  public class AppointmentsController : App.Platform.Api.Controller
  {
    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Appointments.TimeSlots.Response> TimeSlotsAsync(Member.Base.Api.Models.Appointments.TimeSlots.Request request = null, long? appointmentId = null)
    {

            request = request ?? new Member.Base.Api.Models.Appointments.TimeSlots.Request();
          // With appointmentId 7 the route is
          // /api/unified/schedule/appointments/7/time_slots.json; with a null appointmentId the
          // literal ":appointment_id" segment is left in the path as written.
          var uri = appointmentId != null ? "/api/unified/schedule/appointments/" + string.Format("{0}", appointmentId) + "/time_slots" : "/api/unified/schedule/appointments/:appointment_id/time_slots";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Appointments.TimeSlots.Request, Member.Base.Api.Models.Appointments.TimeSlots.Response>(uri, System.Net.Http.HttpMethod.Get, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Appointments.Create.Response> CreateAsync(Member.Base.Api.Models.Appointments.Create.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Appointments.Create.Request();
          var uri = "/api/unified/schedule/appointments";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Appointments.Create.Request, Member.Base.Api.Models.Appointments.Create.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }

    public async System.Threading.Tasks.Task<Member.Base.Api.Models.Appointments.Create.Response> PrecheckAsync(Member.Base.Api.Models.Appointments.Create.Request request = null)
    {

            request = request ?? new Member.Base.Api.Models.Appointments.Create.Request();
          // Takes the same request type as CreateAsync, so one populated request can be posted
          // here first and then to CreateAsync.
          var uri = "/api/unified/schedule/appointments/precheck";
      uri +=".json";

      return await this.ServiceClient.SendAsync<Member.Base.Api.Models.Appointments.Create.Request, Member.Base.Api.Models.Appointments.Create.Response>(uri, System.Net.Http.HttpMethod.Post, request);
    }
}}
