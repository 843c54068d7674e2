// Stand-in for Android.App: the application object, and the activity base on which later screens build.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public class ApplicationAttribute : Attribute { }

	public class Application : ContextWrapper
	{
		public Application () { }
		public Application (IntPtr javaReference, JniHandleOwnership transfer) { }

		/// <summary>The running application, set by the device when it starts the app.</summary>
		public static Context Context { get; internal set; }

		public virtual void OnCreate () { }
	}

	public class Activity : ContextWrapper
	{
	}
}

namespace Android.Preferences
{
	public class PreferenceActivity : Android.App.Activity
	{
	}
}
