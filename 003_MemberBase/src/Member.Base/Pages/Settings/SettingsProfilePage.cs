/*
 * Loads the signed-in user's profile and the country list, binds a single table of editable cells
 * to that profile form, and saves the form back through the profile controller. SetupControls
 * builds the cells and the table with binding paths only. LoadPageAsync later fills in the data
 * and sets the binding context, so the table must already exist when it runs. The form's Locale
 * field does double duty: while the page is open it holds the app's current UI language for the
 * picker, and Save swaps the stored server value back in when the user leaves it unchanged. When
 * the language does change, Save re-runs the background login and returns to the home page.
 */
using System.Collections.Generic;
using System.Linq;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Controllers.Users;
using System.Threading.Tasks;
using Member.Base.Api.Models.Profile.Update;
using Member.Base.Api.Models.Serialize.Error;
using App.Platform.Ioc;
using App.Platform.Forms.Pages;
using Member.Base.Cells;
using Member.Base.Api.Models.Serialize.Country;
using Member.Base.Api.Models.Serialize.Profile;
using Member.Base.Commands;
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using App.Platform.Forms;
using Member.Base.Services;
using TableView = App.Platform.Forms.Controls.TableView;
using EntryCell = Member.Base.Cells.EntryCell;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsProfilePage))]
    public class SettingsProfilePage : AsyncContentPageWithIntent<EmptyIntent>
    {
        /// <summary>
        /// Static, so the flag is shared by every instance of the page rather than held per page.
        /// </summary>
        public static bool IsAvailable { get; set; } = true;
        /// <summary>
        /// Locale as the server returned it, kept because LoadPageAsync overwrites Model.Locale
        /// with the UI language before binding.
        /// </summary>
        private string _realLocaleCode = null;

        #region Model

        /// <summary>
        /// Profile form bound to the table. Its Locale differs from the server value between load
        /// and save.
        /// </summary>
        public Api.Models.Serialize.Profile.Form Model { get; set; }
        public List<Api.Models.Serialize.Country.Index> CountriesList { get; set; }

        #endregion

        #region Controls

        protected TableView TableView { get; set; }
        /// <summary>
        /// Kept as a property, unlike the other cells, so LoadPageAsync can hand it the country
        /// options once they are fetched.
        /// </summary>
        protected SelectOptionCell<Api.Models.Serialize.Country.Index> CountryCell { get; set; }

        #endregion

        #region Initialization

        protected override async Task LoadPageAsync()
        {
            // Both requests run one after the other, and nothing here catches a failure from
            // either.
            Model = (await new ProfileController().ShowAsync()).User;
            _realLocaleCode = Model.Locale;

            // Makes the language picker show the language the app is using now, not the stored
            // one, which may differ or be missing.
            Model.Locale = Localization.CurrentLanguageCode;
            CountriesList = (await new CountriesController().IndexAsync()).Countries;
            // Guards the case where the cell was never built. TableView below has no such guard.
            if (CountryCell != null)
            {
                CountryCell.OptionList = CountriesList;
            }
            // Setting the context last makes every binding path declared in SetupControls resolve
            // against the fully loaded form in one pass.
            TableView.BindingContext = Model;
        }

        protected override void SetupControls()
        {
            // Cells get binding paths only. Values appear once LoadPageAsync sets the table's
            // BindingContext.
            Title = Localization.SettingsProfilePage.Title;

            // Name and Avatar cell
            NameAndAvatarCell nameAndAvatarCell = new NameAndAvatarCell()
            {
                Placeholder = Localization.SettingsProfilePage.NamePlaceholder
            };
            nameAndAvatarCell.View.StyleId = "Name And Avatar Cell";
            nameAndAvatarCell.NameEntry.SetBinding(Entry.TextProperty, nameof(Form.Name));
            // A nested path: the avatar binds to the Url property of the form's Image object, not
            // to the Image itself.
            nameAndAvatarCell.SetBinding(NameAndAvatarCell.ImageProperty, nameof(Form.Image) + ".Url");

            // Title cell
            EntryCell titleCell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.TitleLabel,
                Placeholder = Localization.SettingsProfilePage.TitlePlaceholder
            };
            titleCell.View.StyleId = "Title Cell";
            titleCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.Title));

            // Gender cell
            SelectOptionCell<object> genderCell = new SelectOptionCell<object>(Navigation)
            {
                Label = Localization.SettingsProfilePage.SexLabel,
                OptionList = new List<SelectOptionCell<object>.GenericOption<bool?>>()
                {
                    new SelectOptionCell<object>.GenericOption<bool?>()
                    {
                        // Sex is a nullable bool: true shows Male, false shows Female, and null
                        // selects Not Declared.
                        Title = Localization.SettingsProfilePage.Male,
                        Value = true
                    },
                    new SelectOptionCell<object>.GenericOption<bool?>()
                    {
                        Title = Localization.SettingsProfilePage.Female,
                        Value = false
                    },
                    new SelectOptionCell<object>.GenericOption<bool?>()
                    {
                        Title = Localization.SettingsProfilePage.NotDeclared,
                        Value = null
                    }
                },
                TitlePropertyName = nameof(SelectOptionCell<object>.GenericOption<object>.Title),
                ValuePropertyName = nameof(SelectOptionCell<object>.GenericOption<object>.Value)
            };
            genderCell.View.StyleId = "Gender Cell";
            // The selected option is matched to Form.Sex through the Value property named in
            // ValuePropertyName.
            genderCell.SetBinding(SelectOptionCell<object>.SelectedOptionProperty, nameof(Form.Sex));

            // Date of Birth cell
            DatePickerCell dateOfBirthCell = new DatePickerCell()
            {
                Label = Localization.SettingsProfilePage.DateOfBirthLabel,
                DateFormat = "dd MMMM yyyy"
            };
            dateOfBirthCell.View.StyleId = "Date Of Birth Cell";
            dateOfBirthCell.SetBinding(DatePickerCell.DateProperty, nameof(Form.Dob));

            // MobileNo cell
            EntryCell mobileNoCell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.MobileNumberLabel,
                Placeholder = Localization.SettingsProfilePage.MobileNumberPlaceholder
            };
            mobileNoCell.View.StyleId = "Mobile No Cell";
            mobileNoCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.MobileNo));

            // PhoneNo cell
            EntryCell phoneCell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.PhoneNumberLabel,
                Placeholder = Localization.SettingsProfilePage.PhoneNumberPlaceholder
            };
            phoneCell.View.StyleId = "Phone No Cell";
            phoneCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.PhoneNo));

            // WorkNo cell
            EntryCell workNoCell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.WorkNumberLabel,
                Placeholder = Localization.SettingsProfilePage.WorkNumberPlaceholder
            };
            workNoCell.View.StyleId = "Work No Cell";
            workNoCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.WorkNo));

            // Address1 cell
            EntryCell address1Cell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.Address1Label,
                Placeholder = Localization.SettingsProfilePage.Address1Placeholder
            };
            address1Cell.View.StyleId = "Address 1 Cell";
            address1Cell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.Address1));

            // Address2 cell
            EntryCell address2Cell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.Address2Label,
                Placeholder = Localization.SettingsProfilePage.Address2Placeholder
            };
            address2Cell.View.StyleId = "Address 2 Cell";
            address2Cell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.Address2));

            // Address3 cell
            EntryCell address3Cell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.Address3Label,
                Placeholder = Localization.SettingsProfilePage.Address3Placeholder
            };
            address3Cell.View.StyleId = "Address 3 Cell";
            address3Cell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.Address3));

            // Town cell
            EntryCell townCell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.TownLabel,
                Placeholder = Localization.SettingsProfilePage.TownPlaceholder
            };
            townCell.View.StyleId = "Town Cell";
            townCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.Town));

            // Postcode cell
            EntryCell postcodeCell = new EntryCell()
            {
                Label = Localization.SettingsProfilePage.PostcodeLabel,
                Placeholder = Localization.SettingsProfilePage.PostcodePlaceholder
            };
            postcodeCell.View.StyleId = "Postcode Cell";
            postcodeCell.ValueEntry.SetBinding(Entry.TextProperty, nameof(Form.Postcode));

            // Country cell
            CountryCell = new SelectOptionCell<Api.Models.Serialize.Country.Index>(Navigation, Localization.SettingsProfilePage.CountryLabel, (country) => country.Name)
            {
                Label = Localization.SettingsProfilePage.CountryLabel,
                TitlePropertyName = nameof(Api.Models.Serialize.Country.Index.Name),
                ValuePropertyName = nameof(Api.Models.Serialize.Country.Index.Id)
            };
            CountryCell.View.StyleId = "Country Cell";
            // Form.CountryId is compared with each country's Id, while the list shows Name. The
            // options list is empty until LoadPageAsync assigns CountriesList.
            CountryCell.SetBinding(SelectOptionCell<Api.Models.Serialize.Country.Index>.SelectedOptionProperty, nameof(Form.CountryId));

            // Language cell
            var localization = Resolver.Resolve<Localization>();
            // Options are the supported languages, with the Name shown and the Code stored, so
            // Form.Locale receives a language code.
            SelectOptionCell<object> languageCell = new SelectOptionCell<object>(Navigation)
            {
                Label = Localization.SettingsProfilePage.LanguageLabel,
                OptionList = new List<SelectOptionCell<object>.GenericOption<string>>(localization.SupportedLanguages.Select((Localization.Locale l) => new SelectOptionCell<object>.GenericOption<string>()
                {
                    Title = l.Name,
                    Value = l.Code
                })),
                TitlePropertyName = nameof(SelectOptionCell<object>.GenericOption<object>.Title),
                ValuePropertyName = nameof(SelectOptionCell<object>.GenericOption<object>.Value)
            };
            languageCell.View.StyleId = "Language Cell";
            languageCell.SetBinding(SelectOptionCell<object>.SelectedOptionProperty, nameof(Form.Locale));

            // Cells appear in this order in one untitled section.
            TableView = new TableView
            {
                Root = new TableRoot("")
                {
                    new TableSection("")
                    {
                        nameAndAvatarCell,
                        titleCell,
                        genderCell,
                        dateOfBirthCell,
                        mobileNoCell,
                        phoneCell,
                        workNoCell,
                        address1Cell,
                        address2Cell,
                        address3Cell,
                        townCell,
                        postcodeCell,
                        CountryCell,
                        languageCell
                    }
                }
            };
        }

        protected override void SetupLayout()
        {
            // The base layout runs first, then Content is replaced by a stack that holds only the
            // table.
            base.SetupLayout();
            Content = new StackLayout
            {
                Children =
                {
                    TableView
                }
            };
        }

        #endregion

        #region Tool Bar

        protected override void SetupToolbar()
        {
            // The toolbar has a single button, and it triggers Save.
            ToolbarElements.Add(new Button()
            {
                StyleClass = new[]
                {
                    App.Platform.Theming.Resources.ToolbarLayoutButtonToolbarRectangleButton
                },
                ClassId = "ToolbarRectangleButton",
                Command = new Command(Save),
                Text = Localization.SettingsProfilePage.SaveButtonText,
            });
        }

        #endregion


        #region Events

        /// <summary>
        /// Declared async void so a Command can invoke it directly. The caller cannot await it, and
        /// the button can fire it again while a save is still running.
        /// </summary>
        public async void Save()
        {
            // An exact, case-sensitive comparison, made before any normalisation. It decides
            // whether the picker was left on the UI language.
            var isSameAsSelected = Localization.CurrentLanguageCode == Model.Locale;
            if (isSameAsSelected)
            {
                // Picker untouched, so the server's original locale is sent back rather than the
                // UI language. For example, with UI "en-GB" and stored "fr-fr", "fr-fr" is
                // restored.
                Model.Locale = _realLocaleCode;
            }

            Model.Locale = Model.Locale?.ToLower();
            // Only a code with exactly two dash-separated parts is re-cased, so "EN-gb" becomes
            // "en-GB". "zh-hant-tw" stays all lower case, and a code with no dash stays lower
            // case.
            var locale = Model.Locale?.Split('-');
            if (locale != null && locale.Length == 2)
            {
                Model.Locale = locale[0] + "-" + locale[1].ToUpper();
            }

            var request = new Request
            {
                User = Model
            };
            var response = await new ProfileController().UpdateAsync(request);
            // A null anywhere in the chain makes the comparison false, so that case falls through
            // to the null check below.
            if (response?.User?.Errors?.Count > 0)
            {
                // Only the first returned error is reported.
                Api.Models.Serialize.Error.Index error = response.User.Errors[0];
                var errorText = Localization.SettingsEditBillingAddressPage.UnknownError;
                try
                {
                    // The message is looked up by field and error type. A lookup that throws, such
                    // as a missing key, leaves the generic unknown-error text in place.
                    errorText = Localization.SettingsProfilePage.Errors[error.On][error.Type];
                }
                catch { }
                await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, errorText, Localization.SettingsEditBillingAddressPage.Ok);
            }
            else if (response?.User == null)
            {
                // A response, or a user inside it, that comes back null is reported as an unknown
                // error.
                await DisplayAlert(Localization.SettingsEditBillingAddressPage.Error, Localization.SettingsEditBillingAddressPage.UnknownError, Localization.SettingsEditBillingAddressPage.Ok);
            }
            else
            {
                var app = Resolver.Resolve<App.Platform.Forms.Application>() as Application;
                // Defaults to a completed task, so the await below is harmless when no refresh is
                // needed.
                Task proceedLoginTask = Task.FromResult(true);
                // Refresh only when the user actually picked a language, and it differs from the
                // UI language ignoring case. For example, UI "en-GB" and a pick of "de-DE" trigger
                // it, while UI "en-GB" and a pick of "EN-GB" do not.
                bool needRefresh = !isSameAsSelected && (Localization.CurrentLanguageCode?.ToUpper() != Model.Locale?.ToUpper());
                if (needRefresh)
                {
                    Localization.CurrentLanguageCode = Model.Locale;
                    // Switches the UI language first, then starts the background login for the
                    // current session user without awaiting it, so it runs while the alert is
                    // shown.
                    proceedLoginTask = app.ProceedBackgroundLogin(Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser.Id, false);
                }

                await DisplayAlert(Localization.SettingsEditBillingAddressPage.Success, Localization.SettingsProfilePage.SuccessMessage, Localization.SettingsEditBillingAddressPage.Ok);

                if (needRefresh)
                {
                    // The home page is shown only after the background login finishes, so it is
                    // rebuilt in the new language.
                    await proceedLoginTask;
                    await app.ShowHomePage();
                }
            }
        }

        #endregion
    }
}
