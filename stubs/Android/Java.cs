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
}

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject
	{
		public Object () { }
		public Object (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public IntPtr Handle => IntPtr.Zero;
		public void Dispose () { Dispose (true); }
		protected virtual void Dispose (bool disposing) { }
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File (string path) { AbsolutePath = System.IO.Path.GetFullPath (path); }
		public string AbsolutePath { get; }
		public string Path => AbsolutePath;
		public bool Exists () => System.IO.File.Exists (AbsolutePath) || System.IO.Directory.Exists (AbsolutePath);
	}
}
