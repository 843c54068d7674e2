/*
 * Abstract LinearLayout base for title list rows, giving subclasses a shared router and helpers
 * that read from the hosting Context. The four constructors pass straight to LinearLayout; the
 * IntPtr/JniHandleOwnership one lets the Android runtime wrap an existing Java view. Init and
 * SetModel are empty virtual hooks for subclasses to fill.
 */
using System;
using System.Text;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Android.Support.V4.App;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Presentation
{	
	public abstract class TitlesListItemBase : LinearLayout,IRouterActivity
	{
		/// <summary>
		/// Uses an as-cast, so this is null if the app router is not an MWRouterMonoDroid.
		/// </summary>
		public MWRouterMonoDroid AppRouter{get{
			return TorritixApp.AppRouter as MWRouterMonoDroid;
		}}
		
		public TitlesListItemBase (Context context) : 			
		base (context)
		{
			
		}
		
		public TitlesListItemBase (Context context, IAttributeSet attrs) : 			
		base (context, attrs)
		{
			
		}
		
		public TitlesListItemBase (Context context, IAttributeSet attrs, int defStyle) : 			
		base (context, attrs, defStyle)
		{			
		}

		public TitlesListItemBase(IntPtr javaReference, JniHandleOwnership transfer) : 
		base (javaReference, transfer)
		{
			
		}

		public virtual void Init ()
		{
			
		}
		
		public virtual void SetModel (IViewModel model)
		{
			
		}
		
		public string GetString (int id)
		{
			return this.Context.GetString (id);
		}
		
		public FragmentActivity GetContext ()
		{
			// Null when the view was inflated under a Context that is not a FragmentActivity.
			return this.Context as FragmentActivity;
		}
	}
}
