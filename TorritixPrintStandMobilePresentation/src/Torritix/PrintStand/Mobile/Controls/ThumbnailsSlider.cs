/*
 * ThumbnailsSlider is a fragment with a thumbnail grid and a seek bar that both choose a page. The
 * host sets Adapter after OnCreateView has run, then calls Init, which sizes the seek bar from the
 * adapter and hooks both controls to raise PageChange with 1-based page numbers. Show hides or
 * shows the fragment's view and can first record its previous visibility in LastState.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Presentation;

namespace Torritix.PrintStand.Mobile.Controls
{
	public class PageChangeEventArgs : EventArgs
	{
		public int To { get; set; }
	}

	public class ScreenChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The reader's page thumbnails and seek bar; picking either raises PageChange.
	/// </summary>
	public class ThumbnailsSlider : Fragment
	{
		GridView thumbnails;
		SeekBar seekBar;

		public event EventHandler<PageChangeEventArgs> PageChange;

		/// <summary>
		/// Whether the slider was shown when a Show call last remembered it.
		/// </summary>
		public bool LastState { get; private set; }

		public BaseAdapter Adapter {
			get { return thumbnails.Adapter as BaseAdapter; }
			set { thumbnails.Adapter = value; }
		}

		public bool UseSeekBar {
			set { seekBar.Visibility = value.ToViewState (); }
		}

		public int CurrentPage {
			// Pages are 1-based and the seek bar is 0-based, so page 1 sets progress 0.
			set { seekBar.Progress = value - 1; }
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.ThumbnailsSlider, container, false);
			thumbnails = view.FindViewById<GridView> (Resource.Id.thumbnails);
			seekBar = view.FindViewById<SeekBar> (Resource.Id.thumbnails_seek_bar);
			return view;
		}

		public void Init ()
		{
			// Adapter must already be set. With 10 thumbnails, Max is 9. Each call adds another
			// pair of handlers, so PageChange would be raised once per Init call.
			seekBar.Max = Adapter.Count - 1;
			thumbnails.ItemClick += (s, e) => PageChange?.Invoke (this, new PageChangeEventArgs { To = e.Position + 1 });
			seekBar.ProgressChanged += (s, e) => {
				// Only user drags raise the event, so setting CurrentPage from code moves the bar
				// without starting another page change.
				if (e.FromUser)
					PageChange?.Invoke (this, new PageChangeEventArgs { To = e.Progress + 1 });
			};
		}

		public void Show (bool show, bool rememberState)
		{
			// The old visibility is read before it is overwritten. View is null until OnCreateView
			// has run.
			if (rememberState)
				LastState = View.Visibility == ViewStates.Visible;
			View.Visibility = show.ToViewState ();
		}

		public void Invalidate ()
		{
			View.Invalidate ();
		}
	}
}
