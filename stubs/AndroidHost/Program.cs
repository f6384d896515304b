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
			Page.AlertRequested += (sender, alert) => Console.WriteLine("alert " + Phone.Describe(alert));
			Page.ActionSheetRequested += (sender, sheet) => Console.WriteLine("action sheet " + Phone.Describe(sheet));
			Page.PromptRequested += (sender, prompt) => Console.WriteLine("prompt " + Phone.Describe(prompt));
			Device.OpenUriRequested += (sender, uri) => Console.WriteLine("open " + uri);

			using (var phone = Phone.Start(api))
			{
				Console.WriteLine("Commands: tap <text or id>, type <id> <text>, back, menu, pause, resume, answer <button>, show, quit");
				while (true)
				{
					phone.Settle();
					Console.Write(phone.Screen());
					if (phone.Activity.IsInBackground)
						Console.WriteLine("(the app is in the background: resume brings it back)");
					foreach (var error in phone.Looper.Errors)
						Console.WriteLine("error " + error);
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
								var parts = rest.Split(' ', 2);
								phone.Type(parts[0], parts.Length > 1 ? parts[1] : "");
								break;
							case "back": phone.Back(); break;
							case "menu": phone.OpenMenu(); break;
							case "pause": phone.Pause(); break;
							case "resume": phone.Resume(); break;
							case "answer": phone.Answer(rest); break;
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
