using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Presentation.Activities;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// The activity of each screen; the activity reads its view model from the router.
	/// </summary>
	public static class ScreenFactory
	{
		static readonly Dictionary<Screens, Type> activities = new Dictionary<Screens, Type> {
			{ Screens.TitleList, typeof (TitleListActivity) },
			{ Screens.IssuesGrid, typeof (IssuesGridActivity) },
			{ Screens.IssueView, typeof (IssueViewerActivity) },
			{ Screens.WebView, typeof (WebViewActivity) },
			{ Screens.Preview, typeof (PublicationDetail) },
			{ Screens.Contents, typeof (ContentsActivity) },
			{ Screens.IssueDetail, typeof (IssueDetailActivity) },
		};

		public static Screen Create (MWNavItem item, Context context)
		{
			return new Screen (item, context);
		}

		public class Screen
		{
			readonly MWNavItem item;
			readonly Context context;

			public Screen (MWNavItem item, Context context)
			{
				this.item = item;
				this.context = context;
			}

			/// <summary>
			/// Brings the screen's open activity to the front, closing those above it, or starts it;
			/// renew starts it anew, so it reads its new view model. Screens without an activity
			/// start nothing.
			/// </summary>
			public void Start (bool renew = false)
			{
				if (activities.TryGetValue (item.Screen, out var type))
					context.StartActivity (new Intent (context, type).AddFlags (renew ? ActivityFlags.ClearTop : ActivityFlags.ClearTop | ActivityFlags.SingleTop));
			}
		}
	}
}
