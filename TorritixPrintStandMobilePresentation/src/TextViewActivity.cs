/*
 * Two web-based screens. TextViewActivity downloads a JSON object mapping page numbers to article
 * HTML, keeps the pages sorted, and shows the article at or before the requested page. Previous
 * and next step between articles, and each shown page is written into the activity result. The
 * reading style is stored in shared preferences under one key and applied by running its script
 * after each page load and whenever the menu changes it. WebViewActivity reads its WebViewModel
 * from the router, loads its URL and optionally offers to open it outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;
using Torritix.PrintStand.Mobile.Presentation.Activities;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// The article text of an issue's page, from the content server, in a reading style; the menu
	/// switches the style. Leaving returns the page of the article last shown as "page".
	/// </summary>
	[Activity (Label = "TextViewActivity", Theme = "@style/TorriTix.Theme.Light")]
	public class TextViewActivity : ActivityBase
	{
		const string StyleKey = "TextViewStyle";
		WebView webView;
		/// <summary>
		/// Sorted article page numbers parsed from the JSON keys. page holds the requested page
		/// until the first Show replaces it.
		/// </summary>
		List<int> pages;
		Dictionary<string, string> articles;
		int page;

		protected override async void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.TextView);
			webView = FindViewById<WebView> (Resource.Id.article_text);
			webView.SetWebViewClient (new StyleClient (this));
			FindViewById (Resource.Id.article_previous).Click += (s, e) => Move (-1);
			FindViewById (Resource.Id.article_next).Click += (s, e) => Move (1);
			var issue = Factory.Issues.ById (Intent.GetIntExtra ("IssueId", 0));
			// Missing extras give issue id 0 and page 1.
			page = Intent.GetIntExtra ("CurrentPage", 1);
			var url = Factory.Configuration.GetConfig ().ServerUrl + StorageService.ItemName (issue, IssueFileItemTypes.ArticleText);
			articles = JsonConvert.DeserializeObject<Dictionary<string, string>> (await ServiceFactory.Http.GetStringAsync (url));
			pages = articles.Keys.Select (int.Parse).OrderBy (p => p).ToList ();
			// Picks the last article page not after the requested one, falling back to the first
			// article page. Example: with pages 2, 5 and 9, a request for 6 shows 5 and a request
			// for 1 shows 2.
			Show (pages.Where (p => p <= page).DefaultIfEmpty (pages.FirstOrDefault ()).Last ());
		}

		void Move (int step)
		{
			// Steps by position in pages, not by page number, and a step past either end does
			// nothing. Example: on 5 among 2, 5 and 9, next shows 9 and previous shows 2.
			int index = pages.IndexOf (page) + step;
			if (index >= 0 && index < pages.Count)
				Show (pages [index]);
		}

		void Show (int articlePage)
		{
			page = articlePage;
			webView.LoadData (articles [page.ToString ()], "text/html", "utf-8");
			// The result is replaced on each shown article, so leaving returns the last one.
			SetResult (Result.Ok, new Intent ().PutExtra ("page", page));
		}

		/// <summary>
		/// Read anew on each use, falling back to the light style when nothing is stored. The
		/// stored string must name a TextViewStyleCode member, as Enum.Parse requires.
		/// </summary>
		TextViewStyle Style => TextViewStyle.GetStyleByCode ((TextViewStyleCode)Enum.Parse (typeof (TextViewStyleCode), Factory.SharedPreferences.StringForKey (StyleKey) ?? "LightStyle"));

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.TextViewMenu, menu);
			return true;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Items other than dark and sepia select light. The code is stored first, so Style
			// already reads the new choice when its script runs on the current page.
			var code = item.ItemId == Resource.Id.style_dark ? TextViewStyleCode.DarkStyle : item.ItemId == Resource.Id.style_sepia ? TextViewStyleCode.SepiaStyle : TextViewStyleCode.LightStyle;
			Factory.SharedPreferences.SetString (StyleKey, code.ToString ());
			webView.EvaluateJavascript (Style.GetStyleJS (), null);
			return true;
		}

		/// <summary>
		/// Leaving does not go through the router: the reader gets the page back.
		/// </summary>
		public override void OnBackPressed ()
		{
			// Finish closes the activity with the last result set by Show.
			Finish ();
		}

		class StyleClient : WebViewClient
		{
			readonly TextViewActivity activity;

			public StyleClient (TextViewActivity activity)
			{
				this.activity = activity;
			}

			public override void OnPageFinished (WebView view, string url)
			{
				// Reapplies the style after every load, since LoadData brings in a fresh page
				// without the earlier script's styling.
				view.EvaluateJavascript (activity.Style.GetStyleJS (), null);
			}
		}
	}

	/// <summary>
	/// A web page inside the app, with a button that opens it in the browser.
	/// </summary>
	[Activity (Label = "WebViewActivity", Theme = "@style/TorriTix.Theme.Light")]
	public class WebViewActivity : ModelBaseActionBarActivity<Torritix.PrintStand.Mobile.ViewModels.WebViewModel>, IMWNavigationPage
	{
		public IViewModel NavModel => Model;
		public Screens Screen => Screens.WebView;
		protected override int ContentViewId => Resource.Layout.WebView;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			Model = AppRouter.CurrentNonModal.ViewModel as Torritix.PrintStand.Mobile.ViewModels.WebViewModel;
			// The same normalised URL is used for the in-app view and the outside browser.
			var url = Model.Url.EnsureHttp ();
			FindViewById<WebView> (Resource.Id.web_page).LoadUrl (url);
			var browse = FindViewById (Resource.Id.browse_outside);
			browse.Visibility = Model.ShowsBrowseOutsideButton.ToViewState ();
			browse.Click += (s, e) => StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse (url)));
		}
	}
}
