/*
 * Extends Json.NET's default property mapping so that data-contract attributes on API models can
 * rename members, hide them or drop their default values, even without DataContract on the class.
 * One static instance is shared.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace App.Platform.Api.Configuration
{
	/// <summary>
	/// Honours <c>[DataMember(Name = …, EmitDefaultValue = …)]</c> and <c>[IgnoreDataMember]</c> also on
	/// classes without <c>[DataContract]</c>; <c>[JsonProperty]</c> still wins where both are present.
	/// </summary>
	public class DataMemberContractResolver : DefaultContractResolver
	{
		public static readonly DataMemberContractResolver Instance = new DataMemberContractResolver();

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);

			// IgnoreDataMember is checked before anything else, so it hides a member even when
			// DataMember or JsonProperty is also present.
			if (member.GetCustomAttribute<IgnoreDataMemberAttribute>(true) != null)
			{
				property.Ignored = true;
				return property;
			}

			var dataMember = member.GetCustomAttribute<DataMemberAttribute>(true);

			if (dataMember != null && member.GetCustomAttribute<JsonPropertyAttribute>(true) == null)
			{
				if (!string.IsNullOrEmpty(dataMember.Name))
				{
					property.PropertyName = dataMember.Name;
				}

				// A default handling already set on the property is kept; otherwise
				// EmitDefaultValue false drops the default, e.g. a null Attachment.Url is left
				// out.
				if (!dataMember.EmitDefaultValue && property.DefaultValueHandling == null)
				{
					property.DefaultValueHandling = DefaultValueHandling.Ignore;
				}

				// A property whose setter is private is made writable, so the server's value can
				// still be read into it.
				if (!property.Writable && member is PropertyInfo info && info.GetSetMethod(true) != null)
				{
					property.Writable = true;
				}
			}

			return property;
		}
	}
}
