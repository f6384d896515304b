/*
 * Holds the signed-in user, club, club settings, profile and product types, refreshed through
 * Update. Update merges new values over the old ones and swaps cover urls that are not absolute
 * for placeholder names. It also sets the shared clock's time zone from the club and maps product
 * type names to filter values.
 */
using System.Collections.Generic;
using System.Linq;

using System;
using Member.Base.Api.Models;
using Xamarin.Forms;
using Member.Base.Api.Models.ContentProviderCategories.Index;

namespace Member.Base.Api
{
	public class Session
	{
        #region Public properties

        public Models.Serialize.User.Auth CurrentUser { get; protected set; }
        public Models.Serialize.Club.Auth CurrentClub { get; protected set; }
        public Models.Serialize.Club.Settings CurrentClubSettings { get; protected set; }

        public Models.Serialize.Profile.Form CurrentUserProfile { get; set; }

        public List<Request.UnifiedFiltersHash.TypeEnum> ProductTypes { get; set; }


        #endregion

        #region Methods

        public void Update(Models.Serialize.User.Auth user = null, Models.Serialize.Club.Auth club = null, Models.Serialize.Club.Settings clubSettings = null, List<string> productTypes = null)
        {
            // A null argument keeps the current value, so a caller can refresh only the club
            // settings without clearing the user or club.
            this.CurrentUser = user ?? this.CurrentUser;
            this.CurrentClub = club ?? this.CurrentClub;
            this.CurrentClubSettings = clubSettings ?? this.CurrentClubSettings;

            if (CurrentClubSettings != null)
            {
                // Runs on the merged settings on each call. A null or relative url is replaced by
                // the placeholder name, and a well-formed absolute url is kept.
                CurrentClubSettings.TrainerDefaultCoverWallUrl = 
                    Uri.IsWellFormedUriString(CurrentClubSettings.TrainerDefaultCoverWallUrl ?? string.Empty, UriKind.Absolute) 
                        ? CurrentClubSettings.TrainerDefaultCoverWallUrl  
                        : "trainer_cover_image_placeholder";
                
                CurrentClubSettings.ClientDefaultCoverWallUrl = 
                    Uri.IsWellFormedUriString(CurrentClubSettings.ClientDefaultCoverWallUrl ?? string.Empty, UriKind.Absolute) 
                        ? CurrentClubSettings.ClientDefaultCoverWallUrl  
                        : "member_cover_image_placeholder";
            }

            // With no club the clock uses UTC. Otherwise the club's TimeZone is looked up by id in
            // the TZDB provider, and an unknown id throws.
            App.Platform.Ioc.Resolver.Resolve<App.Platform.Clock>().TimeZone = this.CurrentClub == null ? NodaTime.DateTimeZone.Utc : NodaTime.DateTimeZoneProviders.Tzdb[this.CurrentClub.TimeZone];

            // Rebuilt on every call, so leaving out productTypes resets the list to all four
            // types. "program", "video" and "merchandise" map directly, and any other name becomes
            // Workout, so ["course","workout"] yields two Workout entries.
            this.ProductTypes = productTypes != null ? new List<Request.UnifiedFiltersHash.TypeEnum>(productTypes.Select(p =>
            {
                switch (p)
                {
                    case "program": return Request.UnifiedFiltersHash.TypeEnum.Program;

                    case "video": return Request.UnifiedFiltersHash.TypeEnum.Video;

                    case "merchandise": return Request.UnifiedFiltersHash.TypeEnum.Merchandise;
                }
                return Request.UnifiedFiltersHash.TypeEnum.Workout;
            })) : new List<Request.UnifiedFiltersHash.TypeEnum> { Request.UnifiedFiltersHash.TypeEnum.Merchandise, Request.UnifiedFiltersHash.TypeEnum.Program, Request.UnifiedFiltersHash.TypeEnum.Video, Request.UnifiedFiltersHash.TypeEnum.Workout };
        }

        #endregion
    }
}
