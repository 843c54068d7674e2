// Stand-in for a phone with the app installed: starts the app's launcher activity and reads typed
// commands, printing the screen in front after each.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Torritix.PrintStand.Mobile.Presentation.Activities;

namespace StandIn
{
	static class Program
	{
		const string Help = "tap ID [X Y] | item ID N | type ID TEXT | menu ID | back | home | rotate | allow | deny | online on|off | push key=value... | notification N | wait MS | quit";

		/// <summary>
		/// StandInDevice [--data DIR] [--server [CATALOG_DIR]]: --server also starts the content
		/// server on the address the app is configured with.
		/// </summary>
		static int Main (string[] args)
		{
			var data = Path.Combine (Path.GetTempPath (), "printstand-device");
			ContentServer server = null;
			for (int i = 0; i < args.Length; i++) {
				if (args [i] == "--data")
					data = args [++i];
				else if (args [i] == "--server")
					server = new ContentServer (i + 1 < args.Length && !args [i + 1].StartsWith ("--") ? args [++i] : Path.Combine (AppContext.BaseDirectory, "catalog"), 8077);
			}
			Device.Boot (data, typeof (SplashScreen).Assembly);
			Device.Launch ();
			Device.Settle (500);
			Console.WriteLine (Help);
			Console.Write (Device.Describe ());
			string line;
			while ((line = Console.ReadLine ()) != null) {
				var words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				if (words [0] == "quit")
					break;
				try {
					Run (words, line.Trim ());
				} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
					Console.WriteLine ("error: " + (e is IndexOutOfRangeException ? Help : e.Message));
					continue;
				}
				Device.Settle (500);
				Console.Write (Device.Describe ());
			}
			server?.Dispose ();
			return 0;
		}

		static void Run (string[] words, string line)
		{
			switch (words [0]) {
			case "tap":
				Device.Tap (words [1], words.Length > 3 ? float.Parse (words [2]) : 0, words.Length > 3 ? float.Parse (words [3]) : 0);
				break;
			case "item": Device.Item (words [1], int.Parse (words [2])); break;
			case "type": Device.Type (words [1], line.Substring (line.IndexOf (words [1], 4) + words [1].Length).Trim ()); break;
			case "menu": Device.Menu (words [1]); break;
			case "back": Device.Back (); break;
			case "home": Device.Home (); break;
			case "rotate": Device.Rotate (); break;
			case "allow": Device.Answer (true); break;
			case "deny": Device.Answer (false); break;
			case "online": Device.Online = words [1] == "on"; break;
			case "push": Device.Push (words.Skip (1).Select (w => w.Split ('=', 2)).ToDictionary (p => p [0], p => p.Length > 1 ? p [1].Replace ('_', ' ') : "")).Wait (); break;
			case "notification": Device.OpenNotification (int.Parse (words [1])); break;
			case "wait": Thread.Sleep (int.Parse (words [1])); break;
			default: throw new ArgumentException ("Unknown command. " + Help);
			}
		}
	}
}
