using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace App.Platform.Forms.FSS.Stylesheets
{
	/// <summary>
	/// A stylesheet sent as several JSON documents: <see cref="Data"/> is them merged into one, later
	/// documents overriding the properties of earlier ones.
	/// </summary>
	public class Json
	{
		public Json(IEnumerable<JObject> documents)
		{
			Data = new JObject();

			if (documents == null)
			{
				return;
			}

			var settings = new JsonMergeSettings
			{
				MergeArrayHandling = MergeArrayHandling.Replace,
				MergeNullValueHandling = MergeNullValueHandling.Merge
			};

			foreach (var document in documents)
			{
				if (document != null)
				{
					Data.Merge(document, settings);
				}
			}
		}

		public JObject Data { get; }
	}
}
