/*
 * Lists the titles of the TitleListViewModel taken from the router. The list is rebuilt with a new
 * adapter whenever the model raises PropertyChanged, the search text changes, the search closes or
 * the activity restarts. Each rebuild first stores the filter on the model. OnCreate subscribes to
 * PropertyChanged before starting RefreshItemsAsync.
 */
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// The app's titles; a tap on one opens its issue grid, and search filters them.
	/// </summary>
	[Activity (Label = "TitleListActivity", Theme = "@style/TorriTix.Theme.Light", ScreenOrientation = ScreenOrientation.Portrait)]
	public class TitleListActivity : ModelBaseActionBarActivity<TitleListViewModel>, IMWNavigationPage
	{
		ListView titlesList;

		public IViewModel NavModel => Model;
		public Screens Screen => Screens.TitleList;
		protected override int ContentViewId => Resource.Layout.TitleList;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			HideHomeButton ();
			titlesList = FindViewById<ListView> (Resource.Id.titlesList);
			Model = AppRouter.CurrentNonModal.ViewModel as TitleListViewModel;
			Model.PropertyChanged += OnModelChanged;
			OnSearchTextChange = (s, e) => ShowTitles (e.Query);
			// Closing the search clears the filter by passing null.
			OnCloseSearchMenu = (s, e) => ShowTitles (null);
			Model.RefreshItemsAsync ();
		}

		/// <summary>
		/// The list is made anew on return, so each title can be tapped again.
		/// </summary>
		protected override void OnRestart ()
		{
			base.OnRestart ();
			ShowTitles (Model.Filter);
		}

		protected override void OnDestroy ()
		{
			Model.PropertyChanged -= OnModelChanged;
			base.OnDestroy ();
		}

		void OnModelChanged (object sender, PropertyChangedEventArgs e)
		{
			// The rebuild is posted to the UI thread, where the list view may be touched.
			RunOnUiThread (() => ShowTitles (Model.Filter));
		}

		void ShowTitles (string filter)
		{
			// The filter is stored on the model, and a whole new adapter replaces the old one
			// rather than the old one being notified.
			Model.Filter = filter;
			titlesList.Adapter = new TitlesAdapter (this, Model);
		}

		class TitlesAdapter : BaseAdapter
		{
			readonly Activity activity;
			readonly TitleListViewModel model;

			public TitlesAdapter (Activity activity, TitleListViewModel model)
			{
				this.activity = activity;
				this.model = model;
			}

			public override int Count => model.Items.Count;
			public override Java.Lang.Object GetItem (int position) => null;
			/// <summary>
			/// Row ids are the titles' own ids, and GetItem returns null.
			/// </summary>
			public override long GetItemId (int position) => model.Items [position].Title.Id;

			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// Each call inflates a fresh small row; convertView is not reused.
				return TitlesListItemSmall.Inflate (activity.LayoutInflater, model.Items [position], 1);
			}
		}
	}
}
