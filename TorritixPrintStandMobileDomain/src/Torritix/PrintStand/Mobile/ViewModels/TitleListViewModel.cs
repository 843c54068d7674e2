/*
 * Holds a list of title view models loaded from the publication service for the configured app,
 * and exposes a cached, optionally filtered view of it. The refresh methods replace the backing
 * list and clear the cache, and Items rebuilds the cache lazily on its next read. The async
 * refresh fetches on a background task, then clears IsRefreshing and raises PropertyChanged for
 * Items back on the calling thread.
 */
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ValvoLin.Android.Threading;
using Console = System.Console;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	public class TitleListViewModel  : IRefreshableViewModel, IViewModelWithInitializer
	{
		private bool filterEnabled;
		private string filter;
		List<TitleViewModel> cachedItems;
		
		public event PropertyChangedEventHandler PropertyChanged;
		public void SendPropertyChanged(string propName) {
			if (PropertyChanged != null) {
				PropertyChanged (this, new PropertyChangedEventArgs (propName));
			}
		}

		private bool isInitialized = false;





		public IServiceFactory Factory { get; private set; }
		public bool FilterEnabled {
			get { return filterEnabled;}
			set {
				if (filterEnabled != value) {
					filterEnabled = value;
					ClearCache ();
				}
			}
		}
		public string Filter {
			get { return filter;}
			set {
				if (filter != value) {
					filter = value;
					ClearCache ();
				}
			}
		}
		void ClearCache ()
		{
			cachedItems = null;
		}

		public bool IsRefreshing {get; private set;}

		List<TitleViewModel> items = new List<TitleViewModel>();
		public List<TitleViewModel> Items {
			get {
				if (cachedItems != null)
					return cachedItems;

				// Filtering applies only when enabled and the text is non-empty, as a
				// case-insensitive substring match, so Filter "ab" keeps "Tab Weekly"; otherwise
				// the cache is the backing list itself, not a copy.
				if (FilterEnabled && !String.IsNullOrEmpty (Filter)) {
					cachedItems = items.FindAll (p => p.TitleName.ToLower ().Contains (Filter.ToLower ()));
				} else {
					cachedItems = items;
				}
				return cachedItems;
			}
			set { items = value; ClearCache(); }
		}

		/// <summary>
		/// Searches the filtered Items, so a title that exists but is filtered out gives -1.
		/// </summary>
		public int IndexOfItemWithId(int titleId) {
			var title = Items.FirstOrDefault (p => p.Title.Id == titleId);
			if (title != null) {
				return Items.IndexOf (title);
			}
			return -1;
		}

		public TitleListViewModel(IServiceFactory factory) {
			this.Factory = factory;
			// The filter text starts null, so this has no visible effect until Filter is set.
			this.FilterEnabled = true;
		}

		public Task RefreshItemsAsync(int limit = -1, int offset = 0) {
			// Set on the caller's thread before the task starts, so a reader sees it at once.
			this.IsRefreshing = true;
			return Task.Factory.StartNew (() => {
				return RefreshItemsWithChangeCheck(limit, offset);
			}).ContinueOnCurrentThread ((r) => {
				this.IsRefreshing = false;
				// The check always returns true, so Items is always announced; a failed fetch
				// throws here, after the refresh has ended.
				if (r.Result) {
					SendPropertyChanged("Items");
				}
			});
		}
		
		/// <summary>
		/// Runs on the caller's thread and raises no PropertyChanged, so listeners must reread
		/// Items themselves.
		/// </summary>
		public void RefreshItems(int limit = -1, int offset = 0) {
			this.RefreshItemsWithChangeCheck(limit, offset);
		}

		public TitleGridCellType CellTypeForItemAt(int index) {
			// Sizes come from the unfiltered count: 25 items give Small, 15 give Medium, and 5
			// give Big, or Medium while a filter is active.
			var filterOn = FilterEnabled && !String.IsNullOrEmpty(Filter);
			var isBig = items.Count > 20;
			var isMedium = !isBig && items.Count > 10;
			var isSmall = !isMedium && !isBig;

			if (filterOn && isSmall) return TitleGridCellType.Medium;
			if (isBig) return TitleGridCellType.Small;
			if (isMedium) return TitleGridCellType.Medium;
			return TitleGridCellType.Big;
		}

		public bool RefreshItemsWithChangeCheck(int limit = -1, int offset = 0) {
			TorritixConfiguration config = Factory.Configuration.GetConfig ();
			var items = Factory.Publications.ForApp (config.ApplicationIdentifier, getSubPubs: false, includeArchivedIssues: false);

			// A new list takes the old one's place, so a list the UI is reading is never changed
			// under it; the cache is cleared because it points at the old list.
			this.items = items.ConvertAll (title => {
				return new TitleViewModel(Factory, title);
			});
			ClearCache();

			return true;
		}

		/// <summary>
		/// Only sets the flag; the IsInitialized setter can clear it again.
		/// </summary>
		public void Initialize() {
			if (!isInitialized) {
				isInitialized = true;
			}
		}

		public bool IsInitialized {
			get { return isInitialized; }
			set { isInitialized = value; }
		}
	}
}
