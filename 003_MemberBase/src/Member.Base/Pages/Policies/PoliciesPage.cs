/*
 * An empty list page of PolicyCell rows; all of its behavior comes from the inherited async list
 * page.
 */
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Gates.Unlock;
using Member.Base.Cells;
using Member.Base.Services;
using Xamarin.Forms;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;

namespace Member.Base.Pages.Policies
{
    [Provides(typeof(PoliciesPage))]
    public class PoliciesPage : AsyncBaseListViewPage<PolicyCell>
    {

    }
}
