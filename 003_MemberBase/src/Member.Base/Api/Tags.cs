/*
 * Holds the full list of combined tags and the selected one; each combined tag groups a name and
 * an image url with its underlying tag entries.
 */
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Tag;

namespace Member.Base.Api
{
    public class Tags
    {
		public List<CombinedTag> All { get; private set; }
        public CombinedTag Current { get; set; }

		public virtual void SetTags(List<CombinedTag> all)
		{
			this.All = all;
		}

		public class CombinedTag
        {
            public string Name { get; set; }
            public string TagImageUrl { get; set; }
            public List<Index> All { get; set; }
        }
    }
}
