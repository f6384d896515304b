// Stand-in for Xamarin.Forms: the controls (text, buttons, images, inputs, pickers, web view) with their platform-facing calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    // Shared definitions of the font and text properties several controls carry.
    internal static class TextProps
    {
        public static BindableProperty FontSize(Type owner) => BindableProperty.Create("FontSize", typeof(double), owner, -1d,
            propertyChanged: Invalidate, defaultValueCreator: b => Device.GetNamedSize(NamedSize.Default, b.GetType()));
        public static BindableProperty FontFamily(Type owner) => BindableProperty.Create("FontFamily", typeof(string), owner, null, propertyChanged: Invalidate);
        public static BindableProperty FontAttributes(Type owner) => BindableProperty.Create("FontAttributes", typeof(FontAttributes), owner, Xamarin.Forms.FontAttributes.None, propertyChanged: Invalidate);
        public static BindableProperty TextColor(Type owner) => BindableProperty.Create("TextColor", typeof(Color), owner, Color.Default);
        public static BindableProperty Text(Type owner, BindingMode mode = BindingMode.OneWay) => BindableProperty.Create("Text", typeof(string), owner, null, mode, propertyChanged: Invalidate);
        public static BindableProperty HorizontalTextAlignment(Type owner) => BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), owner, TextAlignment.Start);
        public static BindableProperty VerticalTextAlignment(Type owner) => BindableProperty.Create("VerticalTextAlignment", typeof(TextAlignment), owner, TextAlignment.Center);
        static void Invalidate(BindableObject b, object o, object n) => (b as VisualElement)?.InvalidateMeasureInternal();
    }

    public interface IImageElement
    {
        Aspect Aspect { get; }
        ImageSource Source { get; }
        bool IsOpaque { get; }
    }

    [Flags]
    public enum TextDecorations { None = 0, Underline = 1 << 0, Strikethrough = 1 << 1 }

    [ContentProperty(nameof(Text))]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = TextProps.Text(typeof(Label));
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Label));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Label));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Label));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Label));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = TextProps.HorizontalTextAlignment(typeof(Label));
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create(nameof(MaxLines), typeof(int), typeof(Label), -1);
        public static readonly BindableProperty LineHeightProperty = BindableProperty.Create(nameof(LineHeight), typeof(double), typeof(Label), -1d);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Label), default(Thickness));
        public static readonly BindableProperty TextDecorationsProperty = BindableProperty.Create(nameof(TextDecorations), typeof(TextDecorations), typeof(Label), TextDecorations.None);
        // The old names of the text alignments, usable in setters and bindings.
        public static readonly BindableProperty XAlignProperty = HorizontalTextAlignmentProperty;
        public static readonly BindableProperty YAlignProperty = VerticalTextAlignmentProperty;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public TextAlignment XAlign { get => HorizontalTextAlignment; set => HorizontalTextAlignment = value; }
        public TextAlignment YAlign { get => VerticalTextAlignment; set => VerticalTextAlignment = value; }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }

        /// <summary>
        /// Xamarin.Forms gets a label's size from the platform renderer that draws the text. This
        /// stub estimates it from the text, the font size and the available width through TextSize.
        /// </summary>
        internal override Size NativeSize(double w, double h) => TextSize(Text, FontSize, w);
    }

    public class Span : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(Span), null,
            propertyChanged: (b, o, n) => StyleEngine.Apply(b, null, null, (Style)n));
        public static readonly BindableProperty TextProperty = TextProps.Text(typeof(Span));
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Span));
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(Span), Color.Default);
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Span));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Span));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Span));

        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    }

    // Command support shared by buttons: IsEnabled follows CanExecute, SendClicked runs the command then Clicked.
    public abstract class CommandView : View
    {
        internal CommandView() { }

        internal static BindableProperty CreateCommand(Type owner) => BindableProperty.Create("Command", typeof(ICommand), owner, null,
            propertyChanging: (b, o, n) => { if (o is ICommand c) c.CanExecuteChanged -= ((CommandView)b).OnCanExecuteChanged; },
            propertyChanged: (b, o, n) => { if (n is ICommand c) c.CanExecuteChanged += ((CommandView)b).OnCanExecuteChanged; ((CommandView)b).UpdateCanExecute(); });
        internal static BindableProperty CreateCommandParameter(Type owner) => BindableProperty.Create("CommandParameter", typeof(object), owner, null,
            propertyChanged: (b, o, n) => ((CommandView)b).UpdateCanExecute());

        internal abstract ICommand CommandValue { get; }
        internal abstract object CommandParameterValue { get; }

        void OnCanExecuteChanged(object sender, EventArgs e) => UpdateCanExecute();

        void UpdateCanExecute()
        {
            var cmd = CommandValue;
            SetValueCore(IsEnabledProperty, cmd == null || cmd.CanExecute(CommandParameterValue), ValueOrigin.Binding);
        }

        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        public void SendClicked()
        {
            if (!IsEnabled) return;
            CommandValue?.Execute(CommandParameterValue);
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        public void SendPressed()
        {
            if (IsEnabled) Pressed?.Invoke(this, EventArgs.Empty);
        }

        public void SendReleased()
        {
            if (IsEnabled) Released?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Button : CommandView
    {
        public static readonly BindableProperty CommandProperty = CreateCommand(typeof(Button));
        public static readonly BindableProperty CommandParameterProperty = CreateCommandParameter(typeof(Button));
        public static readonly BindableProperty TextProperty = TextProps.Text(typeof(Button));
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Button));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Button));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Button));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Button));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(Button), -1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);
        // The old name of CornerRadius, usable in setters and bindings.
        public static readonly BindableProperty BorderRadiusProperty = CornerRadiusProperty;
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(Button), null);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Button), default(Thickness));

        internal override ICommand CommandValue => Command;
        internal override object CommandParameterValue => CommandParameter;

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public int BorderRadius { get => CornerRadius; set => CornerRadius = value; }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        /// <summary>
        /// Xamarin.Forms measures a button through its platform renderer. This stub estimates the
        /// size from the text with a margin of 12, then raises it to at least 64 by 48.
        /// </summary>
        internal override Size NativeSize(double w, double h)
        {
            var s = TextSize(Text, FontSize, w, 12);
            return new Size(Math.Max(s.Width, 64), Math.Max(s.Height, 48));
        }
    }

    public class ImageButton : CommandView, IImageElement
    {
        public static readonly BindableProperty CommandProperty = CreateCommand(typeof(ImageButton));
        public static readonly BindableProperty CommandParameterProperty = CreateCommandParameter(typeof(ImageButton));
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton), null);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(ImageButton), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BindableProperty.Create(nameof(IsOpaque), typeof(bool), typeof(ImageButton), false);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ImageButton), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ImageButton), -1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(ImageButton), 0);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ImageButton), default(Thickness));

        internal override ICommand CommandValue => Command;
        internal override object CommandParameterValue => CommandParameter;

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    public class Image : View, IImageElement
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image), null,
            propertyChanged: (b, o, n) => ((Image)b).InvalidateMeasure());
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BindableProperty.Create(nameof(IsOpaque), typeof(bool), typeof(Image), false);
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(Image), false);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        /// <summary>
        /// In Xamarin.Forms the platform's image loading sets IsLoading while the source loads.
        /// Nothing in this stub sets it, so it always reads false.
        /// </summary>
        public bool IsLoading => (bool)GetValue(IsLoadingProperty);
    }

    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;

        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri)
        {
            if (!uri.IsAbsoluteUri) throw new ArgumentException("uri is relative");
            return new UriImageSource { Uri = uri };
        }
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = token => Task.Run(stream, token) };
        public static ImageSource FromResource(string resource, Assembly sourceAssembly = null)
        {
            sourceAssembly = sourceAssembly ?? Assembly.GetCallingAssembly();
            return FromStream(() => sourceAssembly.GetManifestResourceStream(resource));
        }
        public static ImageSource FromResource(string resource, Type resolvingType) => FromResource(resource, resolvingType.Assembly);

        public static implicit operator ImageSource(string source)
            => source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out Uri uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public static implicit operator FileImageSource(string file) => (FileImageSource)FromFile(file);
        public static implicit operator string(FileImageSource file) => file?.File;
        public override string ToString() => File;
    }

    public sealed class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource), null,
            validateValue: (b, v) => v == null || ((Uri)v).IsAbsoluteUri);
        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        /// <summary>
        /// Xamarin.Forms downloads and caches the image, and exposes CachingEnabled and
        /// CacheValidity as bindable properties. This stub only holds the Uri and keeps these two
        /// as plain properties that nothing reads.
        /// </summary>
        public bool CachingEnabled { get; set; } = true;
        public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
        public override bool IsEmpty => Uri == null;
        public override string ToString() => Uri?.ToString();
    }

    public class StreamImageSource : ImageSource
    {
        public static readonly BindableProperty StreamProperty = BindableProperty.Create(nameof(Stream), typeof(Func<CancellationToken, Task<Stream>>), typeof(StreamImageSource), null);
        public virtual Func<CancellationToken, Task<Stream>> Stream { get => (Func<CancellationToken, Task<Stream>>)GetValue(StreamProperty); set => SetValue(StreamProperty, value); }
        public override bool IsEmpty => Stream == null;
    }

    [Flags]
    public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = ~0 }

    public class Keyboard
    {
        readonly string _name;
        internal Keyboard(string name, KeyboardFlags flags = KeyboardFlags.None) { _name = name; Flags = flags; }
        internal KeyboardFlags Flags { get; }
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Plain { get; } = new Keyboard("Plain");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Url { get; } = new Keyboard("Url");
        public static Keyboard Create(KeyboardFlags flags) => new Keyboard("Custom", flags);
        public override string ToString() => _name;
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public enum ReturnType { Default, Done, Go, Next, Search, Send }

    public abstract class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((InputView)b).OnTextChanged((string)o, (string)n));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView), null);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(InputView), Color.Default);
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(InputView));
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(InputView), Keyboard.Default,
            coerceValue: (b, v) => v ?? Keyboard.Default);
        public static readonly BindableProperty IsSpellCheckEnabledProperty = BindableProperty.Create(nameof(IsSpellCheckEnabled), typeof(bool), typeof(InputView), true);
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(InputView), int.MaxValue);
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(InputView), false);

        internal InputView() { }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool IsSpellCheckEnabled { get => (bool)GetValue(IsSpellCheckEnabledProperty); set => SetValue(IsSpellCheckEnabledProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        protected virtual void OnTextChanged(string oldValue, string newValue)
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(oldValue, newValue));
            InvalidateMeasure();
        }

        /// <summary>
        /// Xamarin.Forms asks the platform renderer for an input control's size. This stub measures
        /// the text, or the placeholder when the text is null or empty, with a margin of 8, using
        /// the control's own font size or 14 when that is not a double. It then raises the result
        /// to at least 100 by 40.
        /// </summary>
        internal override Size NativeSize(double w, double h)
        {
            double fs = GetValue(FontSizeOf()) is double d ? d : 14;
            var s = TextSize(string.IsNullOrEmpty(Text) ? Placeholder : Text, fs, w, 8);
            return new Size(Math.Max(s.Width, 100), Math.Max(s.Height, 40));
        }

        internal abstract BindableProperty FontSizeOf();
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = TextProps.HorizontalTextAlignment(typeof(Entry));
        public static readonly BindableProperty VerticalTextAlignmentProperty = TextProps.VerticalTextAlignment(typeof(Entry));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Entry));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Entry));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Entry));
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(Entry), ReturnType.Default);
        public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(Entry), null);
        public static readonly BindableProperty ReturnCommandParameterProperty = BindableProperty.Create(nameof(ReturnCommandParameter), typeof(object), typeof(Entry), null);

        internal override BindableProperty FontSizeOf() => FontSizeProperty;

        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
        public object ReturnCommandParameter { get => GetValue(ReturnCommandParameterProperty); set => SetValue(ReturnCommandParameterProperty, value); }

        public event EventHandler Completed;

        // Called by the platform when the user presses the return key.
        public void SendCompleted()
        {
            if (!IsEnabled) return;
            Completed?.Invoke(this, EventArgs.Empty);
            if (ReturnCommand != null && ReturnCommand.CanExecute(ReturnCommandParameter)) ReturnCommand.Execute(ReturnCommandParameter);
        }
    }

    public class Editor : InputView
    {
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Editor));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Editor));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Editor));

        internal override BindableProperty FontSizeOf() => FontSizeProperty;

        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

        public event EventHandler Completed;

        public void SendCompleted()
        {
            if (IsEnabled) Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SearchBar : InputView
    {
        public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create(nameof(SearchCommand), typeof(ICommand), typeof(SearchBar), null);
        public static readonly BindableProperty SearchCommandParameterProperty = BindableProperty.Create(nameof(SearchCommandParameter), typeof(object), typeof(SearchBar), null);
        public static readonly BindableProperty CancelButtonColorProperty = BindableProperty.Create(nameof(CancelButtonColor), typeof(Color), typeof(SearchBar), Color.Default);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = TextProps.HorizontalTextAlignment(typeof(SearchBar));
        public static readonly BindableProperty VerticalTextAlignmentProperty = TextProps.VerticalTextAlignment(typeof(SearchBar));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(SearchBar));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(SearchBar));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(SearchBar));

        internal override BindableProperty FontSizeOf() => FontSizeProperty;

        public ICommand SearchCommand { get => (ICommand)GetValue(SearchCommandProperty); set => SetValue(SearchCommandProperty, value); }
        public object SearchCommandParameter { get => GetValue(SearchCommandParameterProperty); set => SetValue(SearchCommandParameterProperty, value); }
        public Color CancelButtonColor { get => (Color)GetValue(CancelButtonColorProperty); set => SetValue(CancelButtonColorProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

        public event EventHandler SearchButtonPressed;

        // Called by the platform when the user presses search.
        public void OnSearchButtonPressed()
        {
            var cmd = SearchCommand;
            if (cmd != null && !cmd.CanExecute(SearchCommandParameter)) return;
            cmd?.Execute(SearchCommandParameter);
            SearchButtonPressed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ActivityIndicator), Color.Default);
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        /// <summary>
        /// Xamarin.Forms measures the indicator through its platform renderer. This stub always
        /// returns 40 by 40.
        /// </summary>
        internal override Size NativeSize(double w, double h) => new Size(40, 40);
    }

    public class ProgressBar : View
    {
        public static readonly BindableProperty ProgressColorProperty = BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(ProgressBar), Color.Default);
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBar), 0d,
            coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));
        public Color ProgressColor { get => (Color)GetValue(ProgressColorProperty); set => SetValue(ProgressColorProperty, value); }
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }

        /// <summary>
        /// Xamarin.Forms animates Progress from its current value to the target over length
        /// milliseconds using the easing, and completes when the animation ends. This stub sets
        /// Progress at once, ignores length and easing, and returns a task that has already
        /// completed with false.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(false);
        }

        /// <summary>
        /// Xamarin.Forms measures the bar through its platform renderer. This stub uses the offered
        /// width, or 100 when the width is infinite, and a fixed height of 4.
        /// </summary>
        internal override Size NativeSize(double w, double h) => new Size(double.IsInfinity(w) ? 100 : w, 4);
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BoxView), Color.Default);
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        internal override Size NativeSize(double w, double h) => new Size(40, 40);
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(Switch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));
        public static readonly BindableProperty OnColorProperty = BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(Switch), Color.Default);
        public static readonly BindableProperty ThumbColorProperty = BindableProperty.Create(nameof(ThumbColor), typeof(Color), typeof(Switch), Color.Default);
        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }
        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
        public event EventHandler<ToggledEventArgs> Toggled;
        /// <summary>
        /// Xamarin.Forms measures the switch through its platform renderer. This stub always
        /// returns 52 by 32.
        /// </summary>
        internal override Size NativeSize(double w, double h) => new Size(52, 32);
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker), null);
        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(Picker), Color.Default);
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(Picker));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(Picker));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(Picker));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(Picker));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).OnSelectedIndexChanged(), coerceValue: (b, v) => ((Picker)b).CoerceIndex((int)v));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker), null,
            propertyChanged: (b, o, n) => ((Picker)b).OnItemsSourceChanged((IList)o, (IList)n));

        readonly ObservableCollection<string> _items = new ObservableCollection<string>();
        BindingBase _itemDisplayBinding;

        public Picker()
        {
            _items.CollectionChanged += (s, e) => { if (ItemsSource == null) ResetSelection(); };
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public IList<string> Items => _items;

        public BindingBase ItemDisplayBinding
        {
            get => _itemDisplayBinding;
            set { _itemDisplayBinding = value; OnItemsSourceChanged(ItemsSource, ItemsSource); }
        }

        public event EventHandler SelectedIndexChanged;

        int CoerceIndex(int index) => Math.Max(-1, Math.Min(index, (ItemsSource?.Count ?? _items.Count) - 1));

        void OnSelectedIndexChanged()
        {
            int i = SelectedIndex;
            var list = ItemsSource;
            SelectedItem = i < 0 ? null : list != null ? list[i] : _items[i];
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnSelectedItemChanged(object item)
        {
            int i = ItemsSource != null ? ItemsSource.IndexOf(item) : item is string s ? _items.IndexOf(s) : -1;
            SelectedIndex = i;
        }

        void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            if (oldValue is System.Collections.Specialized.INotifyCollectionChanged o) o.CollectionChanged -= OnItemsSourceCollectionChanged;
            if (newValue is System.Collections.Specialized.INotifyCollectionChanged n) n.CollectionChanged += OnItemsSourceCollectionChanged;
            if (newValue == null) return;
            _items.Clear();
            foreach (var item in newValue) _items.Add(DisplayOf(item));
            ResetSelection();
        }

        void OnItemsSourceCollectionChanged(object sender, EventArgs e) => OnItemsSourceChanged(null, ItemsSource);

        void ResetSelection()
        {
            var item = SelectedItem;
            int i = ItemsSource != null ? ItemsSource.IndexOf(item) : -1;
            SetValueCore(SelectedIndexProperty, i >= 0 ? i : CoerceIndex(SelectedIndex), ValueOrigin.Binding);
        }

        string DisplayOf(object item)
        {
            if (item == null) return null;
            if (_itemDisplayBinding is Binding b && !string.IsNullOrEmpty(b.Path))
            {
                var holder = new DisplayHolder();
                holder.SetBinding(DisplayHolder.ValueProperty, new Binding(b.Path, BindingMode.OneTime, b.Converter, b.ConverterParameter, b.StringFormat, item));
                return holder.GetValue(DisplayHolder.ValueProperty)?.ToString();
            }
            return item.ToString();
        }

        sealed class DisplayHolder : BindableObject
        {
            public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(object), typeof(DisplayHolder), null);
        }
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate) { OldDate = oldDate; NewDate = newDate; }
        public DateTime OldDate { get; }
        public DateTime NewDate { get; }
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(DatePicker), "d");
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), default(DateTime), BindingMode.TwoWay,
            coerceValue: (b, v) => ((DatePicker)b).Clamp(((DateTime)v).Date),
            propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)),
            defaultValueCreator: b => DateTime.Today);
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1));
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(DatePicker), new DateTime(2100, 12, 31));
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(DatePicker));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(DatePicker));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(DatePicker));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(DatePicker));

        DateTime Clamp(DateTime d) => d < MinimumDate ? MinimumDate : d > MaximumDate ? MaximumDate : d;

        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

        public event EventHandler<DateChangedEventArgs> DateSelected;

        /// <summary>
        /// Xamarin.Forms measures the picker through its platform renderer. This stub measures the
        /// date formatted with Format in the current culture, with a margin of 8.
        /// </summary>
        internal override Size NativeSize(double w, double h) => TextSize(Date.ToString(Format, CultureInfo.CurrentCulture), FontSize, w, 8);
    }

    public class TimePicker : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(TimePicker), "t");
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(TimePicker), TimeSpan.Zero, BindingMode.TwoWay,
            validateValue: (b, v) => ((TimeSpan)v).TotalHours < 24 && ((TimeSpan)v).TotalMilliseconds >= 0);
        public static readonly BindableProperty TextColorProperty = TextProps.TextColor(typeof(TimePicker));
        public static readonly BindableProperty FontSizeProperty = TextProps.FontSize(typeof(TimePicker));
        public static readonly BindableProperty FontFamilyProperty = TextProps.FontFamily(typeof(TimePicker));
        public static readonly BindableProperty FontAttributesProperty = TextProps.FontAttributes(typeof(TimePicker));

        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
        public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    }

    public enum WebNavigationEvent { Back = 1, Forward = 2, NewPage = 3, Refresh = 4 }
    public enum WebNavigationResult { Success = 1, Cancel = 2, Timeout = 3, Failure = 4 }

    public class WebNavigationEventArgs : EventArgs
    {
        protected WebNavigationEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) { NavigationEvent = navigationEvent; Source = source; Url = url; }
        public WebNavigationEvent NavigationEvent { get; }
        public WebViewSource Source { get; }
        public string Url { get; }
    }

    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
        public WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : base(navigationEvent, source, url) { }
        public bool Cancel { get; set; }
    }

    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
        public WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result) : base(navigationEvent, source, url) { Result = result; }
        public WebNavigationResult Result { get; }
    }

    public abstract class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(Uri url) => new UrlWebViewSource { Url = url?.AbsoluteUri };
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(UrlWebViewSource), default(string));
        public string Url { get => (string)GetValue(UrlProperty); set => SetValue(UrlProperty, value); }
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty HtmlProperty = BindableProperty.Create(nameof(Html), typeof(string), typeof(HtmlWebViewSource), default(string));
        public static readonly BindableProperty BaseUrlProperty = BindableProperty.Create(nameof(BaseUrl), typeof(string), typeof(HtmlWebViewSource), default(string));
        public string Html { get => (string)GetValue(HtmlProperty); set => SetValue(HtmlProperty, value); }
        public string BaseUrl { get => (string)GetValue(BaseUrlProperty); set => SetValue(BaseUrlProperty, value); }
    }

    public class EvalRequested : EventArgs
    {
        public EvalRequested(string script) { Script = script; }
        public string Script { get; }
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView), default(WebViewSource));
        public static readonly BindableProperty CookiesProperty = BindableProperty.Create(nameof(Cookies), typeof(System.Net.CookieContainer), typeof(WebView), null);
        static readonly BindablePropertyKey CanGoBackPropertyKey = BindableProperty.CreateReadOnly(nameof(CanGoBack), typeof(bool), typeof(WebView), false);
        public static readonly BindableProperty CanGoBackProperty = CanGoBackPropertyKey.BindableProperty;
        static readonly BindablePropertyKey CanGoForwardPropertyKey = BindableProperty.CreateReadOnly(nameof(CanGoForward), typeof(bool), typeof(WebView), false);
        public static readonly BindableProperty CanGoForwardProperty = CanGoForwardPropertyKey.BindableProperty;

        public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public System.Net.CookieContainer Cookies { get => (System.Net.CookieContainer)GetValue(CookiesProperty); set => SetValue(CookiesProperty, value); }
        public bool CanGoBack { get => (bool)GetValue(CanGoBackProperty); set => SetValue(CanGoBackPropertyKey, value); }
        public bool CanGoForward { get => (bool)GetValue(CanGoForwardProperty); set => SetValue(CanGoForwardPropertyKey, value); }

        public event EventHandler<WebNavigatedEventArgs> Navigated;
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<EvalRequested> EvalRequested;
        public event EventHandler GoBackRequested;
        public event EventHandler GoForwardRequested;
        public event EventHandler ReloadRequested;

        // Set by the platform to run scripts; without one there is no page to run them in.
        public Func<string, Task<string>> EvaluateJavaScriptRequested;

        public void Eval(string script) => EvalRequested?.Invoke(this, new EvalRequested(script));
        public Task<string> EvaluateJavaScriptAsync(string script) => EvaluateJavaScriptRequested?.Invoke(script) ?? Task.FromResult<string>(null);
        public void GoBack() => GoBackRequested?.Invoke(this, EventArgs.Empty);
        public void GoForward() => GoForwardRequested?.Invoke(this, EventArgs.Empty);
        public void Reload() => ReloadRequested?.Invoke(this, EventArgs.Empty);

        // Called by the platform around each page load.
        public void SendNavigating(WebNavigatingEventArgs args) => Navigating?.Invoke(this, args);
        public void SendNavigated(WebNavigatedEventArgs args) => Navigated?.Invoke(this, args);
    }
}
