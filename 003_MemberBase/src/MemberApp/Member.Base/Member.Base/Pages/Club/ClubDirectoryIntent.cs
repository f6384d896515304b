/*
 * Carries the region picked on the regions page and the club picked on the clubs page on to the
 * next directory page.
 */
using App.Platform.Forms.Pages;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.Directory;

namespace Member.Base.Pages.Club
{
    public class ClubDirectoryIntent : EmptyIntent 
    {
        public Api.Models.Serialize.Region.Index SelectedRegion { get; set; }

        public Show SelectedClub { get; set; }   
    }
}
