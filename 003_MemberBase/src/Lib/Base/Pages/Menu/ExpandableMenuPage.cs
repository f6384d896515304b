/*
 * Builds a side menu that lists navigation entries as tappable labels, turns entries that have
 * sub-entries into expandable sections, and tracks which row is highlighted. SetupMenuItems fills
 * _items from runtime settings and localized titles and drops entries that come back null.
 * SetupLayout then turns each Item into a view, adds fixed Settings and Logout rows, and places
 * everything in a scroll view above the logo and version label. Every tap goes through
 * ResetSelectedView, so only one view at a time carries the "Selected" class id and underline.
 * SetupControls creates the social buttons, and it must run before SetupSocialLayout places them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using App.Platform.Forms.Controls;
using App.Platform.Ioc;

using Expandable;

using MobileApplicationSection = Member.Base.Api.Models.Serialize.MobileApplicationSection;
using Member.Base.Commands;
using Member.Base.Pages.Club;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Home;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Social;
using Member.Base.Pages.Trainers;
using Member.Base.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Member.Base.Pages.Menu
{
    /// <summary>
    /// Menu page whose rows come from the Item list. It keeps exactly one selected view, the last
    /// one tapped or expanded.
    /// </summary>
    public class ExpandableMenuPage : ModernMenuPage
    {
        /// <summary>
        /// Filled by SetupMenuItems and read by SetupLayout, so the list must exist before the
        /// layout is built. Its order is the order in which the rows appear.
        /// </summary>
        protected List<Item> _items;
        /// <summary>
        /// The single currently highlighted row. It is either a TitleLabelStack or an
        /// ExpandableView, or null after a social button tap.
        /// </summary>
        private View _selectedItem;
        /// <summary>
        /// Height in units of every menu row and sub-entry. It is also used in the submenu height
        /// formula and as the non-iOS top padding.
        /// </summary>
        private const int ItemHeight = 40;

        public TintImage FacebookButton { get; set; }

        public TintImage InstagramButton { get; set; }

        public TintImage TwitterButton { get; set; }

        public TintImage PoweredByBrasaliaLogo { get; } = new TintImage { StyleClass = new string[] { "PoweredByBrasalia" }, ClassId = "PoweredByBrasalia" };

        /// <summary>
        /// Static, so it applies to every instance of the page. It must be set before SetupLayout
        /// runs to affect the sections built there.
        /// </summary>
        public static bool IsSectionSeparatorsEnabled { get; set; }

        /// <summary>
        /// Moves the highlight from the old view to the new one. The old view loses its class id
        /// and underline, and an old section is collapsed. Passing null clears the highlight
        /// entirely.
        /// </summary>
        protected void ResetSelectedView(View selected)
        {
            // This early return also stops re-entry. Collapsing a section below raises its
            // IsExpanded change handler, which calls back here with that same section while it is
            // still _selectedItem, so the call returns at once.
            if (ReferenceEquals(_selectedItem, selected))
            {
                return;
            }

            if (_selectedItem is not null)
            {
                // Clearing ClassId removes the "Selected" style marker set on the newly chosen
                // view further down.
                _selectedItem.ClassId = null;

                if (_selectedItem is TitleLabelStack titleLabel)
                {
                    titleLabel.Label.IsUnderlined = false;
                }

                else if (_selectedItem is ExpandableView expandable)
                {
                    // The header of an expandable section is assumed to be a TitleLabelStack. Its
                    // label's underline is cleared the same way as for a plain row.
                    expandable.IsExpanded = false;
                    (expandable.PrimaryView as TitleLabelStack).Label.IsUnderlined = false;
                }
            }

            // The new view is stored before styling it. That is why the ExpandableView branch
            // below tests _selectedItem, which now equals selected.
            _selectedItem = selected;

            if (selected is null)
            {
                return;
            }

            // "Selected" is the class id that marks the highlighted row. ResetSelectedView is the
            // only place here that clears it again.
            selected.ClassId = "Selected";

            if (selected is TitleLabelStack newTitleLabel)
            {
                newTitleLabel.Label.IsUnderlined = true;
            }

            else if (_selectedItem is ExpandableView newExpandable)
            {
                (newExpandable.PrimaryView as TitleLabelStack).Label.IsUnderlined = true;
            }
        }

        /// <summary>
        /// Overridable flag that is false by default. Subclasses can return true.
        /// </summary>
        protected virtual bool ShowSocialLayout { get => false; }

        /// <summary>
        /// Creates the three social image buttons. Each one is visible only when the current club
        /// settings hold a non-blank URL for it. A null clubSettings hides all three.
        /// </summary>
        protected override void SetupControls()
        {
            base.SetupControls();

            var clubSettings = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClubSettings;

            FacebookButton = new TintImage { Source = "facebook_home_button_new", IsVisible = !string.IsNullOrWhiteSpace(clubSettings?.FacebookUrl) };
            FacebookButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    new DetailNavigationCommand<FacebookPage>().Execute(null);
                    // Social pages are not menu rows, so the highlight is cleared rather than
                    // moved after navigating.
                    ResetSelectedView(null);
                }),
            });

            InstagramButton = new TintImage { Source = "instagram_home_button_new", IsVisible = !string.IsNullOrWhiteSpace(clubSettings?.InstagramUrl) };
            InstagramButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    new DetailNavigationCommand<InstagramPage>().Execute(null);
                    ResetSelectedView(null);
                }),
            });

            TwitterButton = new TintImage { Source = "twitter_home_button_new", IsVisible = !string.IsNullOrWhiteSpace(clubSettings?.TwitterUrl) };
            TwitterButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    new DetailNavigationCommand<TwitterPage>().Execute(null);
                    ResetSelectedView(null);
                }),
            });
        }

        /// <summary>
        /// Builds _items in display order. Schedule and packages become submenus when service
        /// categories are available, and fall back to a single page otherwise.
        /// </summary>
        protected override void SetupMenuItems()
        {
            // The last argument differs between calls (true here, false for trainers and
            // services). A non-null result is then treated as a SubmenuItem.
            var scheduleItem = PageItemWithServiceCategories<ClubSchedulePage>(MobileApplicationSection.Section.Timetable, Localization.SchedulePage.ClubScheduleTitle, true);

            // When categories exist, My Schedule is appended as the last entry of the schedule
            // submenu. Otherwise it becomes the schedule row on its own.
            if (scheduleItem is not null)
            {
                (scheduleItem as SubmenuItem).Entries.Add(new Member.Base.Views.Submenu.SubmenuItem
                {
                    Title = Localization.SchedulePage.MyScheduleTitle,
                    Command = new DetailNavigationCommand<MySchedulePage>(),
                });
            }

            else
            {
                scheduleItem = new PageItem<MySchedulePage>(null) { Title = Localization.SchedulePage.MyScheduleTitle };
            }

            // Same pattern as the schedule. Client service packages are appended to the packages
            // submenu, or become the only packages row when no submenu was produced.
            var packagesItem = PageItemWithServiceCategories<ServicePackagesPage>(MobileApplicationSection.Section.Products, Localization.ServicePackagesPage.Title, true);

            if (packagesItem is not null)
            {
                (packagesItem as SubmenuItem).Entries.Add(new Member.Base.Views.Submenu.SubmenuItem
                {
                    Title = Localization.ClientServicePackagesPage.Title,
                    Command = new DetailNavigationCommand<ClientServicePackagesPage>(),
                });
            }

            else
            {
                packagesItem = new PageItem<ClientServicePackagesPage>(null) { Title = Localization.ClientServicePackagesPage.Title };
            }

            // Any builder can return null, for example SetupClubDirectory when no directory is
            // enabled. The Where filter drops those, so the menu simply omits that row. Home is
            // the only entry given the "Current" initial class id.
            _items = new List<Item>
            {
                new PageItem<HomePage>(null) { Title = Localization.HomePage.Title, InitialClassId = "Current" },
                scheduleItem,
                PageItemWithServiceCategories<TrainersPage>(MobileApplicationSection.Section.Trainers, Localization.TrainersPage.Title, false),
                PageItemWithServiceCategories<ServicesPage>(MobileApplicationSection.Section.Classes, Localization.ServicesPage.Title, false),
                SetupClubDirectory(),
                packagesItem,
                SetupShopItem(),
                SetupMyDevelopmentItem(),
                new PageItem<FeedbackPage>(null) { Title = Localization.FeedbackPage.Title },
            }.Where(x => x is not null).ToList();
        }

        /// <summary>
        /// Chooses which directory page the menu links to. A region page is used when any usable
        /// region exists, a flat club list when only locations qualify, and null means no row at
        /// all.
        /// </summary>
        protected Item SetupClubDirectory()
        {
            var locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            var regions = locations.Regions;
            var allLocations = locations.All;

            // A region counts when it is not disabled and the first location found with its
            // RegionId has DirectoryIsEnabled set. Null Regions or a null All list leave this null
            // or empty.
            var isRegionEnabled = regions?.Where(r => !r.Disabled && allLocations?.FirstOrDefault(l => l.RegionId == r.Id)?.DirectoryIsEnabled == true);

            if (isRegionEnabled is not null && isRegionEnabled.Any())
            {
                return new PageItem<DirectoryRegionsPage>(null) { Title = Localization.ClubDirectory.ClubsTitle };
            }

            // Fallback when no region qualifies. Any single location with the directory enabled is
            // enough to show the club list, opened with a null intent.
            if (allLocations is not null && allLocations.Any(l => l.DirectoryIsEnabled))
            {
                return new PageItem<DirectoryClubsPage>(p => p.SetIntent(null)) { Title = Localization.ClubDirectory.ClubsTitle };
            }

            return null;
        }

        /// <summary>
        /// Turns _items into views. Items whose submenu has entries become ExpandableViews; all
        /// others become TitleLabelStack rows.
        /// </summary>
        protected override void SetupLayout()
        {
            base.SetupLayout();

            var innerStackLayout = new StackLayout
            {
                StyleClass = new string[] { "ContentScrollerStackLayout" },
                ClassId = "ContentStack",
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            foreach (var item in _items)
            {
                // A SubmenuItem with a null or empty Entries list falls through and is drawn as a
                // plain row using its own Command.
                if (item is SubmenuItem submenu && submenu.Entries?.Any() is true)
                {
                    var expandableItem = new ExpandableView();

                    // The AutomationId is the title with spaces turned into underscores,
                    // lowercased, plus "_id". For example, "My Schedule" becomes "my_schedule_id".
                    expandableItem.PrimaryView = new TitleLabelStack(new ExtendedLabel
                    {
                        AutomationId = item.Title.Replace(" ", "_").ToLower() + "_id",
                        Text = item.Title,
                        HeightRequest = ItemHeight,
                    });

                    // Height of the opened area is rows plus a 2-unit gap between each pair. For 3
                    // entries that is 3*40 + 2*2 = 124, and for 1 entry it is 40.
                    expandableItem.SecondaryViewHeightRequest = (submenu.Entries.Count * ItemHeight) + ((submenu.Entries.Count - 1) * 2);

                    // The template builds one tappable label per submenu entry, in the same order
                    // as Entries.
                    expandableItem.SecondaryViewTemplate = new DataTemplate(() =>
                    {
                        var stackLayout = new StackLayout
                        {
                            StyleClass = new string[] { "ContentScrollerSecondaryView" },
                            ClassId = "SecondaryView",
                        };

                        foreach (var entry in submenu.Entries)
                        {
                            stackLayout.Children.Add(new Label
                            {
                                AutomationId = entry.Title.Replace(" ", "_").ToLower() + "_id",
                                Text = entry.Title,
                                HeightRequest = ItemHeight,
                                GestureRecognizers =
                                  {
                                      new TapGestureRecognizer
                                      {
                                          Command = new Command(() =>
                                          {
                                              // The section collapses before the entry's command
                                              // runs. The collapse re-selects this same section,
                                              // so the highlight stays on it.
                                              expandableItem.IsExpanded = false;
                                              entry.Command?.Execute(null);
                                          })
                                      }
                                  },
                            });
                        }

                        return stackLayout;
                    });

                    // Both expanding and collapsing select this section, because any change to
                    // IsExpanded calls ResetSelectedView with it.
                    expandableItem.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == ExpandableView.IsExpandedProperty.PropertyName)
                        {
                            ResetSelectedView(expandableItem);
                        }
                    };

                    // With separators on, the section is wrapped in a zero-spacing stack with
                    // hidden 1-unit lines above and below. The wrapper, not the section, is added
                    // to the menu.
                    if (IsSectionSeparatorsEnabled)
                    {
                        var expandableItemWrapper = new StackLayout() { Margin = 0, Spacing = 0 };

                        var upperSeparator = new ContentView
                        {
                            HeightRequest = 1,
                            WidthRequest = -1,
                            Margin = new Thickness(20, 0),
                            IsVisible = false,
                            Opacity = 0,
                            ClassId = "MenuSectionSeparator",
                        };

                        expandableItemWrapper.Children.Add(upperSeparator);

                        expandableItemWrapper.Children.Add(expandableItem);

                        var bottomSeparator = new ContentView
                        {
                            HeightRequest = 1,
                            WidthRequest = -1,
                            Margin = new Thickness(20, 0),
                            IsVisible = false,
                            Opacity = 0,
                            ClassId = "MenuSectionSeparator",
                        };

                        expandableItemWrapper.Children.Add(bottomSeparator);

                        expandableItem.PropertyChanged += (sender, e) =>
                        {
                            if (e.PropertyName == ExpandableView.IsExpandedProperty.PropertyName)
                            {
                                // The opacity fades over 250 ms while IsVisible is switched
                                // straight to the new expanded state. The lines are shown only
                                // while the section is open.
                                upperSeparator.FadeTo(expandableItem.IsExpanded ? 1 : 0, 250);
                                bottomSeparator.FadeTo(expandableItem.IsExpanded ? 1 : 0, 250);

                                upperSeparator.IsVisible = expandableItem.IsExpanded;
                                bottomSeparator.IsVisible = expandableItem.IsExpanded;
                            }
                        };

                        innerStackLayout.Children.Add(expandableItemWrapper);
                    }

                    else
                    {
                        innerStackLayout.Children.Add(expandableItem);
                    }

                    // Skips the plain-row code below, which is only for items that are not drawn
                    // as expandable sections.
                    continue;
                }

                // Tapping passes the row itself as the parameter, because TitleLabelStack sets
                // CommandParameter to itself. The row is highlighted before the item's command
                // runs.
                var titleLabel = new TitleLabelStack(new ExtendedLabel
                {
                    AutomationId = item.Title.Replace(" ", "_").ToLower() + "_id",
                    Text = item.Title,
                    HeightRequest = ItemHeight,
                }, new Command(p =>
                {
                    ResetSelectedView(p as View);
                    item.Command?.Execute(null);
                }));

                // An item with an image gets a 44 by 44 icon placed before its label. The row
                // becomes horizontal and centered.
                if (!string.IsNullOrWhiteSpace(item.Image))
                {
                    titleLabel.Orientation = StackOrientation.Horizontal;

                    titleLabel.Children.Insert(0, new Image
                    {
                        Source = item.Image,
                        WidthRequest = 44,
                        HeightRequest = 44,
                        ClassId = "ItemImage",
                    });

                    titleLabel.HorizontalOptions = LayoutOptions.Center;
                }

                innerStackLayout.Children.Add(titleLabel);
            }

            // Settings and Logout are always appended after the item rows, even when _items is
            // empty. This also guarantees the First call below has a child to return.
            innerStackLayout.Children.Add(new TitleLabelStack(new ExtendedLabel
            {
                Text = SettingsButton.Text,
                HeightRequest = ItemHeight,
            },
            new Command(p =>
                {
                    ResetSelectedView(p as View);
                    SettingsButton.Command.Execute(null);
                })));

            innerStackLayout.Children.Add(new TitleLabelStack(new ExtendedLabel
            {
                StyleClass = new string[] { "ContentScrollerTitleLabelStackSpecialLabel" },
                ClassId = "SpecialLabel",
                Text = LogoutButton.Text,
                HeightRequest = ItemHeight,
            },
            new Command(p =>
                        {
                            ResetSelectedView(p as View);
                            LogoutButton.Command.Execute(null);
                        })));

            // Highlights the first child at startup. That is the Home row, or the wrapper stack
            // when the first item is a section shown with separators.
            ResetSelectedView(innerStackLayout.Children.First());

            // The top padding is 60 on iOS and ItemHeight (40) elsewhere. The bottom padding is
            // 15.
            var layout = new StackLayout
            {
                Padding = new Thickness(0, (Device.RuntimePlatform == "iOS") ? 60 : ItemHeight, 0, 15),
                Children =
                {
                    new ScrollView
                    {
                        StyleClass = new string[] { "ContentScroller" },
                        ClassId = "ContentScroller",
                        Content = innerStackLayout,
                    },
                    PoweredByBrasaliaLogo,
                    VersionLabel,
                },
            };

            Content = layout;

            // The social row is inserted at index 1, between the scroll view and the logo.
            if (UIConfig.IsSocialsOnMenuLayout)
            {
                (Content as StackLayout).Children.Insert(1, SetupSocialLayout());
            }
        }

        /// <summary>
        /// Puts the three social buttons in a row, in the order Instagram, Facebook, Twitter.
        /// Invisible buttons take no space.
        /// </summary>
        protected virtual StackLayout SetupSocialLayout()
        {
            var layout = new StackLayout { StyleClass = new string[] { "Social" }, ClassId = "Social" };

            layout.Children.Add(InstagramButton);
            layout.Children.Add(FacebookButton);
            layout.Children.Add(TwitterButton);

            return layout;
        }

        public ExpandableMenuPage() : base()
        {
        }
    }

    /// <summary>
    /// A row that holds one label and optionally a tap gesture. ExpandableMenuPage also uses it as
    /// a section header, reading Label to toggle the underline.
    /// </summary>
    public class TitleLabelStack : StackLayout
    {
        public ExtendedLabel Label { get; }

        /// <summary>
        /// With no command, the row gets no tap recognizer, as with section headers. When a command
        /// is given, it receives this stack as its parameter.
        /// </summary>
        public TitleLabelStack(ExtendedLabel label, ICommand command = null)
        {
            if (command is not null)
            {
                GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = command,
                    CommandParameter = this,
                });
            }

            Label = label;
            Children.Add(label);
        }
    }

    /// <summary>
    /// Plain data for one menu row. SetupLayout reads Title, Image and Command, and Home sets
    /// InitialClassId.
    /// </summary>
    public abstract class Item
    {
        public ICommand Command { get; set; }

        public string Title { get; set; }

        public string Image { get; set; }

        public string StyleId { get; set; }

        public string ClassId { get; set; }

        public string InitialClassId { get; set; }

        /// <summary>
        /// Returns the title, so the item displays as its title text, or as null when no title is
        /// set.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
