// Stand-in for the Android system and screen: starts the app's launcher activity on a main thread, shows the page on screen as text, and takes a user's taps, typing, back key, leaving and returning to the app, and dialog answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using App.Platform.Ioc;
using App.Platform.Persistence;
using Plugin.Media;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace AndroidHost
{
	public sealed class Phone : IDisposable
	{
		static string s_databasePath;
		TaskCompletionSource<string> _media;

		Phone(Looper looper, Activity activity)
		{
			Looper = looper;
			Activity = activity;
		}

		public Looper Looper { get; }
		public Activity Activity { get; }
		public static TimeSpan Patience { get; set; } = TimeSpan.FromSeconds(15);

		public static Xamarin.Forms.Application App => Xamarin.Forms.Application.Current;

		// Starts the app as Android does, then points it at the member server through its own backdoor; a link (e.g. a notification's) rides on the launch intent.
		// The audio files in the music folder, if one is given, are the songs on the device.
		public static Phone Start(string api, string link = null, string music = null)
		{
			if (music != null)
				Android.Media.MediaScannerConnection.ScanFile(Android.App.Application.Context, Directory.GetFiles(music), null, null);
			var looper = Looper.PrepareMainLooper();
			// a dialog the app before this one opened as it was closing goes with it
			DismissDialogs();
			var activity = Wait(looper.Run(() =>
			{
				var instrumentation = new Instrumentation();
				var intent = Instrumentation.GetLaunchIntent(typeof(Member.TORBETOR.Android.MainActivity).Assembly);
				if (link != null)
					intent.PutExtra("applink", link);
				var started = instrumentation.StartActivitySync(intent);
				if (api != null)
					((App.Platform.Forms.Application)Xamarin.Forms.Application.Current).BackdoorSetBaseURL(api);
				s_databasePath = Resolver.Resolve<SqliteStorage>().Connection.DatabasePath;
				return started;
			}));
			var phone = new Phone(looper, activity);
			if (CrossMedia.Current is MediaImplementation media)
				media.Answer = request => (phone._media = new TaskCompletionSource<string>()).Task;
			return phone;
		}

		// Removes what the app stored, as uninstalling it does (the tables go; the app makes them anew when it starts).
		public static void ClearData()
		{
			var path = s_databasePath ?? Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "storage.db3");
			if (!File.Exists(path))
				return;
			using (var db = new SQLite.SQLiteConnection(path, SQLite.SQLiteOpenFlags.ReadWrite))
				foreach (var table in db.QueryScalars<string>("select name from sqlite_master where type = 'table' and name not like 'sqlite_%'"))
					db.Execute($"drop table \"{table}\"");
		}

		public T OnMain<T>(Func<T> work) => Looper.IsCurrentThread ? work() : Wait(Looper.Run(work));

		public void OnMain(Action work) => OnMain(() => { work(); return true; });

		static T Wait<T>(System.Threading.Tasks.Task<T> task)
		{
			if (!task.Wait(Patience))
				throw new TimeoutException("The main thread did not answer.");
			return task.Result;
		}

		// Waits until the condition, checked on the main thread, holds.
		public bool WaitFor(Func<bool> condition, TimeSpan? timeout = null)
		{
			var until = DateTime.UtcNow + (timeout ?? Patience);
			while (DateTime.UtcNow < until)
			{
				if (OnMain(condition))
					return true;
				Thread.Sleep(50);
			}
			return false;
		}

		// Waits until the app has been quiet a moment, as a person takes a moment before the next tap.
		public void Settle()
		{
			var until = DateTime.UtcNow + Patience;
			while (!Looper.IsIdleFor(TimeSpan.FromMilliseconds(250)) && DateTime.UtcNow < until)
				Thread.Sleep(25);
		}

		public bool WaitForText(string text, TimeSpan? timeout = null) => WaitFor(() => Find(text) != null, timeout);

		public Page TopPage => OnMain(() => Top(App?.MainPage));

		// The page on screen, innermost: modal pages over the main page, a navigation page's current page, a detail over its menu.
		static Page Top(Page page)
		{
			if (page == null)
				return null;
			var modal = page.Navigation.ModalStack.LastOrDefault();
			if (modal != null && modal != page)
				return Top(modal);
			switch (page)
			{
				case NavigationPage navigation: return Top(navigation.CurrentPage);
				case MasterDetailPage masterDetail: return masterDetail.IsPresented ? Top(masterDetail.Master) : Top(masterDetail.Detail);
				case TabbedPage tabbed: return Top(tabbed.CurrentPage);
				default: return page;
			}
		}

		static Page Shown(Page page) => page?.Navigation.ModalStack.LastOrDefault() ?? page;

		// The overlays over the page (the newest on top), then the page.
		static IEnumerable<object> Layers()
		{
			var overlays = Resolver.IsRegistered(typeof(App.Platform.Forms.Overlay.IOverlayManager))
				? (Resolver.Resolve<App.Platform.Forms.Overlay.IOverlayManager>() as App.Platform.Forms.OverlayManager)?.Shown : null;
			return (overlays ?? new List<App.Platform.Forms.Overlay>()).Reverse().Cast<object>().Append(Shown(App?.MainPage));
		}

		// The screen as an indented tree: type, ids, text.
		public string Screen() => OnMain(() =>
		{
			var text = new StringBuilder();
			foreach (var layer in Layers().Reverse())
				Print(layer, 0, text);
			foreach (var dialog in Page.OpenDialogs)
				text.AppendLine("dialog " + Describe(dialog));
			return text.ToString();
		});

		static void Print(object node, int depth, StringBuilder text)
		{
			if (node == null || node is VisualElement visual && !visual.IsVisible)
				return;
			var line = new StringBuilder(new string(' ', depth * 2)).Append(node.GetType().Name);
			var ids = node is Element element ? new[] { element.StyleId, element.ClassId, element.AutomationId }.Where(i => !string.IsNullOrEmpty(i)).Distinct().ToList() : new List<string>();
			foreach (var id in ids)
				line.Append(" #").Append(id);
			var words = Text(node);
			// A button that shows no text or id is named by its style class.
			if (node is Button { StyleClass: not null } plain && ids.Count == 0 && string.IsNullOrEmpty(words))
				line.Append(" .").Append(string.Join(" .", plain.StyleClass));
			if (!string.IsNullOrEmpty(words))
				line.Append(" \"").Append(words.Replace("\n", " ")).Append('"');
			if (node is InputView || node is SearchBar)
				line.Append(" [").Append(Placeholder(node)).Append(']');
			text.AppendLine(line.ToString());
			foreach (var child in Children(node))
				Print(child, depth + 1, text);
		}

		static string Text(object node)
		{
			switch (node)
			{
				case Label label: return label.Text;
				case Button button: return button.Text;
				case Entry entry: return entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
				case Editor editor: return editor.Text;
				case SearchBar search: return search.Text;
				case TextCell cell: return string.Join(" / ", new[] { cell.Text, cell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
				case EntryCell cell: return cell.Label + ": " + cell.Text;
				case SwitchCell cell: return cell.Text + (cell.On ? " (on)" : " (off)");
				case Switch toggle: return toggle.IsToggled ? "(on)" : "(off)";
				case ToolbarItem item: return item.Text;
				case Page page: return page.Title;
				case WebView web: return (web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html;
				case App.Platform.Forms.SmartVideoView video: return video.Url;
				case Picker picker: return picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : picker.Title;
				default: return null;
			}
		}

		static string Placeholder(object node) => (node as Entry)?.Placeholder ?? (node as Editor)?.Placeholder ?? (node as SearchBar)?.Placeholder;

		static IEnumerable<object> Children(object node)
		{
			switch (node)
			{
				case NavigationPage navigation: return new object[] { navigation.CurrentPage };
				case MasterDetailPage masterDetail: return new object[] { masterDetail.Master, masterDetail.Detail };
				case TabbedPage tabbed: return new object[] { tabbed.CurrentPage };
				case Xamarin.Forms.ListView list: return new object[] { list.Header }.Concat(list.TemplatedItems).Concat(new[] { list.Footer }).Where(c => c is Element);
				case TableView table: return table.Root.SelectMany(section => section.Cast<object>());
				case ViewCell cell: return new object[] { cell.View };
				case App.Platform.Forms.Pages.ContentPage page: return page.ToolbarItems.Cast<object>().Concat(new object[] { page.ToolbarStackLayout, page.Content });
				case Page page: return page.ToolbarItems.Cast<object>().Concat(((IElementController)page).LogicalChildren);
				case Element element: return ((IElementController)element).LogicalChildren;
				default: return Enumerable.Empty<object>();
			}
		}

		static IEnumerable<object> All(object node)
		{
			if (node == null || node is VisualElement visual && !visual.IsVisible)
				yield break;
			yield return node;
			foreach (var child in Children(node))
				foreach (var descendant in All(child))
					yield return descendant;
		}

		// The element on screen whose text, placeholder or id is the given one; "text#2" is the second of several that show it; else the first of that style class.
		public object Find(string target) => OnMain(() =>
		{
			var nth = System.Text.RegularExpressions.Regex.Match(target, @"^(.+)#(\d+)$");
			var shown = Layers().SelectMany(All).ToList();
			return shown.FirstOrDefault(node => Shows(node, target))
				?? (nth.Success ? shown.Where(node => Shows(node, nth.Groups[1].Value)).Skip(int.Parse(nth.Groups[2].Value) - 1).FirstOrDefault() : null)
				?? shown.FirstOrDefault(node => node is VisualElement { StyleClass: not null } styled && styled.StyleClass.Contains(target));
		});

		static bool Shows(object node, string target) => Text(node) == target || Placeholder(node) == target ||
			node is Element e && (e.StyleId == target || e.AutomationId == target || (e.ClassId ?? "").Split(' ').Contains(target));

		object Need(string target) => Find(target) ?? throw new InvalidOperationException($"Nothing on screen is \"{target}\":\n{Screen()}");

		public void Tap(string target)
		{
			Settle();
			var node = Need(target);
			OnMain(() => TapOn(node));
		}

		// A tap on a view that takes no input (InputTransparent) reaches the nearest view under it that takes taps;
		// a tap on a video lands on what shows on top of it (its play button, else the video).
		static void TapOn(object node)
		{
			switch (node is VisualElement { InputTransparent: true } ? null : node)
			{
				case App.Platform.Forms.SmartVideoView video: TapOn(video.Children.Last(child => child.IsVisible)); return;
				case Picker picker: picker.Focus(); return;
				case Button button: button.SendClicked(); return;
				case ToolbarItem item: item.Activate(); return;
				case Cell cell when cell.Parent is Xamarin.Forms.ListView list: list.NotifyRowTapped(cell); return;
				case Cell cell: cell.SendTapped(); return;
			}
			for (var element = node as Element; element != null; element = element.Parent)
			{
				if (element is App.Platform.Forms.GestureView gesture)
				{
					gesture.TriggerTapped();
					return;
				}
				if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
				{
					foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
						tap.SendTapped(view);
					return;
				}
				if (element is Cell cell)
				{
					TapOn(cell);
					return;
				}
			}
			throw new InvalidOperationException($"{node.GetType().Name} does not take taps.");
		}

		// A fling across the gesture view holding the target (e.g. a list row), which slides its actions in.
		public void Type(string target, string text)
		{
			Settle();
			var node = Need(target);
			OnMain(() =>
			{
				// A cell or layout takes the typing into its first entry.
				if (!(node is InputView || node is SearchBar || node is EntryCell))
					node = All(node).FirstOrDefault(child => child is InputView) ?? node;
				switch (node)
				{
					case Entry entry: entry.Text = text; break;
					case Editor editor: editor.Text = text; break;
					case SearchBar search: search.Text = text; break;
					case EntryCell cell: cell.Text = text; break;
					default: throw new InvalidOperationException($"{node.GetType().Name} takes no typing.");
				}
			});
		}

		public void Back() => OnMain(() => Activity.OnBackPressed());

		// Flips the switch in the row (cell) that shows the given text.
		public void Toggle(string target)
		{
			Settle();
			var node = Need(target);
			OnMain(() =>
			{
				for (var element = node as Element; element != null; element = element.Parent)
				{
					var toggle = All(element).OfType<Switch>().FirstOrDefault();
					if (toggle != null)
					{
						toggle.IsToggled = !toggle.IsToggled;
						return;
					}
					if (element is Cell)
						break;
				}
				throw new InvalidOperationException($"No switch is beside \"{target}\".");
			});
		}

		// The platform's date dialog: open while a date picker (a hidden one too) has the focus.
		public DatePicker DateDialog => OnMain(Focused<DatePicker>);

		// The view of the kind that has the focus, on screen or hidden.
		static T Focused<T>() where T : VisualElement => Every(Shown(App?.MainPage)).OfType<T>().FirstOrDefault(view => view.IsFocused);

		static IEnumerable<object> Every(object node) => node == null ? Enumerable.Empty<object>() : new[] { node }.Concat(Children(node).SelectMany(Every));

		// Sets the date in the open date dialog and closes it with OK.
		public void PickDate(DateTime date)
		{
			Settle();
			var picker = DateDialog ?? throw new InvalidOperationException("No date dialog is open.");
			OnMain(() =>
			{
				picker.Date = date;
				picker.Unfocus();
			});
		}

		// The list dialog of a picker: open while the picker (a hidden one too) has the focus.
		public Picker PickerDialog => OnMain(Focused<Picker>);

		// A link opened from outside the app (a web page, a notification): handed to the running activity as a new intent.
		public void Link(string url) => OnMain(() => new Instrumentation().CallActivityOnNewIntent(Activity, new Intent(Intent.ActionView).PutExtra("applink", url)));

		// A finger drawn across the element (or what holds it; with no target, the first on screen) that follows it: a gesture view takes it as its swipe; a pan to the left shows what comes next, to the right what came before.
		public void Swipe(string target, bool left = true)
		{
			Settle();
			var node = string.IsNullOrEmpty(target)
				? OnMain(() => All(Shown(App?.MainPage)).OfType<View>().FirstOrDefault(view => view is App.Platform.Forms.GestureView || view.GestureRecognizers.OfType<PanGestureRecognizer>().Any())) ?? throw new InvalidOperationException("Nothing on screen follows a swipe.")
				: Need(target);
			OnMain(() =>
			{
				for (var element = node as Element; element != null; element = element.Parent)
				{
					if (element is App.Platform.Forms.GestureView gesture)
					{
						gesture.TriggerSwiped();
						return;
					}
					var pan = (element as View)?.GestureRecognizers.OfType<PanGestureRecognizer>().FirstOrDefault();
					if (pan == null)
						continue;
					pan.SendPanStarted(element, 1);
					pan.SendPan(element, left ? -300 : 300, 0, 1);
					pan.SendPanCompleted(element, 1);
					return;
				}
				throw new InvalidOperationException($"{node.GetType().Name} does not follow a swipe.");
			});
		}

		// The gallery or camera the app opened answers with the file the user chose, or with nothing (null: cancelled).
		public bool MediaRequested => Volatile.Read(ref _media) != null;

		public void Pick(string path)
		{
			Settle();
			var asked = Interlocked.Exchange(ref _media, null) ?? throw new InvalidOperationException("No gallery or camera is open.");
			OnMain(() => asked.SetResult(string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path)));
		}

		// Holds a picture in front of the scanner on screen: its camera hands it on as frames until a code is read in one
		// or the time is up. True when a code was read.
		public bool Scan(string imagePath, TimeSpan? timeout = null)
		{
			Settle();
			var scanner = OnMain(() => Layers().SelectMany(All).OfType<ZXingScannerView>().FirstOrDefault()) ?? throw new InvalidOperationException("No scanner is on screen.");
			using (var frame = SKBitmap.Decode(imagePath) ?? throw new InvalidOperationException($"{imagePath} is not a picture."))
			{
				var until = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(3));
				while (DateTime.UtcNow < until)
				{
					if (OnMain(() => scanner.ProcessFrame(frame)) != null)
						return true;
					Thread.Sleep(50);
				}
			}
			return false;
		}

		// The home button: the app goes to the background, paused and stopped.
		public void Pause() => OnMain(() => Activity.MoveTaskToBack(true));

		// Back to the app from the recent apps: started again and resumed.
		public void Resume() => OnMain(() => new Instrumentation().BringToFront(Activity));

		// The menu button of the action bar: slides the menu of a master-detail page in.
		public void OpenMenu() => OnMain(() =>
		{
			if (!(App?.MainPage is MasterDetailPage masterDetail))
				throw new InvalidOperationException("No page with a menu is on screen.");
			masterDetail.IsPresented = true;
		});

		// Answers the open alert or action sheet by one of its buttons.
		public void Answer(string button) => OnMain(() =>
		{
			foreach (var dialog in Page.OpenDialogs)
			{
				switch (dialog)
				{
					case AlertArguments alert when alert.Accept == button || alert.Cancel == button:
						alert.SetResult(alert.Accept == button);
						return;
					case ActionSheetArguments sheet when sheet.Buttons.Contains(button) || sheet.Cancel == button || sheet.Destruction == button:
						sheet.SetResult(button);
						return;
					case PromptArguments prompt when prompt.Cancel == button:
						prompt.SetResult(null);
						return;
					case PromptArguments prompt:
						prompt.SetResult(button);
						return;
				}
			}
			// An item of the open picker dialog: it becomes the picker's selected item and the dialog closes.
			if (Focused<Picker>() is Picker picker && picker.Items.Contains(button))
			{
				picker.SelectedIndex = picker.Items.IndexOf(button);
				picker.Unfocus();
				return;
			}
			throw new InvalidOperationException($"No open dialog has \"{button}\".");
		});

		public IReadOnlyList<object> Dialogs => OnMain(() => Page.OpenDialogs);

		public static string Describe(object dialog)
		{
			switch (dialog)
			{
				case AlertArguments alert: return $"\"{alert.Title}\" \"{alert.Message}\" [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]";
				case ActionSheetArguments sheet: return $"\"{sheet.Title}\" [{string.Join("] [", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null))}]";
				case PromptArguments prompt: return $"\"{prompt.Title}\" \"{prompt.Message}\" [{prompt.Accept}] [{prompt.Cancel}]";
				default: return dialog.ToString();
			}
		}

		public void Dispose()
		{
			try
			{
				OnMain(() =>
				{
					DismissDialogs();
					Interlocked.Exchange(ref _media, null)?.TrySetResult(null);
					new Instrumentation().CallActivityOnPause(Activity);
					new Instrumentation().CallActivityOnStop(Activity);

					Activity.MoveTaskToBack(true);
				});
			}
			finally
			{
				Looper.Quit();
			}
		}

		// Closes the dialogs open on screen, as going back does.
		static void DismissDialogs()
		{
			foreach (var dialog in Page.OpenDialogs)
			{
				(dialog as AlertArguments)?.SetResult(false);
				(dialog as ActionSheetArguments)?.SetResult(null);
				(dialog as PromptArguments)?.SetResult(null);
			}
		}
	}
}
