/*
 * Builds a bottom bar of roller buttons from filter entries registered through the chained With
 * methods, each stored as a factory that runs again on every Build so labels and selections
 * reflect the current runtime settings. Build orders the entries by SortPosition, fills in any
 * missing layout options, and renders each entry as a button. A button either runs the entry's own
 * command, shows as locked, or opens a hidden picker over the entry's items. Choosing a different
 * picker item calls the entry's update action. Most of those actions write the choice back to
 * IRuntimeSettingsService and then run the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Member.Base.Api;
using Member.Base.Commands;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Trainers;
using Location = Member.Base.Api.Models.Serialize.Location;
using Trainer = Member.Base.Api.Models.Serialize.Trainer;
using Service = Member.Base.Api.Models.Serialize.Service;
using ActivityCategory = Member.Base.Api.Models.Serialize.ActivityCategory;
using Client = Member.Base.Api.Models.Serialize.Client;
using Region = Member.Base.Api.Models.Serialize.Region;
using static Member.Base.Api.Tags;
using Member.Base.Services;

namespace Member.Base.Views.BottomToolbars
{
	/// <summary>
	/// RollersBottomToolbar
	/// </summary>
	/// <seealso cref="Member.Base.Views.BottomToolbars.BaseBottomToolbar" />
	public class RollersBottomToolbar: BaseBottomToolbar
	{
		/// <summary>
		/// If Bar has entries
		/// </summary>
		public bool HasEntries => _entryCreators.Any();

		/// <summary>
		/// Each value has its own bit, so filters can be combined, e.g. Locations | Services = 5.
		/// </summary>
		[Flags]
		public enum BarFilters
		{
			Locations = 1, Trainers = 2, Services = 4,
			ActivityCategories = 8, LinkedClients = 16, Tags = 32
		}
		/// <summary>
		/// The entry creators
		/// </summary>
		private readonly List<Func<RollerEntryItem>> _entryCreators = new List<Func<RollerEntryItem>>();


        /// <summary>
        /// Initializes a new instance of the <see cref="RollersBottomToolbar"/> class.
        /// </summary>
		public RollersBottomToolbar()
        {
            Build();
        }

        /// <summary>
        /// Creates filter item for location
        /// </summary>
        /// <param name="isLocked">If bar is locked</param>
        /// <param name="onUpdate">Invoke when change</param>
        /// <param name="labelSelector">Location to string convert functions</param>
        /// <param name="layoutOptions">Item layout options</param>
        /// <param name="isNullLocationAllowed">Null Option</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithLocations(bool isLocked, Action onUpdate = null, Func<Location.Index, string> labelSelector = null, 
                                                  LayoutOptions? layoutOptions = null, bool isNullLocationAllowed = false)
        {
            // The factory is stored rather than run, so the lookup below happens on each Build,
            // not when WithLocations is called.
            _entryCreators.Add(() =>
            {
                var locations = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations;

                var result = new RollerEntryItem<Location.Index>()
                {
                    SortPosition = 0,
                    SelectedValue = locations.Current,
                    SetLabelSelector = labelSelector ?? (v => v?.NameCode),
                    LayoutOptions = layoutOptions
                };

				// Both comparisons are reference comparisons because SelectedValue is typed
				// object. When the null option is not allowed, an unset location falls back to the
				// user's home location, then the first location, then NullLocation itself.
				if(!isNullLocationAllowed
				   && result.SelectedValue == locations.NullLocation
				   && locations.Current == locations.NullLocation)
				{
					// This writes to the shared Locations setting as a side effect of building the
					// entry, not only to the entry.
					locations.Current = locations.All?.FirstOrDefault(location => location.Id == App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser.HomeLocationId)
				                        ?? locations.All?.FirstOrDefault()
				                        ?? locations.NullLocation;
					result.SelectedValue = locations.Current;
				}

                // A locked entry gets no command and no items, so Build renders it with the locked
                // style.
                if (!isLocked)
                {
                    // In regioned mode the button opens LocationsPage instead of a picker, and no
                    // update action is set.
                    if (UIConfig.IsRegionedLocationsBottomFilter)
                        result.Command = new PushNavigationCommand<LocationsPage>(Navigation);
                    else
                    { 
                        // A new list is built so that inserting NullLocation does not change
                        // locations.All.
                        var l = new List<Location.Index>();
						if (locations.All != null)
							l.AddRange(locations.All);
                        // The null option is added only when there are at least two real
                        // locations. A single location stays a one-item list, which Build shows as
                        // locked.
                        if (l?.Count > 1 && isNullLocationAllowed)
                            l.Insert(0, locations.NullLocation);
                        result.SetItemsSource = l;
                        result.SetNameSelector = v => v?.Name;
                        result.SetUpdateAction = v =>
                        {
                            locations.Current = v;
                            onUpdate?.Invoke();
                        };
                    }
                }

                return result;
            });
            return this;
        }
        /// <summary>
        /// Creates filter for trainers
        /// </summary>
        /// <param name="command">Command executed after item selection</param>
        /// <param name="getTrainer">Function for receiving selected trainer</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithTrainers(System.Windows.Input.ICommand command, Func<Trainer.Index> getTrainer)
        {
            // This entry is driven only by the command, with no items, and getTrainer runs on each
            // Build. A null trainer is labelled with the localized all-instructors text.
            _entryCreators.Add(() => new RollerEntryItem<Trainer.Index>()
            {
                SortPosition = 1, SelectedValue = getTrainer.Invoke(),
                SetLabelSelector = v => v?.Initials ?? App.Platform.Ioc.Resolver.Resolve<Localization>().SchedulePage.AllInst,
                Command = command
            });
            return this;
        }
        /// <summary>
        /// Creates filter for services
        /// </summary>
        /// <param name="command">Command executed after item selection</param>
        /// <param name="getService">Function for receiving selected service</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithServices(System.Windows.Input.ICommand command, Func<Service.Index> getService)
        {
            // Same command-driven pattern as trainers, at position 2. A null service is labelled
            // with the localized all-types text.
            _entryCreators.Add(() => new RollerEntryItem<Service.Index>()
            {
                SortPosition = 2, SelectedValue = getService.Invoke(),
                SetLabelSelector = v => v?.ShortName
                                        ?? App.Platform.Ioc.Resolver.Resolve<Localization>().SchedulePage.AllTypes,
                Command = command
            });
            return this;
        }
        /// <summary>
        /// Creates filter for Activity Categories
        /// </summary>
        /// <param name="command">Command executed after item selection</param>
        /// <param name="getActivityCategory">Function for receiving selected Activity Category</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithActivityCategories(System.Windows.Input.ICommand command,
            Func<ActivityCategory.Index> getActivityCategory)
        {
            // Same as services, at position 3, and it uses the same all-types text for a null
            // category.
            _entryCreators.Add(() => new RollerEntryItem<ActivityCategory.Index>()
            {
                SortPosition = 3, SelectedValue = getActivityCategory.Invoke(),
                SetLabelSelector = v => v?.ShortName 
                                        ?? App.Platform.Ioc.Resolver.Resolve<Localization>().SchedulePage.AllTypes,
                Command = command
            });
            return this;
        }
        /// <summary>
        /// Creates filter for  Linked Clients
        /// </summary>
        /// <param name="onUpdate">Invoke when change</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithLinkedClients(Action onUpdate = null)
        {
            // The picker opens only when there are at least two linked clients. Otherwise Build
            // shows the entry as locked.
            _entryCreators.Add(() => new RollerEntryItem<Client.Index>()
            {
                SortPosition = 4,
                SelectedValue = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current,
                SetItemsSource = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.All,
                SetNameSelector = v => v?.Name,
                SetLabelSelector = v => v?.Initials,
                SetUpdateAction = v =>
                {
                    App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current = v;
                    onUpdate?.Invoke();
                }
            });

            return this;
        }
	
		 /// <summary>
        /// Creates filter for Tags
        /// </summary>
        /// <param name="onUpdate">Invoke when change</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithTags(Action onUpdate = null)
        {
            // CenterAndExpand is preset, so Build's first and last defaults do not replace it even
            // when tags end up at either end.
            _entryCreators.Add(() => new RollerEntryItem<CombinedTag>()
            {
                LayoutOptions = LayoutOptions.CenterAndExpand,
                SortPosition = 5,
                SelectedValue = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.Current,
                SetItemsSource = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.All,
                SetNameSelector = v => v?.Name,
                SetLabelSelector = v => v?.Name,
                SetUpdateAction = v =>
                {
                    App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Tags.Current = v;
                    onUpdate?.Invoke();
                }
            });

            return this;
        }

        /// <summary>
        /// Creates filter for generic list of values 
        /// </summary>
        /// <param name="valuesGetter">Values geter function</param>
        /// <param name="selectedGetter">Selected value getter function</param>
        /// <param name="nullValueAlias">Null value name</param>
        /// <param name="onUpdate">Invoked after value selection if new value is differ from previous</param>
        /// <typeparam name="T">Type of the value</typeparam>
        /// <returns></returns>
        public RollersBottomToolbar WithValues<T>(Func<List<T>> valuesGetter, Func<T> selectedGetter,
            string nullValueAlias, Action<T> onUpdate = null) where T : class
        {
            // SortPosition 0 is shared with locations. OrderBy is stable, so the entry registered
            // first comes first. The label of a null selection falls back to nullValueAlias.
            _entryCreators.Add(() => new RollerEntryItem<T>
            {
                SortPosition = 0,
                SelectedValue = selectedGetter?.Invoke(),
                SetItemsSource = valuesGetter?.Invoke() ?? new List<T>(),
                SetNameSelector = v => v?.ToString() ?? App.Platform.Ioc.Resolver.Resolve<Localization>().WorkoutPage.AllOptions,
                SetLabelSelector = v => v?.ToString()?.ToUpper() ?? nullValueAlias,
                SetUpdateAction = v => onUpdate?.Invoke(v)
            });
            return this;
        }

		/// <summary>
        /// Creates filter for Region names
        /// </summary>
        /// <param name="onUpdate">Invoked after value selection if new value is differ from previous</param>
        /// <returns>RollersBottomToolbar</returns>
        public RollersBottomToolbar WithRegions(Action<Region.Index> onUpdate = null)
        {
            // Unlike the other picker entries, this one does not write the settings itself. The
            // chosen region is only handed to onUpdate.
            _entryCreators.Add(() => new RollerEntryItem<Region.Index>()
            {
                LayoutOptions = LayoutOptions.CenterAndExpand,
                SortPosition = 6,
                SelectedValue = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations.CurrentRegion,
                SetItemsSource = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations.Regions,
                SetNameSelector = v => v?.Name,
                SetLabelSelector = v => v?.Name?.ToUpper(),
                SetUpdateAction = v =>
                {
                    onUpdate?.Invoke(v);
                }
            });

            return this;
        }

		/// <summary>
        /// Builds this instance.
        /// </summary>
        /// <returns>RollersBottomToolbar.</returns>
        public RollersBottomToolbar Build()
        {
            // Clearing first lets Build and Update be called repeatedly without duplicating views.
            Children.Clear();
            // Every factory runs here, so each Build re-reads settings. When called from the
            // constructor the list is still empty.
            var array = _entryCreators.Select(i => i()).OrderBy(i => i.SortPosition).ToArray();
            if (array.Any())
            {
                // Only unset options are filled in. With one entry, First and Last are the same
                // item, so it keeps EndAndExpand. With two entries, Take(0) leaves no middle.
                array.Last().LayoutOptions = array.Last().LayoutOptions ?? LayoutOptions.EndAndExpand;
                array.First().LayoutOptions = array.First().LayoutOptions ?? LayoutOptions.StartAndExpand;
                array.Skip(1).Take(array.Length - 2)
                    .ForEach(x => x.LayoutOptions = x.LayoutOptions ?? LayoutOptions.CenterAndExpand);
            }
            Grid grid = null;

            // On Android, four or more entries go into a grid with four equal star columns. Each
            // button goes in the column given by its index in the sorted array.
            if (Device.RuntimePlatform == "Android" && array.Length > 3)
            {
                grid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                grid.RowDefinitions.Add(new RowDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                Children.Add(grid);
            }
            foreach (var item in array)
            {
                // The picker is invisible and one unit wide. It is only opened by the button
                // focusing it.
                var picker = new Picker { WidthRequest = 1, Margin = -1, Opacity = 0 };
                var button = new Button
                {
                    StyleClass = new List<string>() { "RollersBottomToolbarButton" },
                    VerticalOptions = LayoutOptions.Center,
                    Text = item.LabelSelector?.Invoke(item.SelectedValue),
                    HorizontalOptions = item.LayoutOptions ?? LayoutOptions.Center,
                    WidthRequest = item.Width,
                    Command = item.Command
                };
                // In grid mode the button is centred in its cell, so any entry LayoutOptions are
                // ignored.
                if (grid == null)
                    Children.Add(button);
                else
                {
                    button.HorizontalOptions = LayoutOptions.Center;
                    grid.Children.Add(button, array.IndexOf(item), 0);
                }


                // A command takes precedence, so items on the same entry are ignored.
                if (item.Command != null)
                    button.Command = item.Command;
                else if (item.ItemsSource == null || item.ItemsSource.Count <= 1)
                {
                    // No command and fewer than two items means nothing can be chosen, so the
                    // button gets the locked style and ClassId.
                    button.StyleClass = new List<string>() { "RollersBottomToolbarButton", "RollesBottomToolbarButtonLocked" };
                    button.ClassId = "Locked";
                }
                else
                {
                    // Focusing on the main thread opens the hidden picker from the button tap.
                    button.Command = new Command(() => { Device.BeginInvokeOnMainThread(() => picker.Focus()); });
                    picker.Unfocused += (sender, e) =>
                    {
                        var sv = item.SelectedValue;
                        // The index refers to the non-null items, which match the picker's list.
                        // For items [null, A, B], the picker shows [A, B], and index 1 selects B.
                        if (picker.SelectedIndex >= 0 && picker.SelectedIndex < item.ItemsSource.Count(x => x != null))
                        {
                            item.SelectedValue = item.ItemsSource.Where(x => x != null).ElementAt(picker.SelectedIndex);
                            button.Text = item.LabelSelector?.Invoke(item.SelectedValue);
                            // The comparison is by reference, so picking the item already selected
                            // does not call UpdateAction.
                            if (item.SelectedValue != sv)
                                item.UpdateAction(item.SelectedValue);
                        }
                    };
                    picker.ItemsSource = item.ItemsSource.Where(x => x != null)
                        .Select(x => item.NameSelector(x))
                        .ToList();
                    // The preselection is matched by display name, so a selected value missing
                    // from the items leaves the picker without a selection.
                    picker.SelectedItem = item.NameSelector(item.SelectedValue);
                    Children.Add(picker);
                }
            }

            return this;
        }

        /// <summary>
        /// Rebuilds from the stored factories so the bar reflects the current settings.
        /// </summary>
        public override void Update()
        {
            Build();
        }

        /// <summary>
        /// After this, Build renders nothing until new With calls register entries.
        /// </summary>
        public void Clear()
        {
            _entryCreators.Clear();
            Children.Clear();
        }
    }
}
