using Xamarin.Forms;

// The platform effects behind App.Platform's routing effects ("AppPlatform.BorderEffect", "AppPlatform.OrientationEffect")
[assembly: ResolutionGroupName( "AppPlatform" )]
[assembly: ExportEffect( typeof( App.Platform.Android.Effects.BorderEffect ), "BorderEffect" )]
[assembly: ExportEffect( typeof( App.Platform.Android.Effects.AndroidOrientationEffect ), "OrientationEffect" )]

// The renderers of App.Platform's controls
[assembly: ExportRenderer( typeof( App.Platform.Forms.Controls.ExtendedEntry ), typeof( App.Platform.Android.CustomRenderers.ExtendedEntryRenderer ) )]
[assembly: ExportRenderer( typeof( App.Platform.Forms.Controls.VideoView ), typeof( App.Platform.Android.CustomRenderers.VideoViewRenderer ) )]
[assembly: ExportRenderer( typeof( App.Platform.Forms.Controls.EmbeddedTimePicker ), typeof( App.Platform.Android.CustomRenderers.EmbeddedTimePickerRenderer ) )]
[assembly: ExportRenderer( typeof( App.Platform.Forms.Controls.TableView ), typeof( App.Platform.Android.CustomRenderers.TableViewRenderer ) )]
[assembly: ExportRenderer( typeof( App.Platform.Forms.GestureView ), typeof( App.Platform.Android.CustomRenderers.GestureViewRenderer ) )]
