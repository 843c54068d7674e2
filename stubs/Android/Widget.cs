// Stand-in for Android.Widget and Android.Webkit: text, buttons, images, bars, layouts, adapter views
// (which make a child view for every item of their adapter), toasts, video and web views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using StandIn;

namespace StandIn
{
	/// <summary>
	/// A view showing items the user can pick by position, as the device's item command does.
	/// </summary>
	public interface IItemsView
	{
		void ClickItem (int position);
	}
}

namespace Android.Widget
{
	public enum ToastLength { Short = 0, Long = 1 }
	public enum LayoutRules { AlignParentLeft = 9, AlignParentRight = 11, CenterInParent = 13, CenterVertical = 15 }

	public class Toast : Java.Lang.Object
	{
		readonly string text;
		Toast (string text) { this.text = text; }
		public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (text);
		public static Toast MakeText (Context context, int resId, ToastLength duration) => new Toast (context.GetString (resId));
		public void Show () { Device.Toast (text); }
	}

	public class TextView : View
	{
		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		public TextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public string Text { get; set; }
		public Typeface Typeface { get; set; }
		public float TextSize { get; set; }
		public Color CurrentTextColor { get; private set; }
		public void SetTextColor (Color color) { CurrentTextColor = color; }
		/// <summary>
		/// These four size setters do nothing in this stub, unlike Android, where they bound or fix
		/// the text view's size in pixels.
		/// </summary>
		public void SetMaxWidth (int pixels) { }
		public void SetMaxHeight (int pixels) { }
		public void SetWidth (int pixels) { }
		public void SetHeight (int pixels) { }
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Button (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		public Button (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class ToggleButton : Button
	{
		public ToggleButton (Context context, IAttributeSet attrs) : base (context, attrs) { Click += (s, e) => Checked = !Checked; }
		public bool Checked { get; set; }
	}

	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		public ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Drawable Drawable { get; private set; }
		public virtual void SetImageDrawable (Drawable drawable) { Drawable = drawable; }
		public void SetImageBitmap (Bitmap bitmap) { SetImageDrawable (bitmap == null ? null : new BitmapDrawable (bitmap)); }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// Progress takes any value here without clamping, unlike Android's ProgressBar, which
		/// keeps it between zero and Max; only SeekBar clamps.
		/// </summary>
		public virtual int Progress { get; set; }
		public int Max { get; set; } = 100;
	}

	public class SeekBar : ProgressBar
	{
		int progress;
		public SeekBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public override int Progress { get { return progress; } set { Move (value, false); } }

		/// <summary>
		/// Moves the thumb; the user's moves say so in FromUser.
		/// </summary>
		internal void Move (int value, bool fromUser)
		{
			progress = Math.Max (0, Math.Min (Max, value));
			// The event fires on every set, even when the clamped value is unchanged, unlike
			// Android, which reports only a change.
			ProgressChanged?.Invoke (this, new ProgressChangedEventArgs (this, progress, fromUser));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs (SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}
	}

	public class RatingBar : ProgressBar
	{
		float rating;
		public RatingBar (Context context) : base (context) { }
		public RatingBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;
		public float Rating { get { return rating; } set { Rate (value, false); } }

		internal void Rate (float value, bool fromUser)
		{
			// The rating is kept as given, without the clamping to the star count or rounding to
			// the step size that Android applies.
			rating = value;
			RatingBarChange?.Invoke (this, new RatingBarChangeEventArgs (this, value, fromUser));
		}

		public class RatingBarChangeEventArgs : EventArgs
		{
			public RatingBarChangeEventArgs (RatingBar ratingBar, float rating, bool fromUser) { RatingBar = ratingBar; Rating = rating; FromUser = fromUser; }
			public RatingBar RatingBar { get; }
			public float Rating { get; }
			public bool FromUser { get; }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		public LinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		internal override ViewGroup.LayoutParams GenerateLayoutParams (int width, int height) => new LayoutParams (width, height);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
			public float Weight { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public void SetHorizontalGravity (GravityFlags gravity) { }
		internal override ViewGroup.LayoutParams GenerateLayoutParams (int width, int height) => new LayoutParams (width, height);

		public new class LayoutParams : MarginLayoutParams
		{
			/// <summary>
			/// The rules are only collected here and place nothing, unlike Android, where they
			/// position the child in its RelativeLayout.
			/// </summary>
			readonly List<LayoutRules> rules = new List<LayoutRules> ();
			public LayoutParams (int width, int height) : base (width, height) { }
			public void AddRule (LayoutRules verb) { rules.Add (verb); }
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public interface IListAdapter
	{
		int Count { get; }
		View GetView (int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver (Action changed);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		event Action Changed;
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual void NotifyDataSetChanged () { Changed?.Invoke (); }
		public void RegisterDataSetObserver (Action changed) { Changed += changed; }
	}

	/// <summary>
	/// Shows a child view for every item of its adapter, made anew when the data changes.
	/// </summary>
	public class AdapterView : ViewGroup, IItemsView
	{
		IListAdapter adapter;
		public AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<ItemClickEventArgs> ItemClick;

		/// <summary>
		/// Every item is a child and nothing scrolls, so the first item is always the first shown.
		/// </summary>
		public int FirstVisiblePosition => 0;

		public IListAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				adapter?.RegisterDataSetObserver (() => { if (adapter == value) Fill (); });
				Fill ();
			}
		}

		void Fill ()
		{
			RemoveAllViews ();
			for (int i = 0; adapter != null && i < adapter.Count; i++)
				AddView (adapter.GetView (i, null, this));
		}

		public void ClickItem (int position)
		{
			// The position is passed as the id as well, where Android passes the adapter's item id
			// for that position.
			ItemClick?.Invoke (this, new ItemClickEventArgs (this, GetChildAt (position), position, position));
			GetChildAt (position)?.PerformClick ();
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public class ListView : AdapterView
	{
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class GridView : AdapterView
	{
		public GridView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class MediaController : FrameLayout
	{
		public MediaController (Context context) : base (context) { }
	}

	/// <summary>
	/// Plays nothing: it keeps the path it was given and completes when the user goes back.
	/// </summary>
	public class VideoView : View
	{
		public VideoView (Context context) : base (context) { }
		public VideoView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public string VideoPath { get; private set; }
		public bool IsPlaying { get; private set; }
		public event EventHandler Completion;
		public void SetMediaController (MediaController controller) { }
		public void SetVideoPath (string path) { VideoPath = path; }
		public void Start () { IsPlaying = true; }
		public void StopPlayback () { IsPlaying = false; Completion?.Invoke (this, EventArgs.Empty); }
	}
}

namespace Android.Webkit
{
	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageFinished (WebView view, string url) { }
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
	}

	/// <summary>
	/// Holds the page it was given (a URL, or HTML data) and the scripts run on it; it renders
	/// nothing.
	/// </summary>
	public class WebView : ViewGroup
	{
		WebViewClient client;
		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public WebSettings Settings { get; } = new WebSettings ();
		public string Url { get; private set; }
		public string Data { get; private set; }
		public List<string> Scripts { get; } = new List<string> ();
		public void SetWebViewClient (WebViewClient webViewClient) { client = webViewClient; }
		public void LoadUrl (string url) { Url = url; Data = null; Scripts.Clear (); Loaded (); }
		public void LoadData (string data, string mimeType, string encoding) { Url = "about:blank"; Data = data; Scripts.Clear (); Loaded (); }
		/// <summary>
		/// The script is recorded but never run, and the callback is never called, unlike Android,
		/// which runs the script in the page and passes its result to the callback.
		/// </summary>
		public void EvaluateJavascript (string script, IValueCallback resultCallback) { Scripts.Add (script); }
		void Loaded () { var c = client; Device.Post (() => c?.OnPageFinished (this, Url)); }
	}

	public interface IValueCallback { }
}
