// Stand-in for EcoGallery: a horizontal gallery of its adapter's items, with selection and clicks.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using StandIn;

namespace US.Feras.Ecogallery
{
	public class EcoGalleryAdapterView : ViewGroup
	{
		public EcoGalleryAdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (int position) { P2 = position; }
			public int P2 { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs (int position) { P2 = position; }
			public int P2 { get; }
		}
	}

	public class EcoGallery : EcoGalleryAdapterView, IItemsView
	{
		BaseAdapter adapter;

		public EcoGallery (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		/// <summary>
		/// Shows a view for each item of the adapter.
		/// </summary>
		public BaseAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				RemoveAllViews ();
				for (int i = 0; adapter != null && i < adapter.Count; i++)
					AddView (adapter.GetView (i, null, this));
			}
		}

		/// <summary>
		/// The spacing is ignored in this stub, unlike EcoGallery, which sets the gap between
		/// items.
		/// </summary>
		public void SetSpacing (int spacing) { }

		public void SetSelection (int position)
		{
			ItemSelected?.Invoke (this, new ItemSelectedEventArgs (position));
		}

		public void ClickItem (int position)
		{
			SetSelection (position);
			ItemClick?.Invoke (this, new ItemClickEventArgs (position));
		}
	}
}
