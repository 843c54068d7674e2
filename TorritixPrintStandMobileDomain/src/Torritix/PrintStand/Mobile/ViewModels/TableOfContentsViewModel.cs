/*
 * Builds an issue's table of contents from its downloaded contents JSON file and reports the
 * reader's pick. Create is the only member that sets Issue and TocList, so instances are meant to
 * come from it. Setting SelectedToc raises PropertyChanged, and Dispose drops every handler, so
 * later picks notify no one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// An issue's contents, from its downloaded contents file; picking an entry sets SelectedToc.
	/// </summary>
	public class TableOfContentsViewModel : INotifyPropertyChanged, IDisposable
	{
		int selectedToc;

		public static TableOfContentsViewModel Create (IServiceFactory factory, Issue issue)
		{
			var path = factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Contents, 1);
			// A missing contents file gives an empty list, not null, so a view can bind TocList
			// without a check.
			return new TableOfContentsViewModel {
				Issue = issue,
				TocList = File.Exists (path) ? JsonConvert.DeserializeObject<List<TableOfContentsItem>> (File.ReadAllText (path)) : new List<TableOfContentsItem> (),
			};
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public Issue Issue { get; private set; }
		public List<TableOfContentsItem> TocList { get; private set; }
		public bool Visible { get; set; }

		/// <summary>
		/// The id of the picked entry.
		/// </summary>
		public int SelectedToc {
			get { return selectedToc; }
			set {
				selectedToc = value;
				PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("SelectedToc"));
			}
		}

		public void Dispose ()
		{
			PropertyChanged = null;
		}
	}
}
