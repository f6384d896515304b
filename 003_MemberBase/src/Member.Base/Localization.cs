/*
 * Holds the app's display strings as properties grouped into nested per-page classes, and fills
 * them from JSON locale files embedded in assemblies. Setting CurrentLanguageCode picks a
 * supported code, falling back to the device language and then to DefaultLanguageCode. When the
 * code changes, it merges the base assembly's files and then the app assembly's files onto this
 * same instance, so later files override earlier ones key by key. SupportedLanguages narrows the
 * built-in language list to the locales enabled by the current club settings. Every successful
 * file load also sets the application-wide FlowDirection resource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using App.Platform.Forms;
using App.Platform.Ioc;
using App.Platform.Utils;
using static Member.Base.Api.Models.Serialize.Error.Index;
using Member.Base.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using static System.String;
using AppDomain = App.Platform.Forms.AppDomain;
using Application = App.Platform.Forms.Application;

namespace Member.Base
{
    /// <summary>
    /// A single mutable instance serves as the string table. Its properties stay null until
    /// CurrentLanguageCode is first assigned, which loads the locale files and creates the nested
    /// page objects.
    /// </summary>
    public class Localization : ILocalization
    {
        /// <summary>
        /// Builds a new CultureInfo from the current code on each read, for example "ZH-CN" or
        /// "EN". Read it only after CurrentLanguageCode has been assigned, because the CultureInfo
        /// constructor throws on a null name.
        /// </summary>
        public CultureInfo Culture => new CultureInfo(CurrentLanguageCode);

        /// <summary>
        /// Computed on every read from the live session, so the result follows whichever club is
        /// current at that moment. The list order is always that of _allLanguages, because Where
        /// keeps the source order.
        /// </summary>
        public Locale[] SupportedLanguages
        {
            get
            {
                // Each step is null-conditional, so a missing session, missing club settings or
                // missing OtherLocales all yield null and lead to the unfiltered list below.
                var enabledLangs = Resolver.Resolve<IRuntimeSettingsService>().Session?.CurrentClubSettings?.OtherLocales;

                if (enabledLangs != null)
                {
                    // Keeps a built-in language when any enabled locale starts with its code,
                    // ignoring case. For example, "es-ES" keeps "ES" and "zh-cn" keeps "ZH-CN",
                    // but "zh-TW" does not keep "ZH-CN". An empty OtherLocales list gives an empty
                    // array, and the setter then falls through to DefaultLanguageCode.
                    return _allLanguages.Where(x => enabledLangs.Any(y => y.StartsWith(x.Code, StringComparison.OrdinalIgnoreCase))).ToArray();
                }

                // Returns the shared backing array itself, not a filtered copy.
                return _allLanguages;
            }
        }

        /// <summary>
        /// Null until the setter first runs. After that it only ever holds a code from
        /// SupportedLanguages or DefaultLanguageCode.
        /// </summary>
        private string _currentLanguageCode;

        public string CurrentLanguageCode
        {
            get => _currentLanguageCode;
            set
            {
                // Upper-cases the request so it can match the upper-case codes in _allLanguages by
                // plain equality. A null request stays null, matches nothing, and falls through to
                // the device language.
                value = value?.ToUpper();
                // The device language is compared by exact equality after upper-casing, so it only
                // helps when it equals a code such as "FR" or "ZH-CN" exactly.
                var deviceLanguage = Resolver.Resolve<IDevice>().Language.ToUpper();
                // Tries the requested code, then the device language, then DefaultLanguageCode,
                // checking the first two against the club-filtered list. For example, with "es"
                // requested, only "en-GB" and "fr-FR" enabled, and device language "fr": "ES" is
                // not supported, "FR" is, so the result is "FR". DefaultLanguageCode is used
                // as-is, even when the club does not enable it.
                var current = SupportedLanguages.FirstOrDefault(x => x.Code == value)?.Code
                              ?? SupportedLanguages.FirstOrDefault(x => x.Code == deviceLanguage)?.Code
                              ?? DefaultLanguageCode;
                value = current;

                // The field is updated before the files load, so Culture and the getter already
                // report the new code while PopulateObject runs.
                var oldLang = _currentLanguageCode;
                _currentLanguageCode = value;
                // Reloading happens only on an actual change, so setting the same language twice
                // does no file reads.
                if (oldLang != value)
                {
                    var app = Resolver.Resolve<AppDomain>();

                    // For the base assembly, first loads the default-language file and then the
                    // chosen one on top. The return value tells whether the base assembly had a
                    // file for the chosen code.
                    var append = TryUpdateLocale(value, app.BaseAssembly, true);
                    // Merges the app assembly's strings over the base ones. If the base lacked the
                    // chosen code, the app's default-language file is applied first. For example,
                    // with "TR" and no base TR file, the order is base EN, app EN, app TR. With a
                    // base TR file, it is base EN, base TR, app TR.
                    TryUpdateLocale(value, app.AppAssembly, !append);
                }
            }
        }

        /// <summary>
        /// Merges one embedded locale file into this instance and reports whether the file existed.
        /// With useDefaultCodeIsAbsent set, it first merges the DefaultLanguageCode file through a
        /// nested call that passes false, so the recursion goes only one level deep. The nested
        /// call's result is ignored.
        /// </summary>
        private bool TryUpdateLocale(string code, System.Reflection.Assembly assembly, bool useDefaultCodeIsAbsent = false)
        {
            if (useDefaultCodeIsAbsent)
            {
                // The default file goes in first so that any key missing from the requested file
                // keeps its default-language text rather than staying null or holding a previous
                // language's text.
                TryUpdateLocale(DefaultLanguageCode, assembly);
            }

            // The manifest resource name comes straight from the code, for example
            // "Locales/ZH-CN.json", so an embedded file's name must match the upper-case code
            // exactly.
            using (var resourceStream =
                assembly.GetManifestResourceStream($"Locales/{code}.json"))
            {
                // A missing resource is not an error: nothing is changed, FlowDirection is left as
                // it was, and the caller sees false.
                if (resourceStream == null)
                {
                    return false;
                }
                using (var reader = new StreamReader(resourceStream))
                {
                    // PopulateObject writes JSON values onto the existing object instead of
                    // building a new one. Keys absent from the file keep their current values, and
                    // existing nested page objects are filled in place with Newtonsoft's default
                    // settings. Property names are matched by Newtonsoft, which falls back to a
                    // case-insensitive match.
                    JsonConvert.PopulateObject(reader.ReadToEnd(), this);
                    // Set after each successful file, so the final value follows the last file
                    // actually loaded. Only the exact code "AR" switches the layout to
                    // right-to-left.
                    Application.Instance.SetResource("FlowDirection",
                        code == "AR" ? FlowDirection.RightToLeft : FlowDirection.MatchParent);
                    return true;
                }
            }
        }


        /// <summary>
        /// The final fallback for the setter and the base layer under every other language. Because
        /// it is a public settable property, a locale JSON file containing this key can also change
        /// it.
        /// </summary>
        public string DefaultLanguageCode { get; set; } = "EN";
        /// <summary>
        /// The fixed catalogue of languages the app can show. SupportedLanguages only filters it
        /// and never adds to it.
        /// </summary>
        private Locale[] _allLanguages { get; } =
        {
            new Locale
            {
                // Codes are kept upper case because the setter compares them by exact equality
                // after upper-casing its input. Each code also forms the embedded file name
                // Locales/{Code}.json.
                Code = "EN",
                Name = "English"
            },
            new Locale
            {
                Code = "ES",
                Name = "Español"
            },
            new Locale
            {
                Code = "TR",
                Name = "Türkçe"
            },
            new Locale
            {
                Code = "PT",
                Name = "Português"
            },
            new Locale
            {
                Code = "JA",
                Name = "日本語"
            },
            new Locale
            {
                Code = "NL",
                Name = "Dutch"
            },
            new Locale
            {
                Code = "FR",
                Name = "Français"
            },
            new Locale
            {
                Code = "DE",
                Name = "Deutsche"
            },
            new Locale
            {
                Code = "IT",
                Name = "Italiano"
            },
            new Locale
            {
                Code = "AR",
                Name = " عربى"
            },
            new Locale
            {
                Code = "CA",
                Name = "Català"
            },
            new Locale
            {
                Code = "ZH-CN",
                Name = "中文"
            }
        };


        /// <summary>
        /// A language entry: Code drives matching and file lookup, and Name is the label shown for
        /// it.
        /// </summary>
        public sealed class Locale
        {
            public string Code { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Maps each TypeEnum error kind to its message text. JSON object keys must therefore be
        /// convertible to TypeEnum values during deserialization.
        /// </summary>
        public class ErrorLocalization : Dictionary<TypeEnum, string>
        {
        }

        /// <summary>
        /// A second level of lookup keyed by arbitrary strings from the JSON, each holding its own
        /// TypeEnum-to-text map.
        /// </summary>
        public class ErrorsLocalization : Dictionary<string, ErrorLocalization>
        {
        }

        /// <summary>
        /// Like every page group below, this is null until a loaded locale file contains a matching
        /// object. It is then created by PopulateObject and reused by later merges.
        /// </summary>
        public SettingsPreferencesPageLocalization SettingsPreferencesPage { get; set; }

        public class SettingsPreferencesPageLocalization
        {
            public string SubscribeCalendar { get; set; }
            public string PushNotifications { get; set; }
            public string RedirectedTo { get; set; }
            public string DefaultLocation { get; set; }
            public string LinkedClientEmails { get; set; }
        }

        /// <summary>
        /// Filled from the "SettingsPermissionsPage" JSON object. Values ending in Pattern are
        /// presumably format strings whose placeholders are filled by their callers.
        /// </summary>
        public SettingsPermissionsPageLocalization SettingsPermissionsPage { get; set; }

        public class SettingsPermissionsPageLocalization
        {
            public string WhoCanBookForPattern { get; set; }
            public string I { get; set; }
            public string Me { get; set; }
        }

        /// <summary>
        /// Besides being read directly, this group also backs the top-level Done property.
        /// </summary>
        public SelectOptionPageLocalization SelectOptionPage { get; set; }

        public class SelectOptionPageLocalization
        {
            public string Title { get; set; }
            public string Done { get; set; }
            public string Cancel { get; set; }
        }

        /// <summary>
        /// Holds the single PurchaseHelper text, CreateNewMandate.
        /// </summary>
        public PurchaseHelperLocalization PurchaseHelper { get; set; }

        public class PurchaseHelperLocalization
        {
            public string CreateNewMandate { get; set; }
        }

        public TransactionsHistoryPageLocalization TransactionsHistoryPage { get; set; }

        public class TransactionsHistoryPageLocalization
        {
            public string Title { get; set; }
            public string Quantity { get; set; }
            public string Total { get; set; }
            public string ReceiptTitle { get; set; }
        }

        /// <summary>
        /// Holds the billing and shipping address editing texts together with their result
        /// messages.
        /// </summary>
        public SettingsEditBillingAddressPageLocalization SettingsEditBillingAddressPage { get; set; }

        public class SettingsEditBillingAddressPageLocalization
        {
            public string BillingTitle { get; set; }
            public string ShippingTitle { get; set; }
            public string UseBillingAsShippingLabel { get; set; }
            public string UnknownError { get; set; }
            public string Error { get; set; }
            public string Ok { get; set; }
            public string Success { get; set; }
            public string SuccessMessage { get; set; }
        }

        public FinalCartPageLocalization FinalCartPage { get; set; }

        public class FinalCartPageLocalization
        {
            public string Title { get; set; }
            public string SubTotal { get; set; }
            public string Shipping { get; set; }
            public string Total { get; set; }

            public string BuyButton { get; set; }
            public string SubscribeButton { get; set; }
        }

        public SettingsBillingPageLocalization SettingsBillingPage { get; set; }

        public class SettingsBillingPageLocalization
        {
            public string Title { get; set; }
            public string BillingAddress { get; set; }
            public string ShippingAddress { get; set; }

            public string AllTransactionsButton { get; set; }
        }

        /// <summary>
        /// Cart texts, covering both the edit and overview modes and the per-item price columns.
        /// </summary>
        public CartPageLocalization CartPage { get; set; }

        public class CartPageLocalization
        {
            public string EditMode { get; set; }
            public string OverviewMode { get; set; }
            public string ProceedAndPurchase { get; set; }

            public string ItemUnitPrice { get; set; }
            public string ItemQuantity { get; set; }
            public string ItemTotalPrice { get; set; }
            public string Title { get; set; }
        }

        public ShopProductDetailPageLocalization ShopProductDetailPage { get; set; }

        public class ShopProductDetailPageLocalization
        {
            public string AddToCartButton { get; set; }
            public string DescriptionLabel { get; set; }
            public string AddedToCart { get; set; }
        }

        public ShopProductsPageLocalization ShopProductsPage { get; set; }

        public class ShopProductsPageLocalization
        {
            /// <summary>
            /// The property name is spelled SearhPlaceholder, and the JSON key must use the same
            /// spelling, give or take letter case, to be picked up.
            /// </summary>
            public string SearhPlaceholder { get; set; }
        }

        public ShopCategoriesPageLocalization ShopCategoriesPage { get; set; }

        public class ShopCategoriesPageLocalization
        {
            public string Title { get; set; }
            /// <summary>
            /// Uses the same SearhPlaceholder spelling as ShopProductsPage, so locale files need
            /// that key spelling here too.
            /// </summary>
            public string SearhPlaceholder { get; set; }
            public string TitleProgram { get; set; }
            public string TitleVideo { get; set; }
            public string TitleMerchandise { get; set; }
            public string TitleWorkout { get; set; }
        }

        /// <summary>
        /// Menu texts. VersionLabelFormat is a format string whose arguments are supplied by its
        /// caller.
        /// </summary>
        public MenuPageLocalization MenuPage { get; set; }

        public class MenuPageLocalization
        {
            public string VersionLabelFormat { get; set; }
            public string SettingsButton { get; set; }
            public string LogoutButton { get; set; }
            public string MyDevelopmentButton { get; set; }
            public string FailedLoadData { get; set; }
            public string Retry { get; set; }
        }

        public WorkoutCategoriesPageLocalization WorkoutCategoriesPage { get; set; }

        public class WorkoutCategoriesPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
        }

        public WorkoutsPageLocalization WorkoutsPage { get; set; }

        public class WorkoutsPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
            public string SearchDescription { get; set; }
        }

        /// <summary>
        /// The largest page group, holding workout player controls, timer labels and exercise
        /// navigation texts. The TimeRemaining and Next patterns are format strings filled by their
        /// callers.
        /// </summary>
        public WorkoutPageLocalization WorkoutPage { get; set; }

        public class WorkoutPageLocalization
        {
            public string Note { get; set; }
            public string Title { get; set; }
            public string StartButton { get; set; }
            public string PauseButton { get; set; }
            public string StopButton { get; set; }
            public string SplitButton { get; set; }
            public string ResetButton { get; set; }
            public string ResumeButton { get; set; }
            public string LapLabel { get; set; }
            public string PrevExerciseButton { get; set; }
            public string NextExerciseButton { get; set; }
            public string MusicPickerTitle { get; set; }
            public string MusicPickerDone { get; set; }
            /// <summary>
            /// The JSON key must read LearnExercice, spelled as the property is, for this value to
            /// load.
            /// </summary>
            public string LearnExercice { get; set; }
            public string End { get; set; }
            public string TimeRemainingPattern { get; set; }
            public string TimeRemainingPatternSimple { get; set; }
            public string SelectAnother { get; set; }
            public string NextPattern { get; set; }
            public string Exercises { get; set; }
            public string LastExercise { get; set; }
            public string Prepare { get; set; }
            public string Sets { get; set; }
            public string Reps { get; set; }
            public string Work { get; set; }
            public string Rest { get; set; }
            public string Pause { get; set; }
            public string Equipment { get; set; }
            public string Duration { get; set; }
            public string AllOptions { get; set; }
            public string FinishedIn { get; set; }
            public string MusicTracks { get; set; }
            public string PreviewExercise { get; set; }
            public string Now { get; set; }
            public string Next { get; set; }

            public string Info { get; set; }
        }

        /// <summary>
        /// Labels for the exercise preview statistics such as time, sets, reps and weight.
        /// </summary>
        public PreviewExercisesPageLocalization PreviewExercisesPage { get; set; }

        public class PreviewExercisesPageLocalization
        {
            public string Title { get; set; }
            public string Time { get; set; }
            public string PrepTime { get; set; }
            public string WorkTime { get; set; }
            public string RestTime { get; set; }
            public string Sessions { get; set; }
            public string Cycles { get; set; }
            public string Sets { get; set; }
            public string Kcals { get; set; }
            public string Reps { get; set; }
            public string Weight { get; set; }
            public string NextExercise { get; set; }
            public string Notes { get; set; }
        }

        public WorkoutLandingPageLocalization WorkoutLandingPage { get; set; }

        public class WorkoutLandingPageLocalization
        {
            public string Title { get; set; }
            public string StartButton { get; set; }
            public string BuyButton { get; set; }
            public string SubscribeButton { get; set; }
        }

        /// <summary>
        /// A reusable alert shape with a title, body text and confirm button. Login, join and
        /// timeslot booking pages each hold several of these under different property names.
        /// </summary>
        public class AlertLocalization
        {
            public string Title { get; set; }
            public string Text { get; set; }
            public string ConfirmButton { get; set; }
        }

        public GettingStartedPageLocalization GettingStartedPage { get; set; }

        public class GettingStartedPageLocalization
        {
            public string GettingStartedButtonText { get; set; }
            public string JoinButtonText { get; set; }
        }

        public LoginPageLocalization LoginPage { get; set; }

        public class LoginPageLocalization
        {
            public string UsernamePlaceholder { get; set; }
            public string PasswordPlaceholder { get; set; }
            public string LoginButtonText { get; set; }
            public string ForgotPasswordButtonText { get; set; }
            public string JoinButtonText { get; set; }
            public string PleaseEnterYourDetailsAndSignin { get; set; }
            /// <summary>
            /// Each alert below is a separate nested JSON object, so a locale file can override one
            /// alert's Title without touching its Text, because the existing objects are merged in
            /// place.
            /// </summary>
            public AlertLocalization OutdatedVersionAlert { get; set; }
            public AlertLocalization InvalidLoginAlert { get; set; }
            public AlertLocalization SuccessfullPasswordResetAlert { get; set; }
            public AlertLocalization FailedForPasswordResetAlert { get; set; }
            public AlertLocalization NoEmailForPasswordResetAlert { get; set; }
        }

        public JoinPageLocalization JoinPage { get; set; }

        public class JoinPageLocalization
        {
            public string FirstnamePlaceholder { get; set; }
            public string SurnamePlaceholder { get; set; }
            public string EmailPlaceholder { get; set; }
            public string JoinButtonText { get; set; }
            public string SignInButtonText { get; set; }
            public AlertLocalization FailureAlert { get; set; }
            public string SelectHomeLocationLabel { get; set; }
            public string CancelButton { get; set; }
            /// <summary>
            /// The join message is split into two parts that the view joins around other content.
            /// </summary>
            public string MessageFirstPart { get; set; }
            public string MessageSecondPart { get; set; }
            public string NameAndSurname { get; set; }
            public string Gender { get; set; }
            public string DateOfBirth { get; set; }
            public string HeightCm { get; set; }
            public string WeightKg { get; set; }
        }

        public AnnouncementsPageLocalization AnnouncementsPage { get; set; }

        public class AnnouncementsPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
            public string SearchDescription { get; set; }
        }

        public AnnouncementCategoriesPageLocalization AnnouncementCategoriesPage { get; set; }

        public class AnnouncementCategoriesPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
        }

        public ActivityCategoriesPageLocalization ActivityCategoriesPage { get; set; }

        public class ActivityCategoriesPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
            public string SearchDescription { get; set; }
        }

        public AnnouncementCategoryPageLocalization AnnouncementCategoryPage { get; set; }

        public class AnnouncementCategoryPageLocalization
        {
            public string Title { get; set; }
        }

        public TrainerActivitiesPageLocalization TrainerActivitiesPage { get; set; }

        public class TrainerActivitiesPageLocalization
        {
            public string Title { get; set; }
            public string PersonalTitle { get; set; }
            public string SearchPlaceholder { get; set; }
        }

        public ServicesPageLocalization ServicesPage { get; set; }

        public class ServicesPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
            public string SearchDescription { get; set; }
        }

        /// <summary>
        /// Shared booking-action words used across several pages, stored at the top level of the
        /// JSON rather than inside a page object.
        /// </summary>
        public string At { get; set; }
        public string Book { get; set; }
        public string Cancel { get; set; }
        public string Decline { get; set; }
        public string LateCancel { get; set; }
        public string Wait { get; set; }
        public string Booked { get; set; }
        public string Join { get; set; }
        public string Leave { get; set; }
        public string Full { get; set; }
        public string WaitList { get; set; }
        public string LeaveWaitList { get; set; }
        public string JoinWaitList { get; set; }

        /// <summary>
        /// The singular and plural empty-space patterns are separate keys, so each language
        /// supplies its own plural form.
        /// </summary>
        public string OccurrenceEmptySpacesPattern { get; set; }

        public string OccurrenceEmptySpacePattern { get; set; }
        public string OccurrenceOnWaitListPattern { get; set; }
        public string ProgressiveOccurrenceDatePattern { get; set; }

        /// <summary>
        /// Service detail texts. The separate Hour/Hours and Min/Mins keys let callers pick
        /// singular or plural units.
        /// </summary>
        public ServicePageLocalization ServicePage { get; set; }

        public class ServicePageLocalization
        {
            public string Title { get; set; }
            public string BookButtonText { get; set; }
            public string DurationLabelFormat { get; set; }
            public string GroupSizeLabelFormat { get; set; }

            public string Hours { get; set; }
            public string Hour { get; set; }
            public string Mins { get; set; }
            public string Min { get; set; }

            public string Attendees { get; set; }
        }

        /// <summary>
        /// Occurrence booking texts. Most booking rule violations appear twice: once as a full
        /// Message and once as a shorter Warning.
        /// </summary>
        public OccurrencePageLocalization OccurrencePage { get; set; }

        public class OccurrencePageLocalization
        {
            public string Title { get; set; }
            public string BookButtonText { get; set; }
            public string TimeLabelFormat { get; set; }
            public string DurationLabelFormat { get; set; }
            public string GroupSizeLabelFormat { get; set; }
            public string NoFutureBooking { get; set; }
            public string ClickToBook { get; set; }
            /// <summary>
            /// Shown when the occurrence details could not be loaded.
            /// </summary>
            public string FailedToLoad { get; set; }

            public string Warning { get; set; }
            public string Ok { get; set; }
            public string Cancel { get; set; }

            public string CantJoin { get; set; }
            public string CantJoinMessage { get; set; }
            public string With { get; set; }
            public string At { get; set; }
            public string ScheduleViolatedMessage { get; set; }
            public string CreditsViolatedMessage { get; set; }
            public string CreditsCannotUsedMessage { get; set; }
            public string BookingFailed { get; set; }
            public string NoBookingAvailable { get; set; }

            public string AddToCalendar { get; set; }
            public string BookingOpens { get; set; }
            public string BookingAvailableDateFormat { get; set; }
            public string AttendeesCountViolatedMessage { get; set; }
            public string AlreadyBookedViolatedMessage { get; set; }

            public string AlreadyCancelledMessage { get; set; }

            public string UnknownErrorMessage { get; set; }
            public string DuplicatedBookingViolatedMessage { get; set; }

            public string AlreadyRefundedMessage { get; set; }

            public string FutureBookingLimitViolatedMessage { get; set; }
            public string FutureBookingServiceLimitViolatedMessage { get; set; }
            public string ClientAgeViolatedMessage { get; set; }

            public string StrikePeriodViolatedMessage { get; set; }

            public string SpotUnavailableMessage { get; set; }

            public string WaitListLimitMessage { get; set; }

            public string WaitListNotEnabledMessage { get; set; }

            public string ClassHasAlreadyStartedViolationMessage { get; set; }

            public string LocationClientsLimitExcessViolatedMessage { get; set; }

            public string LocationTrainersLimitExcessViolationMessage { get; set; }
            public string DailyBookingLimitViolatedMessage { get; set; }
            public string DailyBookingServiceLimitViolatedMessage { get; set; }

            public string TimeFrameViolatedMessage { get; set; }

            /// <summary>
            /// The header shown above AttendeesCountViolatedMessage when the attendee count rule is
            /// broken.
            /// </summary>
            public string AttendeesCountViolatedHeader { get; set; }

            public string AddedToWaitList { get; set; }
            public string AlreadyBookedViolatedWarning { get; set; }
            public string ScheduleViolatedWarning { get; set; }
            public string ClientAgeViolatedWarning { get; set; }
            public string DailyBookingLimitViolatedWarning { get; set; }
            public string AlreadyCancelledWarning { get; set; }
            public string UnknownErrorWarning { get; set; }
            public string DuplicatedBookingViolatedWarning { get; set; }
            public string FutureBookingLimitViolatedWarning { get; set; }
            public string SpotUnavailableWarning { get; set; }

            public string WaitListLimitWarning { get; set; }
            public string LocationTrainersLimitExcessViolationWarning { get; set; }
            public string LocationClientsLimitExcessViolatedWarning { get; set; }
            public string FutureBookingServiceLimitViolatedWarning { get; set; }
            public string DailyBookingServiceLimitViolatedWarning { get; set; }
            public string WaitingListConflictsMessage { get; set; }
            public string NumberInWaitingListMessage { get; set; }
        }

        /// <summary>
        /// Home page texts. The BanTextPattern and BanWarningTitlePattern values are format strings
        /// whose arguments come from their callers.
        /// </summary>
        public HomePageLocalization HomePage { get; set; }

        public class HomePageLocalization
        {
            public string Title { get; set; }
            public string BookClass { get; set; }
            public string BookPT { get; set; }
            public string BanTextPattern { get; set; }
            public string BanWarningTitlePattern { get; set; }
            public string BanWarningMessage { get; set; }
            public string BookClassCode { get; set; }
            public string BookPTCode { get; set; }
            public string Welcome { get; set; }
            public string NothingToShow { get; set; }
            public string YourNextSession { get; set; }
        }

        public RoomMapPageLocalization RoomMapPage { get; set; }

        public class RoomMapPageLocalization
        {
            public string Title { get; set; }
            public string At { get; set; }
            public string With { get; set; }
            public string Confirm { get; set; }
        }

        /// <summary>
        /// Schedule texts for both the personal and club schedules, plus the filter labels.
        /// </summary>
        public SchedulePageLocalization SchedulePage { get; set; }

        public class SchedulePageLocalization
        {
            public string MyScheduleTitle { get; set; }
            public string ClubScheduleTitle { get; set; }
            public string TodayButtonText { get; set; }
            public string WeekOfText { get; set; }
            public string HeaderFormat { get; set; }
            public string NoOccurrencesText { get; set; }
            public string LateCancelWarning { get; set; }
            public string AllButton { get; set; }
            public string AllInst { get; set; }
            public string AllTypes { get; set; }
            public string Warning { get; set; }
            public string Ok { get; set; }
            public string Cancel { get; set; }
            public string CantJoinTitle { get; set; }
            public string CantJoinMessage { get; set; }

            public string AllLocations { get; set; }

            /// <summary>
            /// This is a public field rather than a property. Newtonsoft still fills public fields
            /// by default, so it loads from JSON the same way as the properties around it.
            /// </summary>
            public LinkedClientsSubmenuLocalization LinkedClientsSubmenu;

            public class LinkedClientsSubmenuLocalization
            {
                public string Title { get; set; }
                public string Close { get; set; }
            }
        }

        /// <summary>
        /// Feedback form texts, including the three attachment states and the nested bottom menu.
        /// </summary>
        public FeedbackPageLocalization FeedbackPage { get; set; }

        public class FeedbackPageLocalization
        {
            public string Title { get; set; }
            public string PersonalTitle { get; set; }
            public string SendButtonText { get; set; }
            public string TextAreaPlaceholder { get; set; }

            public string NoneAttachButtonText { get; set; }
            public string ImageAttachButtonText { get; set; }
            public string VideoAttachButtonText { get; set; }
            public string NoneAttachmentDescriptionText { get; set; }
            public string ImageAttachmentDescriptionText { get; set; }
            public string VideoAttachmentDescriptionText { get; set; }
            /// <summary>
            /// A nested JSON object holding the pick, take, cancel and remove choices for
            /// attachments.
            /// </summary>
            public BottomMenuLocalization BottomMenu { get; set; }

            public string SuccessMessage { get; set; }
            public string Clear { get; set; }
            public string SendAMessage { get; set; }

            public class BottomMenuLocalization
            {
                public string PickImage { get; set; }
                public string TakeImage { get; set; }
                public string PickVideo { get; set; }
                public string TakeVideo { get; set; }
                public string Cancel { get; set; }
                public string Remove { get; set; }
            }
        }

        /// <summary>
        /// Labels for the entries on the settings screen.
        /// </summary>
        public SettingsPageLocalization SettingsPage { get; set; }

        public class SettingsPageLocalization
        {
            public string Title { get; set; }
            public string LogOut { get; set; }
            public string Profile { get; set; }
            public string Billing { get; set; }
            public string ChangePassword { get; set; }
            public string Feedback { get; set; }
            public string Preferences { get; set; }
            public string Permissions { get; set; }
        }

        public SettingsProfilePageLocalization SettingsProfilePage { get; set; }

        public class SettingsProfilePageLocalization
        {
            public string Title { get; set; }
            public string TitleLabel { get; set; }
            public string SexLabel { get; set; }
            public string DateOfBirthLabel { get; set; }
            public string MobileNumberLabel { get; set; }
            public string PhoneNumberLabel { get; set; }
            public string WorkNumberLabel { get; set; }
            public string Address1Label { get; set; }
            public string Address2Label { get; set; }
            public string Address3Label { get; set; }
            public string TownLabel { get; set; }
            public string PostcodeLabel { get; set; }
            public string CountryLabel { get; set; }
            public string NamePlaceholder { get; set; }
            public string NameLabel { get; set; }
            public string TitlePlaceholder { get; set; }
            public string MobileNumberPlaceholder { get; set; }
            public string PhoneNumberPlaceholder { get; set; }
            public string WorkNumberPlaceholder { get; set; }
            public string Address1Placeholder { get; set; }
            public string Address2Placeholder { get; set; }
            public string Address3Placeholder { get; set; }
            public string TownPlaceholder { get; set; }
            public string PostcodePlaceholder { get; set; }
            public string SaveButtonText { get; set; }
            public string Male { get; set; }
            public string Female { get; set; }
            public string NotDeclared { get; set; }
            /// <summary>
            /// Per-field error messages for the profile form, keyed first by a string from the JSON
            /// and then by TypeEnum.
            /// </summary>
            public ErrorsLocalization Errors { get; set; }
            public string SuccessMessage { get; set; }

            public string LanguageLabel { get; set; }
        }

        public ClubDirectoryLocalization ClubDirectory { get; set; }

        public class ClubDirectoryLocalization
        {
            public string RegionsTitle { get; set; }
            public string ClubsTitle { get; set; }
            public string SearchRegions { get; set; }
            public string SearchClubs { get; set; }
            public string ViewTimeTable { get; set; }
            public string AddressLabel { get; set; }
            public string TelephoneLabel { get; set; }
            public string OpeningHoursLabel { get; set; }
            public string OpenInGoogleMaps { get; set; }
        }

        public SettingsChangePasswordPageLocalization SettingsChangePasswordPage { get; set; }

        public class SettingsChangePasswordPageLocalization
        {
            public string Title { get; set; }
            public string CurrentPasswordLabel { get; set; }
            public string CurrentPasswordPlaceholder { get; set; }
            public string NewPasswordLabel { get; set; }
            public string NewPasswordPlaceholder { get; set; }
            public string ConfirmNewPasswordLabel { get; set; }
            public string ConfirmNewPasswordPlaceholder { get; set; }
            public string SaveButtonText { get; set; }
            public string SuccessMessage { get; set; }
            /// <summary>
            /// Uses the same two-level error lookup as the profile page, for the password change
            /// form.
            /// </summary>
            public ErrorsLocalization Errors { get; set; }
        }


        public CreditCardPageLocalization CreditCardPage { get; set; }

        /// <summary>
        /// Card payment texts. The error keys name the specific checkout step that failed.
        /// </summary>
        public class CreditCardPageLocalization
        {
            public string Title { get; set; }
            public string Description { get; set; }

            public string BuyButtonText { get; set; }
            public string SubscribeButton { get; set; }

            public string CheckoutSuccessfullAlertTitle { get; set; }
            public string CheckoutSuccessfullAlertText { get; set; }

            public string ErrorFailedToCreateStripeToken { get; set; }
            public string ErrorDuringServicePackageCheckout { get; set; }
            public string EditCardMessage { get; set; }
            public string EditCardYes { get; set; }
            public string EditCardNo { get; set; }
            public string OkAnswer { get; set; }

            public string CardNumber { get; set; }
            public string ValidThru { get; set; }
            public string ChoosePaymentProvider { get; set; }
            public string ValidDate { get; set; }
            public string ThreeDigitFrom { get; set; }
        }

        public EditCreditCardPageLocalization EditCreditCardPage { get; set; }

        public class EditCreditCardPageLocalization
        {
            public string Description { get; set; }

            public string UpdateButtonText { get; set; }

            public string UpdateSuccessfullAlertTitle { get; set; }
            public string UpdateSuccessfullAlertText { get; set; }
            public string Ok { get; set; }

            /// <summary>
            /// The JSON key must use the ErrorDuringUpate spelling, as the property does, for this
            /// value to load.
            /// </summary>
            public string ErrorDuringUpate { get; set; }
        }

        /// <summary>
        /// Service package list texts, including the label used for subscription packages.
        /// </summary>
        public ServicePackagesPageLocalization ServicePackagesPage { get; set; }

        public class ServicePackagesPageLocalization
        {
            public string Title { get; set; }
            public string PersonalTitle { get; set; }
            public string BottomTitle { get; set; }
            public string SearchPlaceholder { get; set; }
            public string SubscriptionPackage { get; set; }
        }

        /// <summary>
        /// Package detail texts. The three Expiration suffixes are chosen by the caller according
        /// to the expiry unit.
        /// </summary>
        public ServicePackagePageLocalization ServicePackagePage { get; set; }

        public class ServicePackagePageLocalization
        {
            public string Title { get; set; }
            public string BuyButtonTitle { get; set; }
            public string SubscribeButtonTitle { get; set; }
            public string PriceLabelTitle { get; set; }
            public string ExpirationLabelTitle { get; set; }
            public string ExpirationDaysSuffix { get; set; }
            public string ExpirationWeeksSuffix { get; set; }
            public string ExpirationMonthsSuffix { get; set; }

            public string ErrorCantPayWithStripeError { get; set; }
            public string ErrorPurchaseAsyncFailed { get; set; }

            public string Subscribed { get; set; }
        }

        public ClientServicePackagePageLocalization ClientServicePackagePage { get; set; }

        public class ClientServicePackagePageLocalization
        {
            public string Title { get; set; }
            public string BuyButtonTitle { get; set; }
            public string PriceLabelTitle { get; set; }
            public string ExpirationLabelTitle { get; set; }
            public string ExpirationDaysSuffix { get; set; }
            public string ExpirationWeeksSuffix { get; set; }
            public string ExpirationMonthsSuffix { get; set; }
        }

        /// <summary>
        /// The RemainingPattern and ExpiresAtPattern values are format strings completed by their
        /// callers.
        /// </summary>
        public ClientServicePackagesPageLocalization ClientServicePackagesPage { get; set; }

        public class ClientServicePackagesPageLocalization
        {
            public string Title { get; set; }
            public string BottomTitle { get; set; }
            public string HeaderFormat { get; set; }
            public string Free { get; set; }
            public string RemainingPattern { get; set; }
            public string ExpiresAtPattern { get; set; }
        }

        /// <summary>
        /// The tutorial is an ordered list of title and text pairs, one pair per page, taken in the
        /// order they appear in the JSON array.
        /// </summary>
        public TutorialPageLocalization TutorialPage { get; set; }

        public class TutorialPagePageLocalization
        {
            public string Title { get; set; }
            public string Text { get; set; }
        }

        public class TutorialPageLocalization
        {
            public List<TutorialPagePageLocalization> Pages { get; set; }
        }

        /// <summary>
        /// Commitment screen texts. Text is a template that DisplayedText completes with
        /// CompanyName.
        /// </summary>
        public CommitmentPageLocalization CommitmentPage { get; set; }

        public class CommitmentPageLocalization
        {
            public string Text { get; set; }

            /// <summary>
            /// Excluded from JSON and recomputed on every read using string.Format. For example,
            /// Text "Welcome to {0}" with CompanyName "North Gym" gives "Welcome to North Gym". A
            /// null CompanyName fills {0} with an empty string, and any placeholder above {0} makes
            /// Format throw FormatException.
            /// </summary>
            [JsonIgnore]
            public string DisplayedText => Text == null ? null : Format(Text, CompanyName);

            /// <summary>
            /// This value is the only argument inserted into Text by DisplayedText.
            /// </summary>
            public string CompanyName { get; set; }

            public string AcceptButtonText { get; set; }

            public string DeclineButtonText { get; set; }
            public string Next { get; set; }
            public string Welcome { get; set; }
            public string SeeAccessPin { get; set; }
            public string Error { get; set; }
            public string UnknownError { get; set; }
            public string Ok { get; set; }
            public string Change { get; set; }
            public string PleaseChangePasswrod { get; set; }
            /// <summary>
            /// The WelcomeToYourAppPattern value is a format string, and AppName is kept as its own
            /// key alongside it.
            /// </summary>
            public string WelcomeToYourAppPattern { get; set; }
            public string AppName { get; set; }
        }

        public TrainersPageLocalization TrainersPage { get; set; }

        public class TrainersPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
        }

        /// <summary>
        /// Trainer profile texts, including the cancel label for the booking flow started from this
        /// page.
        /// </summary>
        public TrainerPageLocalization TrainerPage { get; set; }

        public class TrainerPageLocalization
        {
            public string FeedbackButton { get; set; }
            public string BookButton { get; set; }
            public string QualificationsTitle { get; set; }
            public string BiographyTitle { get; set; }
            public string BookingFlowCancelButton { get; set; }
            public string ServicePackagesButton { get; set; }
        }

        public FacebookPageLocalization FacebookPage { get; set; }

        public class FacebookPageLocalization
        {
            public string Title { get; set; }
        }

        public TwitterPageLocalization TwitterPage { get; set; }

        public class TwitterPageLocalization
        {
            public string Title { get; set; }
        }

        public InstagramPageLocalization InstagramPage { get; set; }

        public class InstagramPageLocalization
        {
            public string Title { get; set; }
        }

        /// <summary>
        /// Timeslot booking texts. It combines plain labels, two alerts, and the same two-level
        /// error lookup used by the settings pages.
        /// </summary>
        public BookTimeslotPageLocalization BookTimeslotPage { get; set; }

        public class BookTimeslotPageLocalization
        {
            public string BookButton { get; set; }
            public string BookButtonFindTrainers { get; set; }

            public string CancelButton { get; set; }
            public string BuyButton { get; set; }
            public string SubscribeButton { get; set; }
            public string Starts { get; set; }
            public string Ends { get; set; }
            public string Error { get; set; }
            /// <summary>
            /// ErrorMessagePattern is a format string whose arguments come from its caller.
            /// </summary>
            public string ErrorMessagePattern { get; set; }
            public string Ok { get; set; }
            public AlertLocalization SuccessfullBookingAlert { get; set; }
            public AlertLocalization FailedBookingAlert { get; set; }
            public ErrorsLocalization Errors { get; set; }
        }

        public LocationsPageLocalization LocationsPage { get; set; }

        public class LocationsPageLocalization
        {
            public string Title { get; set; }
            public string SearchPlaceholder { get; set; }
        }

        /// <summary>
        /// Texts for the prompt asking the user to rate the app, with yes, later and no choices.
        /// </summary>
        public RateMeLocalization RateMe { get; set; }

        public class RateMeLocalization
        {
            public string Title { get; set; }
            public string Text { get; set; }
            public string YesButton { get; set; }
            public string LaterButton { get; set; }
            public string NoButton { get; set; }
        }

        public StopwatchPageLocalization StopwatchPage { get; set; }

        public class StopwatchPageLocalization
        {
            public string Title { get; set; }
            public string Description { get; set; }
        }

        public class StopwatchSettingsPageLocalization
        {
            public string Title { get; set; }
            public string Description { get; set; }
            public string Caption { get; set; }
        }

        /// <summary>
        /// Declared after its nested class; the order has no effect on loading from JSON.
        /// </summary>
        public StopwatchSettingsPageLocalization StopwatchSettingsPage { get; set; }

        /// <summary>
        /// General texts kept at the top level of the JSON and shared across screens.
        /// </summary>
        public string AllText { get; set; }
        public string MyText { get; set; }
        public string Loading { get; set; }
        public string NoAnnouncementCategories { get; set; }
        public string NoAnnouncementCategoriesTablet { get; set; }
        public string Continue { get; set; }
        public string Finish { get; set; }
        public string Back { get; set; }
        public string ThankYou { get; set; }
        /// <summary>
        /// QuestionStepOfCountPattern is a format string taking the step values from its caller.
        /// </summary>
        public string QuestionStepOfCountPattern { get; set; }
        public string Select { get; set; }
        public string SelectUpTo { get; set; }
        public string SelectAtLeast { get; set; }
        public string SelectAsManyAsYouLike { get; set; }
        public string CreateNewCalendar { get; set; }
        public string SelectCalendar { get; set; }
        public string EnterCalendarName { get; set; }
        public string AddCalendarEventSuccessPattern { get; set; }
        public PreviewPageLocalization PreviewPage { get; set; }
        /// <summary>
        /// PriceCurrencyValuePattern is a format string whose arguments are supplied by the code
        /// that shows prices.
        /// </summary>
        public string PriceCurrencyValuePattern { get; set; }
        public string SearchMusic { get; set; }
        public string ModifyMusic { get; set; }
        public string NoSongsSelected { get; set; }
        /// <summary>
        /// Has no setter, so a top-level "Done" key in the JSON is not stored anywhere. It reads
        /// SelectOptionPage.Done on every access and throws NullReferenceException while
        /// SelectOptionPage is still null, that is, before any locale file has provided it.
        /// </summary>
        public string Done => SelectOptionPage.Done;
        public string PayByCreditCard { get; set; }
        public string PayByDirectDebit { get; set; }
        public string SkipText { get; set; }
        public string AppTutorial { get; set; }
        public string WebMyAccount { get; set; }

        /// <summary>
        /// Labels for the notification channel switches, including the message asking that at least
        /// one channel stay on.
        /// </summary>
        public NotificationsLocalization Notifications { get; set; }

        public sealed class NotificationsLocalization
        {
            public string Email { get; set; }
            public string AppPush { get; set; }
            public string OneMustBeOn { get; set; }
        }

        /// <summary>
        /// Texts for the full-screen alert page, including its retry button.
        /// </summary>
        public AlertPageLocalization AlertPage { get; set; }

        public sealed class AlertPageLocalization
        {
            public string MainAlertText { get; set; }
            public string DescriptionAlertText { get; set; }
            public string TryAgainButton { get; set; }
        }
    }
}
