/*
 * Shows the user's money transactions from the past year with Income set to false, grouped under
 * headers that combine payment date and payee. PrepareRequest builds the filter, and LoadPageAsync
 * sends it and turns the response into sorted groups. On a non-success status it calls
 * OnPageFailed and leaves the list as it is.
 */
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Transactions.Money;
using Member.Base.Cells;
using Member.Base.Headers;
using Member.Base.Headers.GroupingCollections;
using Xamarin.Forms;
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(TransactionsHistoryPage))]
    public class TransactionsHistoryPage : AsyncBaseListViewPageWithIntent<EmptyIntent, TransactionCell>
    {
        #region Setup

        protected override void SetupControls()
        {
            base.SetupControls();
            // Matches the height of 25 given to each TextHeader below.
            ListView.GroupHeaderHeight = 25;
            ListView.HasUnevenRows = true;
            ListView.IsGroupingEnabled = true;
            ListView.GroupHeaderTemplate = new DataTemplate(() => new TextHeader { Height = 25 });
            Title = Localization.TransactionsHistoryPage.Title;
        }

        #endregion

        #region Data Load

        protected override async Task LoadPageAsync()
        {
            var moneyRequest = PrepareRequest();
            Response moneyResponse = await new TransactionsController().MoneyAsync(moneyRequest);
            if (moneyResponse.StatusCode != App.Platform.Api.StatusCode.Success)
            {
                OnPageFailed();
                return;
            }

            // Taken from the raw response: true when it holds no transactions.
            nothingToShow = !moneyResponse.Data.Any();
            // Sorting before GroupBy keeps both the groups and the rows inside them newest first,
            // because GroupBy keeps first-seen order. The key is the date as dd/MM/yy in
            // Localization.Culture, where '/' becomes that culture's date separator, plus the
            // payee, so two payees on one day get separate headers. A null PaidAt throws at
            // .Value.
            ListView.ItemsSource = moneyResponse.Data
                .OrderByDescending(x => x.PaidAt)
                .GroupBy(x => string.Format("{0} {1}", x.PaidAt.Value.ToString("dd/MM/yy", Localization.Culture), x.Payee))
                .Select(grouping => new StringGrouping<Api.Models.Serialize.PaymentTransaction.Money>(grouping.Key, grouping));
        }

        /// <summary>
        /// Virtual so a subclass can change the window, page size or filters.
        /// </summary>
        protected virtual Api.Models.Transactions.Money.Request PrepareRequest()
        {
            // Asks for the first 100 records with Income false, from one year before today up to
            // today; PlusYears(-1) on 29 February gives 28 February.
            return new Api.Models.Transactions.Money.Request
            {
                Limit = new Api.Models.Transactions.Money.Request.LimitHash
                {
                    Start = 0,
                    Count = 100
                },
                UnifiedFilters = new Api.Models.Transactions.Money.Request.UnifiedFiltersHash
                {
                    Since = new NodaTime.LocalDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).PlusYears(-1),
                    Till = new NodaTime.LocalDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day),
                    Income = false
                }
            };
        }

        #endregion
    }
}
