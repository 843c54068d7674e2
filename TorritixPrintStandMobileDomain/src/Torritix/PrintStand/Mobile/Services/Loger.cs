/*
 * Collects log lines in memory and appends them to one file on Flush; both steps lock the list, so
 * no line is lost between the write and the clear.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The app's log file; lines are kept until Flush appends them.
	/// </summary>
	public class Loger
	{
		readonly string path;
		readonly List<string> pending = new List<string> ();

		public Loger (string path)
		{
			this.path = path;
		}

		public void Log (string tag, string message)
		{
			// Each line starts with the UTC time in the sortable "u" format, then the tag and
			// message.
			lock (pending)
				pending.Add (string.Format ("{0:u} {1}: {2}", DateTime.UtcNow, tag, message));
		}

		public void LogException (string tag, Exception exception)
		{
			Log (tag, exception.ToString ());
		}

		public void Flush ()
		{
			lock (pending) {
				File.AppendAllLines (path, pending);
				pending.Clear ();
			}
		}
	}
}
