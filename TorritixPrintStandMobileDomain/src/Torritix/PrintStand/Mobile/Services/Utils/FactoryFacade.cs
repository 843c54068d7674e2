using System.IO;

namespace Torritix.PrintStand.Mobile.Services.Utils
{
	/// <summary>
	/// The factories in use, for code that has no activity to ask.
	/// </summary>
	public static class FactoryFacade
	{
		public static IServiceFactory Factory { get; set; }
		public static Utils.LogerFactory LogerFactory { get; set; }
	}

	public class LogerFactory
	{
		public static LogerFactory Instance { get; } = new LogerFactory ();

		/// <summary>
		/// The log kept in the given files folder.
		/// </summary>
		public Loger Create (string filesDir)
		{
			return new Loger (Path.Combine (filesDir, "printstand.log"));
		}
	}
}
