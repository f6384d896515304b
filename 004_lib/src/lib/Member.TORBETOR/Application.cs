/*
 * Configures this app on top of the shared base application: it turns global styles on, loads a
 * fixed set of named style dictionaries, and tells the dependency container which app-specific
 * page and cell types to hand out in place of the base ones. SetupPageOverrides also sets static
 * switches on several page classes, changing how those pages look and behave across the app. The
 * replacement types registered here include the settings, booking and home pages declared
 * elsewhere in this app.
 */
using Member.Base;
using Member.Base.Cells;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Club;
using Member.Base.Pages.Home;
using Member.Base.Pages.Menu;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using Member.Base.Views;
using App.Platform.Ioc;

namespace Member.TORBETOR
{
    public class Application : Base.Application
    {
        /// <summary>
        /// Enabled by default, so the global style set applies unless a caller sets this to false.
        /// </summary>
        public override bool GlobalStylesEnabled { get; set; } = true;
        /// <summary>
        /// Left at its default of false, unlike GlobalStylesEnabled.
        /// </summary>
        public override bool StyleSheetEnabled { get; set; }

        public override void ApplyStyleDictionary(string[] collection)
        {
            // The collection argument is not used; these six dictionary names are always passed to
            // the base method, in this order.
            base.ApplyStyleDictionary(new[] {
                "Variables",
                "Submenu",
                "Styles",
                "Toolbar",
                "BottomToolbar",
                "NavigationPage",
            });
        }

        public override void SetupPageOverrides(IDependencyContainer c)
        {
            // Each Register maps a base type to the type the container should create in its place.
            c.Register<AnnouncementCell, EscapeAnnouncementCell>();

            c.Register<MenuPage, ExpandableMenuPage>();
            c.Register<AnnouncementCategoriesPage, EscapeAnnouncementCategoriesPage>();
            c.Register<AnnouncementCategoryPage, EscapeAnnouncementCategoryPage>();
            c.Register<AnnouncementsPage, EscapeAnnouncementsPage>();
            c.Register<AnnouncementPage, EscapeAnnouncementPage>();

            c.Register<ContentProvidersPage, EscapeContentProvidersPage>();
            c.Register<WorkoutCategoriesPage, EscapeWorkoutCategoriesPage>();
            c.Register<WorkoutsPage, EscapeWorkoutsPage>();
            c.Register<WorkoutLandingPage, EscapeWorkoutLandingPage>();
            c.Register<WorkoutPage, EscapeWorkoutPage>();
            c.Register<PreviewExercisesPage, MatrixPreviewExercisesPage>();
            c.Register<SettingsPage, Pages.Settings.SettingsPage>();
            c.Register<SettingsPreferencesPage, Pages.Settings.SettingsPreferencesPage>();

            c.Register<BookTimeslotPage, Pages.Trainers.BookTimeslotPage>();

            RegisterProgressivePages(c);

            c.Register<HomePage, Pages.Home.ProgressiveHomePage>();

            // Static switches: they apply to the page classes as a whole rather than to a single
            // instance.
            AnnouncementPage.ShouldShowStarButtonInToolbar = true;
            AnnouncementsPage.ShouldShowStarButtonInToolbar = true;
            EscapeTitleLabel.ForceLineBreakOnSpace = false;
            EscapeContentProvidersPage.UseSquareCells = true;
            EscapeAnnouncementCategoriesPage.UseSquareCells = true;
            EscapeWorkoutCategoriesPage.UseSquareCells = true;
            EscapeWorkoutsPage.UseSquareCells = true;
            EscapeWorkoutsPage.AllowProducts = false;
            SettingsChangePasswordPage.IsAvalaible = false;
            ExpandableMenuPage.IsSectionSeparatorsEnabled = true;
            TrainersPage.ShouldRedirectIfSingle = false;
        }
    }
}
