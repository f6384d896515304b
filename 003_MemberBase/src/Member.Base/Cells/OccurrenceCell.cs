/*
 * Renders list rows for two kinds of model. OccurrenceCell lays out a three-column grid over a
 * full-width tinted background. The grid holds the start time, the service title with its facility
 * and trainer, and a spaces status. The grid is wrapped in a swipe view whose action view comes
 * from the parent list. On each model update it fills the labels and picks one background style
 * class from the occurrence flags. OptionCell shows a title, and optionally a description, bound
 * under an Option path, and switches its style classes and ClassId from the model's Selected
 * property.
 */
using System;
using App.Platform;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels;
using Member.Base.Api.Models.Serialize.Occurrence;
using Xamarin.Forms;

namespace Member.Base.Cells
{
    public class OccurrenceCell : App.Platform.Forms.ViewCell
    {
        /// <summary>
        /// Protected labels filled by OnModelUpdated. Each pairs a style class with a StyleId
        /// naming its role, and ServiceTitleLabel and LocationLabel share one style class.
        /// </summary>
        protected Label TimeLabel;
        protected Label ServiceTitleLabel;
        protected Label LocationLabel;
        protected Label SpacesLabel;

        /// <summary>
        /// _contents is the grid the swipe view wraps. _background is the tinted image behind it,
        /// and its style class encodes the occurrence state.
        /// </summary>
        private Grid _contents;
        private TintImage _background;

        public OccurrenceCell()
        {
            this.TimeLabel = new Label
                                 {
                                     StyleClass = new[]
                                                      {
                                                          "OccurrenceCellStackLayoutContentsLabelTime"
                                                      },
                                     StyleId = "Time"
                                 };

            this.ServiceTitleLabel = new Label
                                         {
                                             StyleClass = new[]
                                                              {
                                                                  "OccurrenceCellStackLayoutContentsStackLayoutDescriptionLabel"
                                                              },
                                             StyleId = "ServiceTitle"
                                         };

            this.LocationLabel = new Label
                                     {
                                         StyleClass = new[]
                                                          {
                                                              "OccurrenceCellStackLayoutContentsStackLayoutDescriptionLabel"
                                                          },
                                         StyleId = "Location"
                                     };

            this.SpacesLabel = new Label
                                   {
                                       StyleClass = new[]
                                                        {
                                                            "OccurrenceCellStackLayoutContentsLabelSpaces"
                                                        },
                                       StyleId = "Spaces"
                                   };

            this.AutomationId = "occurrence_cell_id";

            this._background = new TintImage();

            // Three columns: time and spaces size to their content (Auto), and the description
            // column in the middle takes the remaining width (Star).
            this._contents = new Grid
                                 {
                                     ColumnDefinitions = {
                                                            new ColumnDefinition { Width = GridLength.Auto },
                                                            new ColumnDefinition { Width = GridLength.Star },
                                                            new ColumnDefinition { Width = GridLength.Auto }
                                                        }
                                 };

            this._contents.SetStyleClass(new[]
                                            {
                                                "OccurrenceCellStackLayoutContents"
                                            });

            // The background is added first and with no cell position, so it lands in column 0,
            // row 0. Being the earliest child, it is drawn beneath the labels.
            this._contents
                .Children
                .Add(this._background);

            // The time label also goes to column 0, row 0, on top of the background.
            this._contents
                .Children
                .Add(this.TimeLabel);

            this._contents
                .Children
                .Add(new StackLayout
                         {
                             StyleClass = new[]
                                              {
                                                  "OccurrenceCellStackLayoutContentsStackLayoutDescription"
                                              },
                             Children = { this.ServiceTitleLabel, this.LocationLabel }
                         },
                     1,
                     0);

            this._contents
                .Children
                .Add(this.SpacesLabel,
                     2,
                     0);

            // Stretches the background across all three columns so the tint fills the whole row
            // rather than only the time column.
            Grid.SetColumnSpan(this._background, 3);

            // GetActionsView and ActionViewTapped both cast Parent to the platform ListView, so
            // the cell must be hosted in that list type. The list supplies the action view and
            // handles taps for the current Model.
            this.View = new SwipeToView(this._contents)
                            {
                                GetActionsView = () => ((App.Platform.Forms.Controls.ListView)this.Parent).ActionViewForModel(this.Model),
                                ActionViewTapped = () =>
                                                       {
                                                           // Any exception from the list's tap handler is
                                                           // caught and discarded here, so it does not
                                                           // propagate out of the swipe view.
                                                           try
                                                           {
                                                               ((App.Platform.Forms.Controls.ListView)this.Parent).TriggerActionViewTapped(this.Model);
                                                           }
                                                           catch (Exception)
                                                           {
                                                           }
                                                       }
                            };

            // Sets the swipe view's own background to white, behind the tinted image.
            this.View.BackgroundColor = Color.White;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == Cell.BindingContextProperty.PropertyName) ;
        }

