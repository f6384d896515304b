// Stand-in for the Android system and screen: a console phone. It starts the app, prints the page on screen and reads a user's input.
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var api = args.SkipWhile(a => a != "--api").Skip(1).FirstOrDefault();
			var music = args.SkipWhile(a => a != "--music").Skip(1).FirstOrDefault();
			Page.AlertRequested += (sender, alert) => Console.WriteLine("alert " + Phone.Describe(alert));
			Page.ActionSheetRequested += (sender, sheet) => Console.WriteLine("action sheet " + Phone.Describe(sheet));
			Page.PromptRequested += (sender, prompt) => Console.WriteLine("prompt " + Phone.Describe(prompt));
			Device.OpenUriRequested += (sender, uri) => Console.WriteLine("open " + uri);
			if (Plugin.Calendars.CrossCalendars.Current is Plugin.Calendars.CalendarsImplementation calendars)
				calendars.EventSaved += (sender, saved) => Console.WriteLine("calendar event " + saved);
			if (Plugin.Media.CrossMedia.Current is Plugin.Media.MediaImplementation media)
				media.Requested += (sender, request) => Console.WriteLine("media " + request);
			// The sounds played since the last screen are listed under the next one.
			var sounds = new System.Collections.Concurrent.ConcurrentQueue<string>();
			Android.Media.MediaPlayer.PlaybackStarted += (sender, player) => sounds.Enqueue(player.DataSource);

			using (var phone = Phone.Start(api, music: music))
			{
				Console.WriteLine("Commands: tap <text, id or style class>[#n], type <id or placeholder> <text>, back, menu, pause, resume, answer <button or item>, toggle <text beside a switch>, date <yyyy-mm-dd>, link <url>, swipe [text or id] [right], pick [file], scan <picture>, show, quit");
				while (true)
				{
					phone.Settle();
					Console.Write(phone.Screen());
					if (phone.DateDialog != null)
						Console.WriteLine("date dialog " + phone.DateDialog.Date.ToString("yyyy-MM-dd") + ": date <yyyy-mm-dd>");
					if (phone.PickerDialog is Picker picker)
						Console.WriteLine($"picker dialog \"{picker.Title}\" [{string.Join("] [", picker.Items)}]: answer <item>");
					if (phone.Activity.IsInBackground)
						Console.WriteLine("(the app is in the background: resume brings it back)");
					foreach (var error in phone.Looper.Errors)
						Console.WriteLine("error " + error);
					while (sounds.TryDequeue(out var sound))
						Console.WriteLine("played " + sound);
					Console.Write("> ");
					var line = Console.ReadLine();
					if (line == null || line.Trim() == "quit")
						return 0;
					var words = line.Trim().Split(' ', 2);
					var rest = words.Length > 1 ? words[1] : "";
					try
					{
						switch (words[0])
						{
							case "tap": phone.Tap(rest); break;
							case "type":
								// The id is the longest run of words on screen (ids may hold spaces), the rest is the text.
								var typed = rest.Split(' ');
								var idWords = Enumerable.Range(1, typed.Length).LastOrDefault(n => phone.Find(string.Join(" ", typed.Take(n))) != null, 1);
								phone.Type(string.Join(" ", typed.Take(idWords)), string.Join(" ", typed.Skip(idWords)));
								break;
							case "back": phone.Back(); break;
							case "menu": phone.OpenMenu(); break;
							case "pause": phone.Pause(); break;
							case "resume": phone.Resume(); break;
							case "answer": phone.Answer(rest); break;
							case "toggle": phone.Toggle(rest); break;
							case "date": phone.PickDate(DateTime.ParseExact(rest, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)); break;
							case "link": phone.Link(rest); break;
							case "swipe":
								var right = rest == "right" || rest.EndsWith(" right");
								phone.Swipe(right ? rest.Substring(0, Math.Max(0, rest.Length - 6)) : rest, !right);
								break;
							case "pick": phone.Pick(rest); break;
							case "scan": Console.WriteLine(phone.Scan(rest) ? "code read" : "no code read"); break;
							case "show": break;
							default: Console.WriteLine("unknown command"); break;
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
				}
			}
		}
	}
}
