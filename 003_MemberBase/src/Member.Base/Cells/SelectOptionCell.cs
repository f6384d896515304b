/*
 * SelectOptionCell<T> is a tappable row showing a label and the title of the current choice.
 * Tapping pushes a SelectOptionPage<T> seeded with the option list, the current selection and the
 * property names used to read each option. The cell then waits for the page's result and writes it
 * back to SelectedOption. The SelectedOption setter looks up the matching option and shows its
 * title. Label, Value, PageTitle, OptionList and SelectedOption are bindable properties, and only
 * SelectedOption binds two-way.
 */
using System;
using System.Collections.Generic;

using App.Platform.Forms;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Utils;

using Member.Base.Pages;

using Xamarin.Forms;

namespace Member.Base.Cells
{
	public class SelectOptionCell<T> : App.Platform.Forms.ViewCell
		where T : class
	{
		/// <summary>
		/// Options are plain objects read through GetPropertyValue with the names held in
		/// TitlePropertyName and ValuePropertyName.
		/// </summary>
		public static readonly BindableProperty OptionListProperty =
			BindableProperty.Create("OptionList",
			                        typeof(IEnumerable<Object>),
			                        typeof(SelectOptionCell<T>),
			                        defaultValue: null,
			                        defaultBindingMode: BindingMode.OneWay);

		public IEnumerable<Object> OptionList
		{
			get
			{
				return (IEnumerable<Object>)GetValue(OptionListProperty);
			}

			set
			{
				SetValue(OptionListProperty, value);
			}
		}

		/// <summary>
		/// Holder pairing a title and a description with a value of any type Type1.
		/// </summary>
		public class GenericOption<Type1>
		{
			public String Title { get; set; }

			public Type1 Value { get; set; }

            public String Description { get; set; }
		}

		public static readonly BindableProperty LabelProperty =
			BindableProperty.Create("Label",
			                        typeof(String),
			                        typeof(SelectOptionCell<T>),
			                        defaultValue: null,
			                        defaultBindingMode: BindingMode.OneWay,
			                        propertyChanged: OnLabelChanged);

		/// <summary>
		/// The setter updates TitleLabel directly. OnLabelChanged does the same when the value
		/// arrives through a binding, which calls SetValue without going through this setter.
		/// </summary>
		public String Label
		{
			get
			{
				return (String)GetValue(LabelProperty);
			}

			set
			{
				SetValue(LabelProperty, value);
                TitleLabel.Text = value;
			}
		}

        public static void OnLabelChanged(BindableObject binding, object oldValue, object newValue)
        {
            ((SelectOptionCell<T>)binding).TitleLabel.Text = (string)newValue;
        }

		public static readonly BindableProperty ValueProperty =
			BindableProperty.Create("Value",
			                        typeof(String),
			                        typeof(SelectOptionCell<T>),
			                        defaultValue: null,
			                        defaultBindingMode: BindingMode.OneWay,
									propertyChanged: OnValueChanged);

		public String Value
		{
			get
			{
				return (String)GetValue(ValueProperty);
			}

			set
			{
				SetValue(ValueProperty, value);
			}
		}

        /// <summary>
        /// Value only sets ValueLabel's text; it does not change SelectedOption.
        /// </summary>
        public static void OnValueChanged(BindableObject binding, object oldValue, object newValue)
        {
            ((SelectOptionCell<T>)binding).ValueLabel.Text = (string)newValue;
        }

        public static readonly BindableProperty PageTitleProperty =
            BindableProperty.Create("PageTitle",
                                    typeof(String),
                                    typeof(SelectOptionCell<T>),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.OneWay);

        public String PageTitle
        {
            get
            {
                return (String)GetValue(PageTitleProperty);
            }

            set
            {
                SetValue(PageTitleProperty, value);
            }
        }

        protected Label TitleLabel { get; set; }

		protected Label ValueLabel { get; set; }

        protected Xamarin.Forms.Image OptionalImage { get; set; }

		/// <summary>
		/// pageTitle and sortExpression are passed on to each SelectOptionPage the tap creates, and
		/// navigation is the stack that page is pushed onto.
		/// </summary>
		public SelectOptionCell(INavigation navigation, String pageTitle = null, Func<T,String> sortExpression = null)
		{
			TitleLabel = new Label
			{
				ClassId = "Title",
                StyleClass = new[] { "SelectOptionCellStackLayoutLabelTitle" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
			};

			ValueLabel = new Label
			{
                StyleClass = new[] { "SelectOptionCellStackLayoutLabelValue" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label))
			};

            OptionalImage = new Xamarin.Forms.Image
            {
                StyleClass = new[] { "SelectOptionCellStackLayoutImage" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            var separator = new BoxView
            {
                StyleClass = new[] { "CellSeparator" },
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill
            };

			// Columns: the title is sized to its content, the value takes the remaining width, and
			// the image gets a fixed 40-unit column. The separator sits in row 0, column 0, spans
			// all three columns and stays at the bottom through VerticalOptions End.
			View = new Grid
			{
			    StyleClass = new[] {"SelectOptionCellStackLayout"},
			    ColumnDefinitions =
			        new ColumnDefinitionCollection
			        {
			            new ColumnDefinition {Width = GridLength.Auto},
			            new ColumnDefinition {Width = GridLength.Star},
			            new ColumnDefinition {Width = 40}
			        },
			    Children =
			        {
			            TitleLabel,
			            {ValueLabel, 1, 0},
			            {OptionalImage, 2, 0},
                        {separator, 0, 0}
			        } 
			};

            Grid.SetColumnSpan(separator, 3);

			var tap = new TapGestureRecognizer();

			// Runs on every tap. The page needs its list, selection and property names before
			// UpdateView, and the result is read only after WaitForResult completes.
			tap.Tapped += async delegate
			{
				// The captured pageTitle is overwritten here, so once it is filled from PageTitle
				// on the first tap, later taps reuse that value even if PageTitle changes.
				if (String.IsNullOrEmpty(pageTitle))
				{
					pageTitle = PageTitle;
				}

                var page = new SelectOptionPage<T>(pageTitle, sortExpression);

                page.OptionList = OptionList;
                page.SelectedOption = this.SelectedOption;
                page.TitlePropertyName = this.TitlePropertyName;
                page.DescriptionPropertyName = this.DescriptionPropertyName;
                page.ValuePropertyName = this.ValuePropertyName;

				page.UpdateView();

                await navigation.PushWithActionAsync(
					page,
					true);

				await page.WaitForResult();

				// Copies the page's SelectedOption back after the wait, through this cell's own
				// setter.
				this.SelectedOption = page.SelectedOption;
			};

			View.GestureRecognizers.Add(tap);
		}

		public String TitlePropertyName { get; set; }

        public String DescriptionPropertyName { get; set; }

		public String ValuePropertyName { get; set; }

		/// <summary>
		/// Two-way, so selections written by the tap handler flow back to the bound source.
		/// </summary>
		public static readonly BindableProperty SelectedOptionProperty =
			BindableProperty.Create("SelectedOption",
			                        typeof(Object),
			                        typeof(SelectOptionCell<T>),
			                        defaultValue: null,
			                        defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanging: (bindable, oldValue, newValue) =>
                                                  {
                                                      ((SelectOptionCell<T>)bindable).SelectedOption = newValue;
			                                      });
		public Object SelectedOption
		{
			get
			{
				return GetValue(SelectedOptionProperty);
			}

			set
			{
				SetValue(SelectedOptionProperty, value);

                if (this.SelectedOption == value)
                {
                    return;
                }

                // Scans every option and shows the title of each one whose value property equals
                // the new value under Object.Equals. With duplicate values the last match wins,
                // and with no match the label keeps its text.
                var list = this.OptionList as IEnumerable<object>;

                foreach (var option in list)
                {
                    if (Object.Equals(option.GetPropertyValue(ValuePropertyName), value))
                    {
                        ValueLabel.Text = (String)option.GetPropertyValue(TitlePropertyName);
                    }
                }
			}
		}
	}
}