        /// <summary>
        /// Fills every label and the background from an occurrence Index. The incoming model is
        /// first unwrapped through ViewModelHelper.GetModel and then cast with as.
        /// </summary>
        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            model = ViewModelHelper.GetModel(model);

            var data = model as Api.Models.Serialize.Occurrence.Index;

            // The start time is converted with ToLocal and printed as 24-hour HH:mm in the culture
            // held by the resolved Localization, e.g. 18:30.
            var when = data.OccursAt.ToLocal()
                .ToString("HH:mm",
                         App.Platform.Ioc.Resolver.Resolve<Localization>()
                            .Culture);

            // When both names match, only one is shown; otherwise the sub-location follows in
            // parentheses, e.g. Gym and Studio 2 give Gym (Studio 2).
            var facility = data.LocationName == data.SubLocationName
                ? data.LocationName
                : $"{data.LocationName} ({data.SubLocationName})";

            this.TimeLabel.Text = $"{when}";
            this.ServiceTitleLabel.Text = data.ServiceTitle;
            // The title line becomes the service title, the localized At text and the facility,
            // e.g. Yoga, then the At text, then Gym (Studio 2).
            this.ServiceTitleLabel.Text += $" {Resolver.Resolve<Localization>().At} {facility}";
            // The second description line shows the trainer name.
            this.LocationLabel.Text = $"{data.TrainerName}";

            this.ServiceTitleLabel.Text = this.ServiceTitleLabel.Text;

            // Free places, e.g. a group size of 12 with 10 attending gives 2.
            var placesLeft = data.ServiceGroupSize - data.AttendedClientsCount;

            // Spaces text, checked in order: with no places left, a joined user sees Full and
            // others see WaitList. Otherwise a joined user sees Booked, one free place uses the
            // singular pattern, and any other count uses the plural pattern with the number. With
            // 2 free and not joined, OccurrenceEmptySpacesPattern is formatted with 2.
            if (placesLeft == 0)
            {
                if (data.IsJoined)
                {
                    this.SpacesLabel.Text = Resolver.Resolve<Localization>().Full;
                }
                else
                {
                    this.SpacesLabel.Text = Resolver.Resolve<Localization>().WaitList;
                }
            }
            else if (data.IsJoined)
            {
                this.SpacesLabel.Text = Resolver.Resolve<Localization>().Booked;
            }
            else if (placesLeft == 1)
            {
                this.SpacesLabel.Text = String.Format(Resolver.Resolve<Localization>().OccurrenceEmptySpacePattern,
                                                      1);
            }
            else
            {
                this.SpacesLabel.Text =
                    String.Format(Resolver.Resolve<Localization>().OccurrenceEmptySpacesPattern,
                                  placesLeft);
            }

            // Background style class: each later matching flag overwrites the earlier choice, so
            // precedence rises through full, readonly, joined, requested and waiting to past. An
            // occurrence that is both joined and past ends up with OccurrenceCellBackgroundPast.
            var background = "OccurrenceCellBackground";

