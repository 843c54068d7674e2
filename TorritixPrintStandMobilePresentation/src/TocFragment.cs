using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// An issue's contents as a list; picking an entry sets the model's SelectedToc.
	/// </summary>
	public class TocFragment : Fragment
	{
		TableOfContentsViewModel model;

		public static TocFragment Create (TableOfContentsViewModel model)
		{
			return new TocFragment { model = model };
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new ListView (Activity, null) { Id = Resource.Id.toc_list };
			list.Adapter = new TextListAdapter (Activity, model.TocList.Select (t => t.Title).ToList ());
			list.ItemClick += (s, e) => model.SelectedToc = model.TocList [e.Position].Id;
			AdjuseMenuSize ();
			return list;
		}

		/// <summary>
		/// The panel's width: 300 dp, or the screen's width on a phone in portrait.
		/// </summary>
		public int GetFragmentSize ()
		{
			return Activity.IsPhone () && !Activity.IsLandscape () ? Activity.Resources.DisplayMetrics.WidthPixels : Activity.ConvertToPixels (300);
		}

		public void AdjuseMenuSize ()
		{
			if (View != null)
				View.LayoutParameters = new ViewGroup.LayoutParams (GetFragmentSize (), ViewGroup.LayoutParams.MatchParent);
		}
	}

	/// <summary>
	/// The reader's bottom bar: back and home buttons.
	/// </summary>
	[Android.Runtime.Register ("torritix.printstand.mobile.presentation.NavigationBar")]
	public class NavigationBar : LinearLayout
	{
		public NavigationBar (Android.Content.Context context, Android.Util.IAttributeSet attrs) : base (context, attrs)
		{
		}

		public void SetModel (NavBarViewModel model)
		{
			RemoveAllViews ();
			if (model.ShowsBack)
				AddButton (Resource.Id.nav_back, "Back", () => model.Back (Context));
			AddButton (Resource.Id.nav_home, "Home", () => model.Home ());
		}

		void AddButton (int id, string text, System.Action action)
		{
			var button = new Button (Context) { Id = id, Text = text };
			button.Click += (s, e) => action ();
			AddView (button);
		}
	}
}
