using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.MobileApplications.Settings
{
	/// <summary>
	/// MobileApplications.Settings response object
	/// </summary>
	[DataContract]
	public class Response : App.Platform.Api.ResponseMessage
	{
		/// <summary>
		/// MobileApplications.Settings response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "buttons")]
		public List<Member.Base.Api.Models.Serialize.MobileApplicationButton.Index> Buttons { get; set; }

		/// <summary>
		/// MobileApplications.Settings response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "sections")]
		public List<Member.Base.Api.Models.Serialize.MobileApplicationSection.Index> Sections { get; set; }

		/// <summary>
		/// MobileApplications.Settings response message
		/// </summary>
		/// <returns></returns>
		[DataMember(Name = "workouts")]
		public List<Member.Base.Api.Models.Serialize.MobileApplicationWorkout.Index> Workouts { get; set; }
	}
}
