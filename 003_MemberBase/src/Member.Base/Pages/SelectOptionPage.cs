/*
 * List page for picking one option. Each OptionList item is wrapped with a Selected flag by
 * comparing its ValuePropertyName value with SelectedOption, optionally sorted, and shown with
 * OptionCell. Tapping stores the tapped item's value and rebuilds the list so the mark moves.
 * Callers await WaitForResult, which completes when Done closes the page or when the page is
 * detached from its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Utils;
using Member.Base.Cells;
using Xamarin.Forms;

namespace Member.Base.Pages
{
    public class SelectOptionPage<T> : AsyncBaseListViewPage<OptionCell> where T : class
    {
        public string PageTitle { get; }
        public Func<T, string> SortExpression { get; }

        public SelectOptionPage(string pageTitle = null, Func<T, string> sortExpression = null)
        {
            PageTitle = pageTitle;
            SortExpression = sortExpression;

            // Set here and again in SetupUI; a null title falls back to the localized default.
            Title = PageTitle ?? Localization.SelectOptionPage.Title;
        }

        public IEnumerable<object> OptionList { get; set; }
        public object SelectedOption { get; set; }

        public string TitlePropertyName { get; set; }
        public string DescriptionPropertyName { get; set; }
        public string ValuePropertyName { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            Title = PageTitle ?? Localization.SelectOptionPage.Title;
        }

        public override void UpdateView()
        {
            base.UpdateView();

            // The template is replaced on every update so the cells use the current property
            // names.
            ListView.ItemTemplate = new DataTemplate(() => new OptionCell(TitlePropertyName, DescriptionPropertyName));

            ReloadListView();
        }

        protected override Task OnItemTapped(object item)
        {
            // Items are always OptionWithSelectedStatus, because ReloadListView builds them that
            // way.
            var option = (OptionWithSelectedStatus)item;
            SelectedOption = option.Option.GetPropertyValue(ValuePropertyName);
            ReloadListView();

            return Task.FromResult(true);
        }

        protected void ReloadListView()
        {
            // A null OptionList leaves the list with no items; an item that is not a T gets a null
            // Option but still gets its selected flag.
            var options = OptionList?.Select(option => new OptionWithSelectedStatus()
            {
                Option = option as T,
                Selected = Equals(option.GetPropertyValue(ValuePropertyName), SelectedOption)
            }).ToList();

            // Sorting keys on the wrapped option, so for a null Option the sort expression
            // receives null.
            if (SortExpression != null && options != null)
            {
                options = options.OrderBy(cell => SortExpression(cell.Option)).ToList();
            }

            ListView.ItemsSource = options;
        }

		/// <summary>
		/// Only the Done button is added; the base toolbar setup is not run, so no locations button
		/// appears.
		/// </summary>
		protected override void SetupToolbar()
        {
			var toolbarDone = new Button
			{
				Command = new Command(Close),
				Text = Localization.SelectOptionPage.Done,
				StyleClass = new string[] { "ToolbarLayoutButtonToolbarRectangleButton" },
				ClassId = "ToolbarRectangleButton"
			};

			ToolbarElements.Add(toolbarDone);
		}

		protected void Close()
		{
			try
			{
#pragma warning disable
				Navigation.PopAsync().ConfigureAwait(false);
				taskSource?.TrySetResult(true);
#pragma warning restore
			}
			catch (Exception)
			{
				//ignored
			}
		}

		protected TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Detaching from the parent also completes the wait, and TrySetResult makes a second
            // completion after Close harmless.
            if (Parent == null)
                taskSource?.TrySetResult(true);
        }

        public async Task<bool> WaitForResult()
        {
            return await taskSource.Task;
        }

        public class OptionWithSelectedStatus
        {
            public T Option { get; set; }
            public bool Selected { get; set; }
        }
    }
}
