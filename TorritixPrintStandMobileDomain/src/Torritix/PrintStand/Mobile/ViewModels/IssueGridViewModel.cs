using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// The issues of a title, newest first. Without a filter the grid shows them from Offset on,
	/// the newest being featured apart; a filter shows all whose title matches.
	/// </summary>
	public class IssueGridViewModel : IRefreshableViewModel, INotifyPropertyChanged, IDisposable
	{
		List<IssueViewModel> issues = new List<IssueViewModel> ();
		bool filterEnabled;
		string filter;

		public IssueGridViewModel (IServiceFactory factory, Publication title)
		{
			Factory = factory;
			Title = title;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		void SendPropertyChanged (string name)
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (name));
		}

		public IServiceFactory Factory { get; }
		public Publication Title { get; }
		public bool IsMutltiTitle { get; set; }
		public int Offset { get; set; }
		public int ItemsCount => issues.Count;
		public IssueViewModel LastIssue => issues.FirstOrDefault ();
		public bool DisplaysLastIssue => LastIssue != null;

		public bool FilterEnabled {
			get { return filterEnabled; }
			set {
				filterEnabled = value;
				SendPropertyChanged ("Filter");
			}
		}

		/// <summary>
		/// Setting a filter turns filtering on.
		/// </summary>
		public string Filter {
			get { return filter; }
			set {
				filter = value;
				FilterEnabled = true;
			}
		}

		public List<IssueViewModel> IssueVMS {
			get {
				if (FilterEnabled && !string.IsNullOrEmpty (Filter))
					return issues.FindAll (i => i.Issue.Title.ToLower ().Contains (Filter.ToLower ()));
				return issues.Skip (Offset).ToList ();
			}
		}

		/// <summary>
		/// Reloads the title's issues off the UI thread, then raises IssueVMS.
		/// </summary>
		public Task RefreshItemsAsync (int limit = -1, int offset = 0)
		{
			return Task.Factory.StartNew (() => {
				var all = Factory.Issues.ForPublication (Title.Id).Skip (offset);
				issues = (limit < 0 ? all : all.Take (limit)).Select (i => new IssueViewModel (i, Title, Factory, true)).ToList ();
				SendPropertyChanged ("IssueVMS");
			});
		}

		public void Dispose ()
		{
			PropertyChanged = null;
		}
	}
}
