using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Shared;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// A PDF of an issue being read: the downloaded issue, or its preview pages.
	/// </summary>
	public class PdfViewModel : IViewModel, INotifyPropertyChanged
	{
		int currentPage;
		Dictionary<string, string> articles;

		public PdfViewModel (IServiceFactory factory, Issue issue, IssueFileItemTypes file = IssueFileItemTypes.Pdf, int page = 1)
		{
			Factory = factory;
			Issue = issue;
			FilePath = factory.Storage.GetIssueItemPath (issue, file, 1);
			currentPage = page;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public IServiceFactory Factory { get; }
		public Issue Issue { get; }
		public string FilePath { get; }
		public bool HasBookmarkOnPage { get; private set; }
		public bool IsPreviewPagesEnabled => Issue.HasPreview;
		public int CurrentPage => currentPage;

		/// <summary>
		/// Moves to a page; PropertyChanged names CurrentPage with the given sender, so the view
		/// that made the change can leave itself out.
		/// </summary>
		public void ChangePage (object sender, int page)
		{
			currentPage = page;
			PropertyChanged?.Invoke (sender, new PropertyChangedEventArgs ("CurrentPage"));
			UpdateBookmarOnPageAsync (page);
		}

		/// <summary>
		/// Reads the article texts of the downloaded issue.
		/// </summary>
		public void Open ()
		{
			var path = Factory.Storage.GetIssueItemPath (Issue, IssueFileItemTypes.ArticleText, 1);
			articles = File.Exists (path) ? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (path)) : new Dictionary<string, string> ();
		}

		public bool HasTextViewOnPage (int page)
		{
			return articles != null && articles.ContainsKey (page.ToString ());
		}

		/// <summary>
		/// Looks up whether the page has a bookmark, then raises HasBookmarkOnPage.
		/// </summary>
		public Task UpdateBookmarOnPageAsync (int page)
		{
			return Task.Factory.StartNew (() => {
				HasBookmarkOnPage = Factory.Bookmarks.GetBookmarksByIssueAndPage (Issue.Id, page).Count > 0;
				PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("HasBookmarkOnPage"));
			});
		}

		/// <summary>
		/// Bookmarks the current page, or removes its bookmarks.
		/// </summary>
		public void ToggleBookmarkOnCurrentPage ()
		{
			var bookmarks = Factory.Bookmarks.GetBookmarksByIssueAndPage (Issue.Id, CurrentPage);
			if (bookmarks.Count == 0)
				Factory.Bookmarks.Save (new Bookmark { Date = DateTime.Now, IssueId = Issue.Id, PageNumber = CurrentPage, BookmarkName = Issue.Title });
			bookmarks.ForEach (Factory.Bookmarks.Delete);
			UpdateBookmarOnPageAsync (CurrentPage);
		}

		public Task<List<Annotation>> GetAnnotationsForCurrentPage (int page)
		{
			return Task.Factory.StartNew (() => Factory.Issues.GetAnnotations (Issue, page));
		}
	}

	public class WebViewModel : IViewModel
	{
		public string Url { get; set; }
		public bool ShowsBrowseOutsideButton { get; set; }
	}
}