            // Uses <= rather than ==, so the full background also applies when attendance exceeds
            // the group size.
            if (data.ServiceGroupSize <= data.AttendedClientsCount)
            {
                background = "OccurrenceCellBackgroundFull";
            }

            if (data.IsReadonly)
            {
                background = "OccurrenceCellBackgroundReadonly";
            }

            if (data.IsJoined)
            {
                background = "OccurrenceCellBackgroundJoined";
            }

            if (data.IsRequested)
            {
                background = "OccurrenceCellBackgroundRequested";
            }

            // Waiting also replaces the spaces text chosen above with the user's position on the
            // waiting list.
            if (data.IsWaiting)
            {
                background = "OccurrenceCellBackgroundWaiting";

                this.SpacesLabel.Text = String.Format(Resolver.Resolve<Localization>()
                                                          .OccurrenceOnWaitListPattern,
                                                      data.PositionOnWaitingList);
                // This final assignment is the text shown: position 3 gives 3 on Wait List, and
                // any position above 10 gives >10 on Wait List.
                this.SpacesLabel.Text = data.PositionOnWaitingList <= 10
                    ? $"{data.PositionOnWaitingList} on Wait List"
                    : ">10 on Wait List";
            }

            if (data.IsPast)
            {
                background = "OccurrenceCellBackgroundPast";
            }

            // Applies the single chosen class to the background image.
            this._background.SetStyleClass(new[] { background });
          
        }
    }

    /// <summary>
    /// Row for a selectable option. Its text comes from bindings under the Option path of the
    /// binding context, while its selection styling is set from the model in OnModelUpdated.
    /// </summary>
    public class OptionCell : App.Platform.Forms.ViewCell
    {
        public Xamarin.Forms.Label TitleLabel;
        public Xamarin.Forms.Label DescriptionLabel;

        /// <summary>
        /// titlePropertyName and descriptionPropertyName name properties on the bound Option
        /// object, e.g. Name binds the title to Option.Name.
        /// </summary>
        public OptionCell(String titlePropertyName, String descriptionPropertyName)

        {
            TitleLabel = new Xamarin.Forms.Label
            {
                ClassId = "Title"
            };

            DescriptionLabel = new Xamarin.Forms.Label
            {
                ClassId = "Description"
            };

            View = new Xamarin.Forms.StackLayout
            {
                Children =
                {
                    TitleLabel,
                    DescriptionLabel
                }
            };

            View.StyleClass = new[]
            {
                "OptionCell"
            };

            TitleLabel.SetBinding(Xamarin.Forms.Label.TextProperty,
                                  "Option." + titlePropertyName);

            // With a null or empty description name, the description label is hidden instead of
            // bound.
            if (!String.IsNullOrEmpty(descriptionPropertyName))
            {
                DescriptionLabel.SetBinding(Xamarin.Forms.Label.TextProperty,
                                            "Option." + descriptionPropertyName);
            }
            else
            {
                DescriptionLabel.IsVisible = false;
            }
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            // A null model leaves the current styling untouched.
            if (model == null)
            {
                return;
            }

            // The model must expose a Selected property holding a Boolean, which this cast
            // unboxes.
            var selected = (Boolean)model.GetPropertyValue("Selected");

            // Selected and unselected rows get parallel style classes for the stack and for both
            // labels.
            this.View.StyleClass = new[]
                                       {
                                           selected
                                               ? "OptionCellSelectedStackLayout"
                                               : "OptionCellStackLayout"
                                       };

            this.TitleLabel.StyleClass = new[]
                                             {
                                                 selected
                                                     ? "OptionCellSelectedStackLayoutLabel"
                                                     : "OptionCellStackLayoutLabel"
                                             };

            this.DescriptionLabel.StyleClass = new[]
                                                   {
                                                       selected
                                                           ? "OptionCellSelectedStackLayoutLabel"
                                                           : "OptionCellStackLayoutLabel"
                                                   };

            // ClassId is Selected for a selected row and empty otherwise, so the identifier tracks
            // the selection.
            this.ClassId = selected
                ? "Selected"
                : "";
        }
    }
}
