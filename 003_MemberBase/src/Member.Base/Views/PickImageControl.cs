/*
 * Shows an image that fills the whole layout, either circular or square, with a small change-image
 * icon placed by constraints the caller supplies; tapping the layout lets the user take, pick or
 * remove a photo. The tap runs SelectAttachment, which shows an action sheet, requests photo and
 * camera permissions, gets a media file, normalizes its orientation and stores the result in the
 * bindable Attachment. The Attachment setter is where the displayed image is refreshed, falling
 * back to Placeholder. ImageChanged is raised after a successful pick or a removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Api.Fields;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Media;
using App.Platform.Services;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class PickImageControl : CommandRelativeLayout
    {
        /// <summary>
        /// The page that shows the action sheet, supplied once in the constructor.
        /// </summary>
        protected ContentPage page;

        /// <summary>
        /// Two-way bindable. The changed callback routes binding updates through the CLR setter, so
        /// the shown image also refreshes when the value comes from a binding.
        /// </summary>
        public static BindableProperty AttachmentProperty = BindableProperty.Create(
            nameof(Attachment),
            typeof(Attachment),
            typeof(PickImageControl),
            new Attachment(),
            BindingMode.TwoWay,
            null,
            null,
            (bindable, oldValue, newValue) => ((PickImageControl)bindable).Attachment = (Attachment)newValue);

        public string Placeholder { get; set; }
        public CircleImage ImageControl { get; set; }
        public Image PhotoImage { get; set; }
        public Action ImageChanged { get; set; }
        /// <summary>
        /// Disabling hides the change icon and makes SelectAttachment return at once, so taps do
        /// nothing.
        /// </summary>
        public bool Enabled 
        {
            get
            {
                return enabled;
            }
            set 
            {
                PhotoImage.IsVisible = value;
                enabled = value;
            }
        }
        public bool enabled = true;

        /// <summary>
        /// xConstraint and yConstraint receive the icon size (30) and return where the icon sits
        /// inside the layout.
        /// </summary>
        public PickImageControl(ContentPage page, bool circle, Func<int, Constraint> xConstraint, Func<int, Constraint> yConstraint)
        {
            this.page = page;

            ImageControl = new CircleImage { BorderColor = Color.Black };
            // A zero border radius turns the circle image into a plain rectangle.
            if (!circle)
            {
                ImageControl.BorderRadius = 0;
            }

            var photoImageSize = 30;
            PhotoImage = new Image
            {
                Source = "change_image_icon",
                WidthRequest = photoImageSize,
                HeightRequest = photoImageSize,
            };

            Children.Add(ImageControl,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));
            Children.Add(PhotoImage, xConstraint(30), yConstraint(30),
                Constraint.RelativeToParent(parent => photoImageSize),
                Constraint.RelativeToParent(parent => photoImageSize));

            // Tapping anywhere in the layout starts the selection flow.
            this.Command = new Command(SelectAttachment);
        }

        protected virtual async void SelectAttachment()
        {
            if (!Enabled) { return; }

            var Localization = Resolver.Resolve<Localization>();

            // Remove is offered only when the current attachment has a Url. An attachment holding
            // just a local Path gets only the take and pick options. The returned string is
            // compared against the same localized labels below.
            var action = await page.DisplayActionSheet(null, Localization.FeedbackPage.BottomMenu.Cancel,
                Attachment?.Url != null 
                ? Localization.FeedbackPage.BottomMenu.Remove 
                : null,
                new[] { Localization.FeedbackPage.BottomMenu.TakeImage, Localization.FeedbackPage.BottomMenu.PickImage});

            if (action == Localization.FeedbackPage.BottomMenu.Cancel)
            {
                return;
            }

            Plugin.Media.Abstractions.MediaFile file = null;

            try 
            {
                // True only when every requested permission came back Granted. Android also asks
                // for storage and media access.
                var permissionsSucess = !(await Resolver.Resolve<IPermissionsService>()
                    .CheckAndRequestPermissionsAsync(Device.RuntimePlatform == Device.iOS ?
                    new BasePermission[]
                    { 
                        new Xamarin.Essentials.Permissions.Photos(),
                        new Xamarin.Essentials.Permissions.Camera(),

                    } : new BasePermission[]
                    {
                        new Xamarin.Essentials.Permissions.Photos(),
                        new Xamarin.Essentials.Permissions.Camera(),
                        new Xamarin.Essentials.Permissions.StorageRead(),
                        new Xamarin.Essentials.Permissions.StorageWrite(),
                        new Xamarin.Essentials.Permissions.Media(),
                    }))
                    .Values.Any(v => v != PermissionStatus.Granted);

                // Removal needs no device access, so it goes ahead even when permissions were
                // denied.
                if (!permissionsSucess && action != Localization.FeedbackPage.BottomMenu.Remove)
                {
                    return;
                }

                if (action == Localization.FeedbackPage.BottomMenu.PickImage)
                {
                    file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync();
                }

                if (action == Localization.FeedbackPage.BottomMenu.TakeImage)
                {
                    file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions { PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium });
                }

                // Removal clears the attachment, which resets the image to Placeholder, and
                // returns before the file handling below.
                if (action == Localization.FeedbackPage.BottomMenu.Remove)
                {
                    Attachment = null;
                    ImageChanged?.Invoke();
                    return;
                }
            }
            catch (Exception exc)
            {
                // Any exception from permissions or media capture ends the flow without changing
                // the attachment.
                return;
            }

            // file stays null when neither take nor pick was chosen, or when the media call
            // returned nothing.
            if (file != null)
            {
                var path = String.Empty;

                try
                {
                    // Rotates the image upright when possible. If that throws, the raw file path
                    // is used so the pick still succeeds.
                    path = await Resolver.Resolve<INormalizeImageOrientation>().NormalizeImage(file.Path);
                }
                catch
                {
                    path = file.Path;
                }

                Attachment = new Attachment
                {
                    Path = path,
                    ContentType = "image/*",
                };

                // The file is released once its path has been copied; the attachment keeps only
                // the path.
                file.Dispose();

                if (ImageChanged != null)
                {
                    ImageChanged();
                }
            }
        }

        public Attachment Attachment
        {
            get => (Attachment)GetValue(AttachmentProperty);
            set
            {
                SetValue(AttachmentProperty, value);
                // A local Path wins over a remote Url. When there is neither, or the value is
                // null, Placeholder is shown.
                var image = value?.Path ?? value?.Url ?? Placeholder;
                this.ImageControl.Source = image;
                this.ImageControl.Aspect = Aspect.AspectFill;
            }
        }
    }
}
