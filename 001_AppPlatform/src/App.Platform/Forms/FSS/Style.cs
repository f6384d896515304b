/*
 * Holds a set of optional visual settings that can be read through data contracts, combined with
 * Merge and pushed onto Xamarin.Forms elements with Apply. Every data member is nullable, and null
 * means the setting is absent: Merge keeps the other style's value where it has one, and Apply
 * leaves the element's current value where the style has none. Apply tests the element against a
 * series of control types that are not exclusive, so one element can pass several blocks, and
 * later blocks overwrite what earlier ones set. Image names containing ".svg" go to AppLayout
 * attached properties, while embedded .png resources are materialized asynchronously and cached in
 * a static dictionary shared by every Style.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using App.Platform.Forms.Behaviors;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Resources;
using App.Platform.Ioc;
using Xamarin.Forms;

using FFImageLoading.Forms;

namespace App.Platform.Forms.FSS
{
    /// <summary>
    /// A bag of optional styling values; only members marked DataMember take part in data contract
    /// serialization, so Score is neither written nor read.
    /// </summary>
    [DataContract]
    public class Style
    {
        [DataMember]
        public Color? BackgroundColor { get; set; }

        [DataMember]
        public Color? TextColor { get; set; }

        /// <summary>
        /// Used for the placeholder colour of editors and search bars, and also read by Apply for
        /// the bar background colour of Pages.NavigationPage.
        /// </summary>
        [DataMember]
        public Color? PlaceholderTextColor { get; set; }

        [DataMember]
        public Color? BarTextColor { get; set; }

        [DataMember]
        public string BackgroundImage { get; set; }

        [DataMember]
        public string BarBackgroundImage { get; set; }

        /// <summary>
        /// Used in several ways by Apply: a name containing ".svg" is routed to AppLayout attached
        /// properties or SvgView.SourceName, an embedded .png is materialized from an assembly, and
        /// any other non-null value is given to buttons, images, page icons and the navigation menu
        /// icon as is.
        /// </summary>
        [DataMember]
        public string Image { get; set; }

        [DataMember]
        public Thickness? Padding { get; set; }

        [DataMember]
        public Thickness? Margin { get; set; }

        [DataMember]
        public int? RowHeight { get; set; }

        [DataMember]
        public string FontFamily { get; set; }

        [DataMember]
        public double? FontSize { get; set; }

        [DataMember]
        public FontAttributes? FontAttributes { get; set; }

        [DataMember]
        public LineBreakMode? LineBreakMode { get; set; }

        [DataMember]
        public double? WidthRequest { get; set; }

        [DataMember]
        public double? HeightRequest { get; set; }

        [DataMember]
        public LayoutOptions? VerticalOptions { get; set; }

        [DataMember]
        public LayoutOptions? HorizontalOptions { get; set; }

        [DataMember]
        public double? Spacing { get; set; }

        [DataMember]
        public Color? SeparatorColor { get; set; }

        [DataMember]
        public SeparatorVisibility? SeparatorVisibility { get; set; }

        [DataMember]
        public StackOrientation? Orientation { get; set; }

        [DataMember]
        public Color? BorderColor { get; set; }

        /// <summary>
        /// Mapped to CornerRadius on a plain Button and to BorderRadius on the extended controls,
        /// SvgView and BlurredFrame.
        /// </summary>
        [DataMember]
        public int? BorderRadius { get; set; }

        [DataMember]
        public double? BorderWidth { get; set; }

        /// <summary>
        /// Becomes HorizontalTextAlignment on labels and XAlign on ExtendedButton and
        /// ExtendedEntry; YAlign is applied only to labels.
        /// </summary>
        [DataMember]
        public TextAlignment? XAlign { get; set; }

        [DataMember]
        public TextAlignment? YAlign { get; set; }

        [DataMember]
        public double? Height { get; set; }

        [DataMember]
        public Aspect? Aspect { get; set; }

        [DataMember]
        public Aspect? BackgroundImageAspect { get; set; }

        [DataMember]
        public Thickness? ImagePadding { get; set; }

        [DataMember]
        public Thickness? BackgroundImagePadding { get; set; }

        [DataMember]
        public Color? ShadowColor { get; set; }

        [DataMember]
        public double? ShadowRadius { get; set; }

        [DataMember]
        public double? ShadowOpacity { get; set; }

        /// <summary>
        /// Tints SVG images, TintImage and the custom ListView, and also sets the cancel button
        /// colour of the custom SearchBar.
        /// </summary>
        [DataMember]
        public Color? TintColor { get; set; }

        [DataMember]
        public bool? IsVisible { get; set; }

        [DataMember]
        public double? BlurRadius { get; set; }

        [DataMember]
        public double? Opacity { get; set; }

        [DataMember]
        public ScaleMode? ImageScaleMode { get; set; }

        /// <summary>
        /// A fixed X position in a RelativeLayout; Apply turns it into a constraint that ignores
        /// the parent's size.
        /// </summary>
        [DataMember]
        public double? RelativeLayoutXConstraint { get; set; }

        /// <summary>
        /// Not a DataMember, not copied by Merge and not compared by Equals, so every style
        /// produced by Merge starts with a Score of 0.
        /// </summary>
        public long Score { get; internal set; }

        /// <summary>
        /// Maps an embedded .png resource name to the ImageSource built from its materialized file;
        /// it is static, so all Style instances share the entries, and it is written only from the
        /// main-thread callback in TrySetPngImageSource.
        /// </summary>
        protected static ConcurrentDictionary<string, ImageSource> imageSources = new ConcurrentDictionary<string, ImageSource>();

        /// <summary>
        /// Builds a new style in which each value set on other wins and each null in other falls
        /// back to this style's value; neither input is changed, and a null other throws at the
        /// first property read.
        /// </summary>
        public Style Merge(Style other)
        {
            // Example: this has FontSize 14 and TextColor red, other has FontSize 18 and no
            // TextColor; the result has FontSize 18 and TextColor red. Score is left at its
            // default.
            var merged = new Style
            {
                BackgroundColor = other.BackgroundColor ?? BackgroundColor,
                TextColor = other.TextColor ?? TextColor,
                PlaceholderTextColor = other.PlaceholderTextColor ?? PlaceholderTextColor,
                BackgroundImage = other.BackgroundImage ?? BackgroundImage,
                Image = other.Image ?? Image,
                Padding = other.Padding ?? Padding,
                Margin = other.Margin ?? Margin,
                RowHeight = other.RowHeight ?? RowHeight,
                FontFamily = other.FontFamily ?? FontFamily,
                FontSize = other.FontSize ?? FontSize,
                FontAttributes = other.FontAttributes ?? FontAttributes,
                LineBreakMode = other.LineBreakMode ?? LineBreakMode,
                WidthRequest = other.WidthRequest ?? WidthRequest,
                HeightRequest = other.HeightRequest ?? HeightRequest,
                BarBackgroundImage = other.BarBackgroundImage ?? BarBackgroundImage,
                BarTextColor = other.BarTextColor ?? BarTextColor,
                VerticalOptions = other.VerticalOptions ?? VerticalOptions,
                HorizontalOptions = other.HorizontalOptions ?? HorizontalOptions,
                Spacing = other.Spacing ?? Spacing,
                SeparatorColor = other.SeparatorColor ?? SeparatorColor,
                SeparatorVisibility = other.SeparatorVisibility ?? SeparatorVisibility,
                Orientation = other.Orientation ?? Orientation,
                BorderColor = other.BorderColor ?? BorderColor,
                BorderRadius = other.BorderRadius ?? BorderRadius,
                BorderWidth = other.BorderWidth ?? BorderWidth,
                XAlign = other.XAlign ?? XAlign,
                YAlign = other.YAlign ?? YAlign,
                Height = other.Height ?? Height,
                Aspect = other.Aspect ?? Aspect,
                BackgroundImageAspect = other.BackgroundImageAspect ?? BackgroundImageAspect,
                ImagePadding = other.ImagePadding ?? ImagePadding,
                BackgroundImagePadding = other.BackgroundImagePadding ?? BackgroundImagePadding,
                ShadowColor = other.ShadowColor ?? ShadowColor,
                ShadowRadius = other.ShadowRadius ?? ShadowRadius,
                ShadowOpacity = other.ShadowOpacity ?? ShadowOpacity,
                TintColor = other.TintColor ?? TintColor,
                IsVisible = other.IsVisible ?? IsVisible,
                BlurRadius = other.BlurRadius ?? BlurRadius,
                Opacity = other.Opacity ?? Opacity,
                ImageScaleMode = other.ImageScaleMode ?? ImageScaleMode,
                RelativeLayoutXConstraint = other.RelativeLayoutXConstraint ?? RelativeLayoutXConstraint
            };

            return merged;
        }

        /// <summary>
        /// Writes the style's non-null values onto the element, choosing targets by runtime type;
        /// properties the style leaves null keep whatever the element already has, so applying two
        /// styles in turn layers them.
        /// </summary>
        public void Apply(Element element)
        {
            // Locks on the element itself so two Apply calls on the same element cannot interleave
            // their property writes; calls on different elements do not block each other.
            lock (element)
            {
                // Only VisualElement supports batching, so cells and other plain Elements are
                // updated without BatchBegin and BatchCommit.
                var visualElementForBatching = element as VisualElement;
                visualElementForBatching?.BatchBegin();

                // Padding set here for any Layout can be written again below for the custom
                // ListView and TableView, which read the same Padding value.
                if (element is Layout)
                {
                    var layout = (Layout) element;
                    layout.Padding = Padding ?? layout.Padding;
                }

                // Order of the type checks matters: a StackLayout also passes the Layout, View and
                // VisualElement blocks, each touching its own properties.
                if (element is StackLayout)
                {
                    var layout = (StackLayout) element;
                    layout.Spacing = Spacing ?? layout.Spacing;
                    layout.Orientation = Orientation ?? layout.Orientation;
                }

                if (element is Xamarin.Forms.ListView)
                {
                    var listView = (Xamarin.Forms.ListView) element;
                    listView.RowHeight = RowHeight ?? listView.RowHeight;
                    listView.SeparatorColor = SeparatorColor ?? listView.SeparatorColor;
                    listView.SeparatorVisibility = SeparatorVisibility ?? listView.SeparatorVisibility;
                }

                if (element is Controls.ListView)
                {
                    var listView = (Controls.ListView) element;
                    listView.Padding = Padding ?? listView.Padding;
                    listView.TintColor = TintColor ?? listView.TintColor;
                }

                if (element is Controls.TableView)
                {
                    var tableView = (Controls.TableView) element;
                    tableView.RowHeight = RowHeight ?? tableView.RowHeight;
                    tableView.SeparatorVisibility = SeparatorVisibility ?? tableView.SeparatorVisibility;
                    tableView.Padding = Padding ?? tableView.Padding;
                }

                if (element is Label)
                {
                    var label = (Label) element;

                    label.FontFamily = FontFamily ?? label.FontFamily;
                    // Labels and buttons multiply the style's size by the factor from
                    // GlobalFontScale() on the resolved Application, e.g. FontSize 14 with a
                    // factor of 1.2 gives 16.8; Entry, Editor, ExtendedEntry, SearchBar and
                    // NavigationPage below take the raw value instead.
                    label.FontSize = FontSize == null ? label.FontSize : Ioc.Resolver.Resolve<Application>().GlobalFontScale() * (double) FontSize;
                    label.FontAttributes = FontAttributes ?? label.FontAttributes;
                    label.TextColor = TextColor ?? label.TextColor;
                    label.LineBreakMode = LineBreakMode ?? label.LineBreakMode;
                    // The VisualElement block later writes BackgroundColor again with the same
                    // rule, so the label's final colour is the same either way.
                    label.BackgroundColor = BackgroundColor ?? label.BackgroundColor;
                    label.HorizontalTextAlignment = XAlign ?? label.HorizontalTextAlignment;
                    label.VerticalTextAlignment = YAlign ?? label.VerticalTextAlignment;
                }

                // An ExtendedLabel has already passed the Label block above, so it gets both the
                // font settings and these border and shadow values.
                if (element is ExtendedLabel)
                {
                    var label = (ExtendedLabel) element;
                    label.BorderRadius = BorderRadius ?? label.BorderRadius;
                    label.ShadowColor = ShadowColor ?? label.ShadowColor;
                    label.ShadowRadius = ShadowRadius ?? label.ShadowRadius;
                    label.ShadowOpacity = ShadowOpacity ?? label.ShadowOpacity;
                }

                if (element is Button)
                {
                    var button = (Button) element;

                    button.BorderColor = BorderColor ?? button.BorderColor;
                    button.CornerRadius = BorderRadius ?? button.CornerRadius;
                    button.BorderWidth = BorderWidth ?? button.BorderWidth;
                    button.FontFamily = FontFamily ?? button.FontFamily;
                    button.FontSize = FontSize == null ? button.FontSize : Ioc.Resolver.Resolve<Application>().GlobalFontScale() * (double) FontSize;
                    button.FontAttributes = FontAttributes ?? button.FontAttributes;
                    button.TextColor = TextColor ?? button.TextColor;
                    button.BackgroundColor = BackgroundColor ?? button.BackgroundColor;
                    // For an SVG image this sets the AppLayout attached properties with AspectFit
                    // as the default aspect; for any other name it does nothing.
                    ApplyImageToElement(button, Image, Aspect ?? Xamarin.Forms.Aspect.AspectFit, TintColor);

                    // A non-SVG image replaces the button's content: the text is cleared and the
                    // name is converted to an ImageSource; an SVG image leaves the text as it is.
                    if (Image != null && !Image.Contains(".svg"))
                    {
                        button.Text = "";
                        button.ImageSource = Image;
                    }
                }

                if (element is ExtendedButton)
                {
                    var extendedButton = (ExtendedButton) element;
                    extendedButton.XAlign = XAlign ?? extendedButton.XAlign;
                }

                if (element is SvgView)
                {
                    var button = (SvgView) element;
                    button.BorderColor = BorderColor ?? button.BorderColor;
                    button.BorderRadius = BorderRadius ?? button.BorderRadius;
                    button.BorderWidth = BorderWidth ?? button.BorderWidth;

                    button.ShadowColor = ShadowColor ?? button.ShadowColor;
                    button.ShadowOpacity = ShadowOpacity ?? button.ShadowOpacity;
                    button.ShadowRadius = ShadowRadius ?? button.ShadowRadius;

                    button.TintColor = TintColor ?? button.TintColor;

                    // Only a name containing ".svg" replaces the source; a non-SVG or null Image
                    // leaves the current SVG in place.
                    if ((Image ?? "").Contains(".svg"))
                    {
                        button.SourceName = Image;
                    }

                    // An empty Image string is the one way a style can remove an SvgView's source,
                    // since null means "not set".
                    if (Image == "")
                    {
                        button.SourceName = null;
                    }
                }

                if (element is BlurredFrame)
                {
                    var frame = (BlurredFrame) element;
                    frame.BorderColor = BorderColor ?? frame.BorderColor;
                    frame.BorderRadius = BorderRadius ?? frame.BorderRadius;
                    frame.BorderWidth = BorderWidth ?? frame.BorderWidth;
                    frame.BlurRadius = BlurRadius ?? frame.BlurRadius;
                }

                // ViewCell is a Cell rather than a VisualElement, so this height is the only
                // setting a cell receives and no batching wraps it.
                if (element is ViewCell)
                {
                    var cell = (ViewCell) element;
                    cell.Height = Height ?? cell.Height;
                }

                if (element is Pages.NavigationPage)
                {
                    var page = (Pages.NavigationPage) element;
                    page.FontFamily = FontFamily ?? page.FontFamily;
                    page.FontSize = FontSize ?? page.FontSize;
                    page.FontAttributes = FontAttributes ?? page.FontAttributes;
                    // The reverse of the other rules here: a page that already has a non-empty bar
                    // image keeps it, and the style only fills an empty one, e.g. page "" with
                    // style "bar.png" gives "bar.png", while page "top.png" stays "top.png".
                    page.BarBackgroundImage = string.IsNullOrEmpty(page.BarBackgroundImage) ? BarBackgroundImage : page.BarBackgroundImage;
                    page.BarBackgroundColor = PlaceholderTextColor ?? page.BarBackgroundColor;
                    page.BarTextColor = BarTextColor ?? page.BarTextColor;
                    page.MenuIcon = Image ?? page.MenuIcon;
                    page.TextColor = TextColor ?? page.TextColor;
                }

                if (element is Pages.ContentPage)
                {
                    var page = (Pages.ContentPage) element;
                    // The icon is only replaced when the style names one; a null Image leaves the
                    // page's icon untouched.
                    if (Image != null)
                    {
                        page.PageIcon = Image;
                    }
                }

                if (element is View)
                {
                    var view = (View) element;
                    view.HorizontalOptions = HorizontalOptions ?? view.HorizontalOptions;
                    view.VerticalOptions = VerticalOptions ?? view.VerticalOptions;
                    view.Opacity = Opacity ?? view.Opacity;
                    view.Margin = Margin ?? view.Margin;
                    // IsVisible is applied only when the style has a value, so a style can both
                    // hide and show a view.
                    if (IsVisible.HasValue)
                    {
                        view.IsVisible = IsVisible.Value;
                    }

                    // The constraint's lambda ignores the parent and reads this style's
                    // RelativeLayoutXConstraint whenever the layout evaluates it, giving a fixed X
                    // offset, e.g. 40 places the view 40 units from the left.
                    if (RelativeLayoutXConstraint != null)
                    {
                        RelativeLayout.SetXConstraint(view,
                                                      Constraint.RelativeToParent(p => RelativeLayoutXConstraint.Value));
                    }
                }

                // Image handling runs in a set order: tint, aspect and height first, then SVG
                // routing, then the .png lookup, and finally a plain file name.
                if (element is Xamarin.Forms.Image)
                {
                    var image = (Image) element;
                    var tintImage = image as TintImage;
                    if (tintImage != null)
                    {
                        tintImage.TintColor = TintColor ?? tintImage.TintColor;
                    }

                    // The resolver supplies the AppDomain, which holds the two assemblies searched
                    // for embedded images, and the materializer that can check for and extract
                    // those resources.
                    var resolver = Ioc.Resolver.Resolve<Ioc.Contracts.IResolver>();
                    var domain = resolver.Resolve<AppDomain>();
                    var appAssembly = domain.AppAssembly;
                    var baseAssembly = domain.BaseAssembly;

                    var resources = resolver.Resolve<IResourceMaterializer>();

                    image.Aspect = Aspect ?? image.Aspect;
                    image.HeightRequest = HeightRequest ?? image.HeightRequest;
                    // For an SVG name this sets the attached properties using the aspect just
                    // assigned; a .png or other name falls through to the lookups below.
                    ApplyImageToElement(image, Image, image.Aspect, TintColor);

                    // The app assembly is searched before the base assembly, so a resource present
                    // in both comes from the app. Only when neither holds a matching .png is Image
                    // assigned directly as a source, e.g. "logo.jpg" becomes a file image, while a
                    // null Image keeps the current source.
                    if (!TrySetPngImageSource(image, resources, appAssembly))
                    {
                        if (!TrySetPngImageSource(image, resources, baseAssembly))
                        {
                            image.Source = Image ?? image.Source;
                        }
                    }
                }

                // CachedImage has its own Aspect property separate from Xamarin.Forms.Image, so it
                // needs its own assignment.
                if (element is CachedImage)
                {
                    var image = (CachedImage) element;
                    image.Aspect = Aspect ?? image.Aspect;
                }

                if (element is CircleImage)
                {
                    var image = (CircleImage) element;
                    image.ShadowColor = ShadowColor ?? image.ShadowColor;
                    image.ShadowRadius = ShadowRadius ?? image.ShadowRadius;
                    image.ShadowOpacity = ShadowOpacity ?? image.ShadowOpacity;
                    image.BorderColor = BorderColor ?? image.BorderColor;
                    image.BorderWidth = BorderWidth ?? image.BorderWidth;
                }

                if (element is ExtendedStackLayout)
                {
                    var stackLayout = (ExtendedStackLayout) element;
                    stackLayout.ShadowColor = ShadowColor ?? stackLayout.ShadowColor;
                    stackLayout.ShadowRadius = ShadowRadius ?? stackLayout.ShadowRadius;
                    stackLayout.ShadowOpacity = ShadowOpacity ?? stackLayout.ShadowOpacity;
                    stackLayout.BorderColor = BorderColor ?? stackLayout.BorderColor;
                    stackLayout.BorderWidth = BorderWidth ?? stackLayout.BorderWidth;
                    stackLayout.BorderRadius = BorderRadius ?? stackLayout.BorderRadius;
                }

                // Runs after the type-specific blocks, so a background colour or height set here
                // for a label or image uses the same values those blocks already used.
                if (element is VisualElement)
                {
                    var visualElement = (VisualElement) element;
                    visualElement.BackgroundColor = BackgroundColor ?? visualElement.BackgroundColor;
                    // A width or height request also becomes the minimum request, e.g.
                    // WidthRequest 120 sets both WidthRequest and MinimumWidthRequest to 120.
                    visualElement.WidthRequest = WidthRequest ?? visualElement.WidthRequest;
                    visualElement.MinimumWidthRequest = WidthRequest ?? visualElement.MinimumWidthRequest;
                    visualElement.HeightRequest = HeightRequest ?? visualElement.HeightRequest;
                    visualElement.MinimumHeightRequest = HeightRequest ?? visualElement.MinimumHeightRequest;

                    if (BackgroundImage != null)
                    {
                        // An SVG background goes through the attached properties with Fill as the
                        // default aspect; a non-SVG background is applied only to pages, and has
                        // no effect on other elements.
                        if (BackgroundImage.Contains(".svg"))
                        {
                            ApplyImageToElement(visualElement,
                                                BackgroundImage,
                                                BackgroundImageAspect ?? Xamarin.Forms.Aspect.Fill,
                                                TintColor);
                        }
                        else if (element is Page)
                        {
                            ((Page) element).BackgroundImageSource = BackgroundImage;
                        }
                    }
                }

                if (element is Entry)
                {
                    var entry = (Entry) element;
                    entry.TextColor = TextColor ?? entry.TextColor;
                    // Entry and Editor font sizes are assigned without the global font scale used
                    // for labels and buttons.
                    entry.FontSize = FontSize ?? entry.FontSize;
                    entry.FontAttributes = FontAttributes ?? entry.FontAttributes;
                    entry.FontFamily = FontFamily ?? entry.FontFamily;
                }

                if (element is Editor)
                {
                    var entry = (Editor) element;
                    entry.TextColor = TextColor ?? entry.TextColor;
                    entry.PlaceholderColor = PlaceholderTextColor ?? entry.PlaceholderColor;
                    entry.FontFamily = FontFamily ?? entry.FontFamily;
                    entry.FontSize = FontSize ?? entry.FontSize;
                    entry.FontAttributes = FontAttributes ?? entry.FontAttributes;
                }

                if (element is ExtendedEntry)
                {
                    var entry = (ExtendedEntry) element;
                    entry.XAlign = XAlign ?? entry.XAlign;
                    entry.FontFamily = FontFamily ?? entry.FontFamily;
                    entry.FontSize = FontSize ?? entry.FontSize;
                    entry.FontAttributes = FontAttributes ?? entry.FontAttributes;
                }

                // ExtendedEntry is checked again with a separate cast to set its border colour,
                // after the font settings from the block above.
                var entryWithBorder = element as ExtendedEntry;
                if (entryWithBorder != null)
                {
                    entryWithBorder.BorderColor = BorderColor ?? entryWithBorder.BorderColor;
                }

                if (element is ActivityIndicator)
                {
                    var entry = (ActivityIndicator) element;
                    // ActivityIndicator has no text, so the style's TextColor is used for the
                    // spinner colour.
                    entry.Color = TextColor ?? entry.Color;
                }

                if (element is Controls.SearchBar)
                {
                    var searchBar = (Controls.SearchBar) element;
                    searchBar.TextColor = TextColor ?? searchBar.TextColor;
                    searchBar.FontFamily = FontFamily ?? searchBar.FontFamily;
                    searchBar.FontSize = FontSize ?? searchBar.FontSize;
                    searchBar.FontAttributes = FontAttributes ?? searchBar.FontAttributes;
                    searchBar.PlaceholderColor = PlaceholderTextColor ?? searchBar.PlaceholderColor;
                    // The custom SearchBar takes its cancel button colour from TintColor.
                    searchBar.CancelButtonColor = TintColor ?? searchBar.CancelButtonColor;
                }

                if (element is EmbeddedDatePicker)
                {
                    var datePicker = (EmbeddedDatePicker) element;
                    datePicker.TextColor = TextColor ?? datePicker.TextColor;
                }

                if (element is EmbeddedTimePicker)
                {
                    var timePicker = (EmbeddedTimePicker) element;
                    timePicker.TextColor = TextColor ?? timePicker.TextColor;
                }

                // Closes the batch opened at the start of the lock for VisualElements, so the
                // element sees all changes from this call at once.
                var visualElementForBatching2 = element as VisualElement;
                visualElementForBatching2?.BatchCommit();
            }
        }

        /// <summary>
        /// Compares the two styles property by property; Nullable.Equals treats two nulls as equal,
        /// strings are compared by value with ==, and Score takes no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Uses "is", so an instance of a type derived from Style can compare equal to a Style.
            if (!(obj is Style))
            {
                return false;
            }

            var other = obj as Style;

            return (
                other.BackgroundColor.Equals(BackgroundColor) &&
                other.TextColor.Equals(TextColor) &&
                other.BackgroundImage == BackgroundImage &&
                other.Image == Image &&
                other.Padding.Equals(Padding) &&
                other.Margin.Equals(Margin) &&
                other.RowHeight.Equals(RowHeight) &&
                other.FontFamily == FontFamily &&
                other.FontSize.Equals(FontSize)
                && other.LineBreakMode.Equals(LineBreakMode) &&
                other.WidthRequest.Equals(WidthRequest) &&
                other.HeightRequest.Equals(HeightRequest)
                && other.BarBackgroundImage == BarBackgroundImage &&
                other.BarTextColor.Equals(BarTextColor) &&
                other.VerticalOptions.Equals(VerticalOptions) &&
                other.HorizontalOptions.Equals(HorizontalOptions) &&
                other.Spacing.Equals(Spacing) &&
                other.SeparatorColor.Equals(SeparatorColor) &&
                other.SeparatorVisibility.Equals(SeparatorVisibility) &&
                other.Orientation.Equals(Orientation) &&
                other.BorderColor.Equals(BorderColor) &&
                other.BorderRadius.Equals(BorderRadius) &&
                other.BorderWidth.Equals(BorderWidth) &&
                other.XAlign.Equals(XAlign) &&
                other.YAlign.Equals(YAlign) &&
                other.Height.Equals(Height) &&
                other.Aspect.Equals(Aspect) &&
                other.BackgroundImageAspect.Equals(BackgroundImageAspect) &&
                other.ImagePadding.Equals(ImagePadding) &&
                other.BackgroundImagePadding.Equals(BackgroundImagePadding) &&
                other.ShadowColor.Equals(ShadowColor) &&
                other.ShadowRadius.Equals(ShadowRadius) &&
                other.ShadowOpacity.Equals(ShadowOpacity) &&
                other.TintColor.Equals(TintColor) &&
                other.IsVisible.Equals(IsVisible) &&
                other.BlurRadius.Equals(BlurRadius) &&
                other.Opacity.Equals(Opacity) &&
                other.ImageScaleMode.Equals(ImageScaleMode) &&
                other.PlaceholderTextColor.Equals(PlaceholderTextColor) &&
                other.RelativeLayoutXConstraint.Equals(RelativeLayoutXConstraint));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns true when the image's source is an embedded .png in the given assembly, either
        /// set at once from the cache or loaded later; false tells Apply to try the next assembly
        /// or fall back to the plain name.
        /// </summary>
        private bool TrySetPngImageSource(Image image, IResourceMaterializer resources, Assembly assembly)
        {
            // A LocalImageBehavior attached to the image takes precedence over the style's Image,
            // so a per-image source can replace the style's one.
            var source = image.Behaviors.OfType<LocalImageBehavior>().FirstOrDefault(x => x != null)?.Source ?? Image;
            // The extension check ignores case, so "Icon.PNG" qualifies; an empty name, a name not
            // embedded in this assembly, or another file type returns false.
            if (!string.IsNullOrEmpty(source) &&
                resources.ContainsResource(source, assembly) &&
                 source.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                // A cache hit sets the source at once on the calling thread with no new file
                // extraction.
                if (imageSources.ContainsKey(source))
                {
                    image.Source = imageSources[source];
                }
                else
                {
                    // On a miss the resource is materialized in the background; a faulted or
                    // cancelled task sets nothing and adds no cache entry, so the next Apply tries
                    // again.
                    resources.MaterializeResourceAsync(source, assembly).ContinueWith(
                        result =>
                        {
                            if (result.Status == TaskStatus.RanToCompletion)
                            {
                                // The continuation may not run on the UI thread, so the image is
                                // updated on the main thread; Aspect is set again because the
                                // image is only now getting its final source.
                                Device.BeginInvokeOnMainThread(() =>
                                                                   {
                                                                       image.Source = ImageSource.FromFile(result.Result);
                                                                       image.Aspect = Aspect ?? image.Aspect;
                                                                       // Two misses for the same name can both load it; the
                                                                       // later callback simply overwrites the cache entry
                                                                       // with an equivalent source.
                                                                       imageSources[source] = image.Source;
                                                                   });
                            }
                        });
                }

                // Returns true before the load finishes, so Apply does not also assign the raw
                // name and the image shows its previous source until the callback runs.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles only SVG names: it stores tint, aspect and name as AppLayout attached properties
        /// on the element, passing nulls through as given; any other name leaves the element
        /// unchanged.
        /// </summary>
        private void ApplyImageToElement(VisualElement element, string imageName, Aspect? aspect, Color? tintColor)
        {
            if (imageName != null && imageName.Contains(".svg"))
            {
                AppLayout.SetTintColor(element, tintColor);
                AppLayout.SetAspectImage(element, aspect);
                AppLayout.SetBackgroundImage(element, imageName);
            }
        }
    }
}
