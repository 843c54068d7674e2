using System;
using System.IO;
using System.Linq;
using Torritix.PrintStand.Mobile.Services;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace TorritixPrintStand.Tests
{
	/// <summary>
	/// Boots the device stand-in on a new data folder, with the given device settings.
	/// </summary>
	static class TestDevice
	{
		public static string Boot (params string[] settings)
		{
			var dir = Path.Combine (Path.GetTempPath (), "printstand-tests", Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (dir);
			File.WriteAllLines (Path.Combine (dir, "device.properties"), settings);
			StandIn.Device.Boot (dir, typeof (TorritixApp));
			return dir;
		}
	}
}
