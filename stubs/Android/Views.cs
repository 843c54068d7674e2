// Stand-in for Android.Views: views and view groups as plain objects in a tree, menus, the layout
// inflater that builds views from the app's layout XML, and the input events the device sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using StandIn;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	[Flags] public enum GravityFlags { Left = 3, Right = 5, Center = 17 }
	public enum FocusSearchDirection { Down = 130 }
	public enum TextAlignment { Center = 4 }
	public enum Keycode { Back = 4 }
	public enum KeyEventActions { Down = 0, Up = 1 }
	public enum MotionEventActions { Down = 0, Up = 1 }
	[Flags] public enum WindowManagerFlags { Fullscreen = 1024, ForceNotFullscreen = 2048 }
	[Flags] public enum SoftInput { AdjustPan = 32 }

	public interface IViewParent { }

	public class View : Java.Lang.Object
	{
		ViewStates visibility;

		public View (Context context) { Context = context; }
		public View (Context context, IAttributeSet attrs) : this (context) { }
		public View (Context context, IAttributeSet attrs, int defStyle) : this (context) { }
		public View (IntPtr javaReference, JniHandleOwnership transfer) { }

		public Context Context { get; }
		public int Id { get; set; }
		public IViewParent Parent { get; internal set; }
		public Java.Lang.Object Tag { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Focusable { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Drawable Background { get; set; }
		public float Alpha { get; set; } = 1;
		/// <summary>
		/// Taken from the layout params, so match_parent, wrap_content and unset sizes give 0;
		/// Android returns the size measured in the last layout pass.
		/// </summary>
		public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
		public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
		public float GetX () => x;
		public float GetY () => y;
		public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver ();

		float x, y;

		public virtual ViewStates Visibility {
			get { return visibility; }
			set { visibility = value; }
		}

		/// <summary>
		/// Shown when it and all its parents are visible and it is on screen.
		/// </summary>
		public bool IsShown {
			get {
				if (Visibility != ViewStates.Visible)
					return false;
				if (Parent is View parent)
					return parent.IsShown;
				return Device.IsOnScreen (this);
			}
		}

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		public void SetX (float value) { x = value; }
		public void SetY (float value) { y = value; }
		public void SetBackgroundColor (Color color) { Background = new ColorDrawable (color); }
		/// <summary>
		/// Padding is ignored; Android stores it and uses it in measuring and drawing.
		/// </summary>
		public void SetPadding (int left, int top, int right, int bottom) { }
		public void SetPaddingRelative (int start, int top, int end, int bottom) { }
		public void SetWillNotDraw (bool willNotDraw) { }
		public void SetWillNotCacheDrawing (bool willNotCacheDrawing) { }
		public void DestroyDrawingCache () { }
		public virtual void Invalidate () { }
		/// <summary>
		/// Always true; Android returns false when the view cannot take focus.
		/// </summary>
		public bool RequestFocus (FocusSearchDirection direction) => true;

		public void BringToFront ()
		{
			if (Parent is ViewGroup group) {
				group.RemoveView (this);
				group.AddView (this);
			}
		}

		public void StartAnimation (Animations.Animation animation)
		{
			// No frames run and Duration is ignored: the end event is simply posted; Android
			// animates over the duration first.
			Device.Post (() => animation.End (this));
		}

		public bool PerformClick ()
		{
			Click?.Invoke (this, EventArgs.Empty);
			return Click != null;
		}

		public virtual bool OnTouchEvent (MotionEvent e) => false;

		/// <summary>
		/// A tap at (x, y) in the view: the touch goes to Touch handlers, then OnTouchEvent, then
		/// it clicks.
		/// </summary>
		internal void Tap (float x, float y)
		{
			foreach (var action in new [] { MotionEventActions.Down, MotionEventActions.Up }) {
				var e = new MotionEvent (action, x, y);
				var args = new TouchEventArgs (true, e);
				Touch?.Invoke (this, args);
				if (Touch == null || !args.Handled)
					OnTouchEvent (e);
			}
			// Clicks even when a Touch handler handled the events or the view is disabled; on
			// Android a handled touch or a disabled view produces no click.
			PerformClick ();
		}

		internal void RaiseLayoutChange () { LayoutChange?.Invoke (this, new LayoutChangeEventArgs ()); }

		public virtual View FindViewById (int id) => Id == id ? this : null;
		public T FindViewById<T> (int id) where T : View => (T)FindViewById (id);

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class LayoutChangeEventArgs : EventArgs { }
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		public ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public int ChildCount => children.Count;
		internal IReadOnlyList<View> Children => children;
		public View GetChildAt (int index) => index >= 0 && index < children.Count ? children [index] : null;

		public virtual void AddView (View child) { AddView (child, -1); }
		public void AddView (View child, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView (child); }

		public void AddView (View child, int index)
		{
			(child.Parent as ViewGroup)?.RemoveView (child);
			children.Insert (index < 0 ? children.Count : index, child);
			child.Parent = this;
		}

		public void RemoveView (View child)
		{
			if (children.Remove (child))
				child.Parent = null;
		}

		public void RemoveAllViews ()
		{
			foreach (var child in children)
				child.Parent = null;
			children.Clear ();
		}

		public void ClearDisappearingChildren () { }
		public void AddChildrenForAccessibility (IList<View> outChildren) { }
		public void SetAddStatesFromChildren (bool addsStates) { }

		public override View FindViewById (int id)
		{
			return base.FindViewById (id) ?? children.Select (c => c.FindViewById (id)).FirstOrDefault (v => v != null);
		}

		/// <summary>
		/// The layout params this group gives a child inflated into it.
		/// </summary>
		internal virtual LayoutParams GenerateLayoutParams (int width, int height) => new MarginLayoutParams (width, height);

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public int LeftMargin { get; set; }
		}
	}

	public class MotionEvent : Java.Lang.Object
	{
		readonly float x, y;
		public MotionEvent (MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }
		public MotionEventActions Action { get; }
		public float GetX () => x;
		public float GetY () => y;
		public float RawX => x;
		public float RawY => y;
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public class Window : Java.Lang.Object
	{
		public WindowManagerFlags Flags { get; private set; }
		public void AddFlags (WindowManagerFlags flags) { Flags |= flags; }
		public void ClearFlags (WindowManagerFlags flags) { Flags &= ~flags; }
		public void SetSoftInputMode (SoftInput mode) { }
	}

	public class ViewTreeObserver : Java.Lang.Object
	{
		readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener> ();
		/// <summary>
		/// Listeners are stored but this class never calls them; Android calls OnGlobalLayout after
		/// each layout pass.
		/// </summary>
		public void AddOnGlobalLayoutListener (IOnGlobalLayoutListener listener) { listeners.Add (listener); }
		public void RemoveGlobalOnLayoutListener (IOnGlobalLayoutListener listener) { listeners.Remove (listener); }

		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout ();
		}
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		string Title { get; }
		View ActionView { get; }
		bool IsVisible { get; }
		IMenuItem SetVisible (bool visible);
	}

	public interface IMenu
	{
		IMenuItem FindItem (int id);
		int Size ();
		IMenuItem GetItem (int index);
	}

	/// <summary>
	/// An options menu: its items in order, each with an optional action view.
	/// </summary>
	public class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<Item> Items = new List<Item> ();

		public IMenuItem FindItem (int id) => Items.FirstOrDefault (i => i.ItemId == id);
		public int Size () => Items.Count;
		public IMenuItem GetItem (int index) => Items [index];

		internal class Item : Java.Lang.Object, IMenuItem
		{
			public int ItemId { get; set; }
			public string Title { get; set; }
			public View ActionView { get; set; }
			public bool IsVisible { get; set; } = true;
			public IMenuItem SetVisible (bool visible) { IsVisible = visible; return this; }
		}
	}

	/// <summary>
	/// Reads menu XML: each item's id, title and action view class.
	/// </summary>
	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		public MenuInflater (Context context) { this.context = context; }

		public void Inflate (int menuRes, IMenu menu)
		{
			foreach (var item in Device.ReadResource ("menu", menuRes).Root.Elements ("item")) {
				var actionClass = LayoutInflater.Attr (item, "actionViewClass");
				var id = LayoutInflater.IdOf (item);
				var actionView = actionClass == null ? null : (View)Activator.CreateInstance (LayoutInflater.ViewType (actionClass), context);
				if (actionView != null)
					actionView.Id = id;
				((Menu)menu).Items.Add (new Menu.Item { ItemId = id, Title = Device.Text (LayoutInflater.Attr (item, "title")), ActionView = actionView });
			}
		}
	}

	/// <summary>
	/// Builds views from the app's layout XML: Android tags, and custom views by their registered
	/// Java name or class name; ids come from the app's Resource.Id. A fragment tag adds its
	/// fragment to the activity.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> ();
		readonly Context context;

		public LayoutInflater (Context context) { this.context = context; }

		public static LayoutInflater From (Context context) => new LayoutInflater (context);

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Build (Device.ReadResource ("layout", resource).Root);
			if (root != null && attachToRoot) {
				root.AddView (view);
				return root;
			}
			return view;
		}

		internal static string Attr (XElement element, string name)
		{
			return element.Attributes ().FirstOrDefault (a => a.Name.LocalName == name)?.Value;
		}

		/// <summary>
		/// A layout size: match_parent, wrap_content (the default) or dp, in pixels.
		/// </summary>
		static int Size (string size)
		{
			// Only match_parent, fill_parent and whole dp values are read; other values and a
			// missing size give wrap_content, where Android requires layout_width and
			// layout_height. The dp size is truncated: 7dp at density 1.5 gives 10, while Android
			// rounds to 11.
			if (size == "match_parent" || size == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			return size != null && size.EndsWith ("dp") ? (int)(int.Parse (size.Replace ("dp", "")) * Device.Metrics.Density) : ViewGroup.LayoutParams.WrapContent;
		}

		internal static int IdOf (XElement element)
		{
			var id = Attr (element, "id");
			return id == null ? 0 : Device.ResourceId ("Id", id.Substring (id.IndexOf ('/') + 1));
		}

		internal static Type ViewType (string tag)
		{
			lock (types) {
				if (!types.TryGetValue (tag, out var type)) {
					var all = AppDomain.CurrentDomain.GetAssemblies ().SelectMany (a => a.GetTypes ()).Where (t => typeof (View).IsAssignableFrom (t) || typeof (Android.Support.V4.App.Fragment).IsAssignableFrom (t));
					type = all.FirstOrDefault (t => t.GetCustomAttribute<RegisterAttribute> ()?.Name == tag || t.FullName == tag
						|| (!tag.Contains (".") && t.Name == tag && t.Namespace.StartsWith ("Android.")));
					types [tag] = type ?? throw new InvalidOperationException ("Error inflating class " + tag);
				}
				return type;
			}
		}

		View Build (XElement element)
		{
			if (element.Name.LocalName == "fragment") {
				// Only the name attribute picks the fragment class; Android also accepts a class
				// attribute.
				var fragment = (Android.Support.V4.App.Fragment)Activator.CreateInstance (ViewType (Attr (element, "name")));
				return ((Android.Support.V4.App.FragmentActivity)context).SupportFragmentManager.Attach (fragment, IdOf (element), null, null);
			}
			var view = (View)Activator.CreateInstance (ViewType (element.Name.LocalName), context, new AttributeSet (element));
			view.Id = IdOf (element);
			var visibility = Attr (element, "visibility");
			if (visibility != null)
				view.Visibility = (ViewStates)Enum.Parse (typeof (ViewStates), visibility, true);
			var text = Attr (element, "text");
			if (text != null && view is Android.Widget.TextView textView)
				textView.Text = Device.Text (text);
			foreach (var child in element.Elements ()) {
				var childView = Build (child);
				// Only width and height reach the layout params; margin, weight and gravity
				// attributes, which Android applies, are ignored.
				childView.LayoutParameters = ((ViewGroup)view).GenerateLayoutParams (Size (Attr (child, "layout_width")), Size (Attr (child, "layout_height")));
				((ViewGroup)view).AddView (childView);
			}
			return view;
		}
	}
}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public bool FillAfter { get; set; }
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		internal void End (View view) { AnimationEnd?.Invoke (this, new AnimationEndEventArgs ()); }
		public class AnimationEndEventArgs : EventArgs { }
	}

	public class TranslateAnimation : Animation
	{
		/// <summary>
		/// The deltas are discarded, so nothing moves; on Android the view is drawn shifted along
		/// them.
		/// </summary>
		public TranslateAnimation (float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
	}
}

namespace Android.Util
{
	/// <summary>
	/// The attributes of an inflated view's XML element.
	/// </summary>
	public interface IAttributeSet { }

	class AttributeSet : Java.Lang.Object, IAttributeSet
	{
		public AttributeSet (XElement element) { Element = element; }
		public XElement Element { get; }
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; internal set; }
		public int HeightPixels { get; internal set; }
		public float Density { get; internal set; }
		public DisplayMetricsDensity DensityDpi { get; internal set; }
	}

	public enum DisplayMetricsDensity { Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480 }

	public static class Log
	{
		public static int Info (string tag, string msg) { Device.Log ("I", tag, msg); return 0; }
		public static int Verbose (string tag, string msg) { Device.Log ("V", tag, msg); return 0; }
	}
}
