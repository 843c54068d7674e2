// Stand-in for the Java bridge of Mono.Android: Java.Lang.Object, Java.IO.File and the
// Android.Runtime binding types. No Java VM is behind them; objects are plain .NET objects.
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public class PreserveAttribute : Attribute { }
}

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject
	{
		public Object () { }
		public Object (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		/// <summary>
		/// The handle is always IntPtr.Zero here; in Mono.Android it is the JNI reference to the
		/// Java peer.
		/// </summary>
		public IntPtr Handle => IntPtr.Zero;
		public void Dispose () { Dispose (true); }
		protected virtual void Dispose (bool disposing) { }

		/// <summary>
		/// Wraps a .NET value, as Mono.Android does for values stored as Java objects.
		/// </summary>
		internal static Object From (object value) => value as Object ?? new Value (value);
		public static implicit operator Object (int value) => new Value (value);
		public static implicit operator Object (string value) => new Value (value);
		public static explicit operator int (Object value) => (int)((Value)value).Boxed;
		public override string ToString () => !(this is Value v) ? base.ToString ()
			: v.Boxed is string[] list ? string.Join (",", list) : Convert.ToString (v.Boxed);

		class Value : Object
		{
			public Value (object boxed) { Boxed = boxed; }
			public object Boxed { get; }
			public override bool Equals (object obj) => obj is Value v && Equals (Boxed, v.Boxed);
			public override int GetHashCode () => Boxed?.GetHashCode () ?? 0;
		}
	}

	public static class Integer
	{
		public static string ToHexString (int i) => i.ToString ("x");
	}

	public class Runtime : Object
	{
		public static Runtime GetRuntime () => new Runtime ();
		/// <summary>
		/// A fixed 256 MiB; Java's Runtime.maxMemory reports the heap limit of the running VM.
		/// </summary>
		public long MaxMemory () => 256L * 1024 * 1024;
		public void Gc () { GC.Collect (); }
		public void RunFinalization () { GC.WaitForPendingFinalizers (); }
	}
}

namespace Java.Interop
{
	[AttributeUsage (AttributeTargets.Method)]
	public class ExportAttribute : Attribute { }
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File (string path) { AbsolutePath = System.IO.Path.GetFullPath (path); }
		public string AbsolutePath { get; }
	}
}
