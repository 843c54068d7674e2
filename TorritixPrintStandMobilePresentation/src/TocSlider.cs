/*
 * TocSlider puts a contents panel into the activity's toc_container and fills its list with the
 * titles from a TableOfContentsViewModel built for the issue. It only reports a picked entry or a
 * close press as events; the host decides what to do with them. The list adapter and the
 * item-click handler both index the same TocList, so a clicked position maps straight to its
 * entry. VideoPlayer adds a VideoView to layout_container and plays the given path or address. It
 * removes that view again when playback completes or when CloseVideo is called.
 */
using System;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public class SelectedTocEventArgs : EventArgs
	{
		public TableOfContentsItem Item { get; set; }
	}

	/// <summary>
	/// The reader's contents panel; picking an entry raises OnSelectedToc, its close button
	/// OnTocSliderClosed.
	/// </summary>
	public class TocSlider
	{
		readonly View panel;
		readonly ListView list;
		readonly TableOfContentsViewModel contents;

		public TocSlider (Activity activity, Issue issue)
		{
			// This needs ServiceFactory.Instance to be set up before the slider is constructed.
			contents = TableOfContentsViewModel.Create (ServiceFactory.Instance, issue);
			var container = activity.FindViewById<ViewGroup> (Resource.Id.toc_container);
			// The panel is inflated with attachToRoot false and then added once by AddView, so it
			// is not attached twice.
			panel = activity.LayoutInflater.Inflate (Resource.Layout.TocSlider, container, false);
			container.AddView (panel);
			list = panel.FindViewById<ListView> (Resource.Id.toc_list);
			list.Adapter = new TextListAdapter (activity, contents.TocList.Select (t => t.Title).ToList ());
			list.ItemClick += OnItemClick;
			panel.FindViewById (Resource.Id.toc_close).Click += OnClose;
			// The panel starts hidden and only appears once the host calls Show(true).
			Show (false);
		}

		public event EventHandler OnTocSliderClosed;
		public event EventHandler<SelectedTocEventArgs> OnSelectedToc;

		public bool IsVisible => panel.Visibility == ViewStates.Visible;

		public void Show (bool show)
		{
			panel.Visibility = show.ToViewState ();
		}

		public void ApplyStyle ()
		{
			panel.SetBackgroundColor (TableOfContentsStyle.Default.BackgroundColor.ToColor ());
		}

		void OnItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The position can index TocList directly because the adapter was built from TocList's
			// titles in the same order, so item 3 of the list is TocList[3].
			OnSelectedToc?.Invoke (this, new SelectedTocEventArgs { Item = contents.TocList [e.Position] });
		}

		void OnClose (object sender, EventArgs e)
		{
			OnTocSliderClosed?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>
		/// Dispose disposes the contents view model, so the slider's list should not be used after
		/// this call.
		/// </summary>
		public void Dispose ()
		{
			list.ItemClick -= OnItemClick;
			contents.Dispose ();
		}
	}

	/// <summary>
	/// A text view for each string.
	/// </summary>
	public class TextListAdapter : BaseAdapter
	{
		readonly Activity activity;
		readonly System.Collections.Generic.List<string> texts;

		public TextListAdapter (Activity activity, System.Collections.Generic.List<string> texts)
		{
			this.activity = activity;
			this.texts = texts;
		}

		public override int Count => texts.Count;
		public override Java.Lang.Object GetItem (int position) => texts [position];
		/// <summary>
		/// Each item id is its position, so ids run from 0 to Count - 1.
		/// </summary>
		public override long GetItemId (int position) => position;
		public override View GetView (int position, View convertView, ViewGroup parent) => new TextView (activity) { Text = texts [position] };
	}

	/// <summary>
	/// Plays an issue's video over the reader: the stored file, or its source address.
	/// </summary>
	public class VideoPlayer
	{
		readonly Activity activity;
		VideoView video;

		public VideoPlayer (Activity activity, IServiceFactory factory)
		{
			this.activity = activity;
		}

		public bool IsShown => video != null;

		public void ShowVideo (string pathOrUrl)
		{
			// Any earlier video is removed first, so at most one VideoView from this player is in
			// the layout at a time.
			CloseVideo ();
			video = new VideoView (activity) { Id = Resource.Id.video_player };
			activity.FindViewById<ViewGroup> (Resource.Id.layout_container).AddView (video);
			video.SetMediaController (new MediaController (activity));
			video.SetVideoPath (pathOrUrl);
			// When playback reaches the end, the view is removed and IsShown becomes false without
			// any call from the host.
			video.Completion += (s, e) => CloseVideo ();
			video.Start ();
		}

		public void CloseVideo ()
		{
			// The field is cleared before the view is removed, so a second call (for example from
			// Completion after a manual close) finds null and does nothing.
			var playing = video;
			video = null;
			if (playing != null)
				(playing.Parent as ViewGroup)?.RemoveView (playing);
		}
	}
}
