using Android.Content;

namespace Torritix.PrintStand.Mobile.Services
{
	public enum AnalyticEvents
	{
		ApplicationStarted,
	}

	/// <summary>
	/// Tracks events by writing them to the app's log.
	/// </summary>
	public class AnalyticsService
	{
		readonly IServiceFactory factory;

		public AnalyticsService (IServiceFactory factory)
		{
			this.factory = factory;
		}

		public void Initialize (Context context)
		{
			factory.Loger.Log ("Analytics", "tracking started");
		}

		public void TrackItem (string item)
		{
			factory.Loger.Log ("Analytics", item);
		}
	}
}
