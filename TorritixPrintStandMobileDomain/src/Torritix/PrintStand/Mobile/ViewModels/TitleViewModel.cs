using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// One title of the title list; its cover is its newest issue's.
	/// </summary>
	public class TitleViewModel : IViewModel
	{
		List<Issue> issues;

		public TitleViewModel (IServiceFactory factory, Publication title)
		{
			Factory = factory;
			Title = title;
		}

		public IServiceFactory Factory { get; private set; }
		public Publication Title { get; private set; }
		public string TitleName => Title.Name;
		public string TitleDescription => Title.Description;

		/// <summary>
		/// The title's issues, newest first, read once.
		/// </summary>
		List<Issue> Issues => issues ?? (issues = Factory.Issues.ForPublication (Title.Id));

		public Issue LastIssue => Issues.FirstOrDefault ();

		public string IssuesCountLabel => Issues.Count == 1 ? "1 issue" : Issues.Count + " issues";

		public string LastPublishedDateLabel => LastIssue == null ? "" : "Last published " + LastIssue.PublishedDate.ToString ("d MMM yyyy");

		public string CoverImagePath => Factory.Storage.GetIssueItemPath (LastIssue, IssueFileItemTypes.CoverImage, 1);

		public bool IsCoverDownloaded => LastIssue != null && File.Exists (CoverImagePath);

		/// <summary>
		/// Downloads the cover; DownloadIssueThumbnailFinished tells when it is there.
		/// </summary>
		public void RequestCoverDownload ()
		{
			if (LastIssue != null)
				Factory.CDN.DownloadIssueThumbnail (LastIssue, IssueFileItemTypes.CoverImage);
		}
	}
}
