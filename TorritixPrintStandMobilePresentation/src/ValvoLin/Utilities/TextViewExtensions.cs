/*
 * Sets a TextView's text from a composite format string and its arguments.
 */
using global::Android.Widget;

namespace ValvoLin.Utilities
{
	public static class TextViewExtensions
	{
		public static void SetText (this TextView view, string format, params object[] args)
		{
			view.Text = string.Format (format, args);
		}
	}
}
