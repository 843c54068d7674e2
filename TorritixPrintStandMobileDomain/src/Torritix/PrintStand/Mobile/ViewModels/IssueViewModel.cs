using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// One issue as the grid and its featured row show it, with its download actions.
	/// </summary>
	public class IssueViewModel : IViewModel, INotifyPropertyChanged
	{
		Publication publication;
		ItemPaymentViewModel selectedPaymentModel;
		bool isIssueDownloading;

		public IssueViewModel (Issue issue, Publication publication, IServiceFactory factory, bool isSelectable)
		{
			Issue = issue;
			this.publication = publication;
			Factory = factory;
			IsSelectable = isSelectable;
		}

		public IssueViewModel (Issue issue, IServiceFactory factory, bool isSelectable) : this (issue, null, factory, isSelectable)
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		void SendPropertyChanged (string name)
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (name));
		}

		public Issue Issue { get; }
		public IServiceFactory Factory { get; }
		public IssueGridViewStyle Style => IssueGridViewStyle.Default;
		public bool IsSelectable { get; }
		public bool IsSelected { get; set; }
		public bool IsFirstTimeDownload { get; set; }

		/// <summary>
		/// The last answer of ShouldShowGreenIndicationCircleAsync; null before the first.
		/// </summary>
		public bool? ShowGreenIndicationCircle { get; private set; }

		public Publication Publication => publication ?? (publication = Factory.Publications.ById (Issue.PublicationId));
		public string TitleName => Publication?.Name;
		public string DescriptionTrimmed => Issue.Description?.Trim ();
		public string ContentSizeText => Issue.Size < 1048576 ? string.Format ("{0:0.0} KB", Issue.Size / 1024.0) : string.Format ("{0:0.0} MB", Issue.Size / 1048576.0);
		public string HasMediaTitle => Issue.HasMedia ? "Yes" : "No";
		public string PublishedDate => Issue.PublishedDate.ToString ("d MMM yyyy");
		public string PublisherTitle => Issue.Publisher;
		public string PublisherUrl => Issue.PublisherUrl;
		public bool IsTocEnabled => Issue.HasTableOfContents;
		public bool IsPreviewEnabled => Issue.HasPreview;
		public bool HasMedia => Issue.HasMedia;

		public bool IsDownloaded => Issue.DownloadedVersion != null;

		/// <summary>
		/// A downloaded copy older than the catalog's version needs an update.
		/// </summary>
		public bool IsUpdateNeeded => IsDownloaded && Issue.DownloadedVersion.ToVersionNumber () < Issue.Version.ToVersionNumber ();

		public string CoverImagePath => Factory.Storage.GetIssueItemPath (Issue, IssueFileItemTypes.CoverImage, 1);
		public string CoverThumbnailPath => Factory.Storage.GetIssueItemPath (Issue, IssueFileItemTypes.Thumbnail, 1);
		public bool IsCoverDownloaded => File.Exists (CoverImagePath);
		public bool IsThumbnailCoverDownloaded => File.Exists (CoverThumbnailPath);

		/// <summary>
		/// Downloads the cover; CDN.DownloadPreviewItemFinished tells when it is there.
		/// </summary>
		public void RequestCoverDownload ()
		{
			Factory.CDN.DownloadPreviewItem (Issue, IssueFileItemTypes.CoverImage);
		}

		/// <summary>
		/// Downloads the thumbnail; CDN.DownloadIssueThumbnailFinished tells when it is there.
		/// </summary>
		public void RequestCoverThumbnailDownload ()
		{
			Factory.CDN.DownloadIssueThumbnail (Issue, IssueFileItemTypes.Thumbnail);
		}

		/// <summary>
		/// The green circle marks a downloaded issue.
		/// </summary>
		public Task<bool> ShouldShowGreenIndicationCircleAsync ()
		{
			return Task.Factory.StartNew (() => (ShowGreenIndicationCircle = Factory.Issues.ById (Issue.Id)?.DownloadedVersion != null).Value);
		}

		public ItemPaymentViewModel SelectedPaymentModel {
			get { return selectedPaymentModel; }
			set {
				selectedPaymentModel = value;
				SendPropertyChanged ("SelectedPaymentModel");
			}
		}

		public bool IsIssueDownloading {
			get { return isIssueDownloading; }
			set {
				isIssueDownloading = value;
				SendPropertyChanged ("IsIssueDownloading");
			}
		}

		/// <summary>
		/// The percentage a running download has reached.
		/// </summary>
		public int InitialProgress => Factory.CDN.Progress (Issue);

		public void SetDownloadStatus ()
		{
			IsIssueDownloading = Factory.CDN.IsDownloading (Issue);
		}

		public void DownloadFullIssue (ItemPaymentViewModel paymentModel, bool includeMedia)
		{
			Factory.CDN.DownloadFullIssue (Issue, includeMedia);
			IsIssueDownloading = true;
		}

		public void CancelFullIssueDownload ()
		{
			Factory.CDN.CancelFullIssueDownload (Issue);
		}

		/// <summary>
		/// Removes the downloaded copy, so the issue must be downloaded again.
		/// </summary>
		public void DeleteIssueContents ()
		{
			Factory.Storage.DeleteContents (Issue);
			Issue.DownloadedVersion = null;
			Factory.Issues.Save (Issue);
		}

		/// <summary>
		/// The size of the issue's files on the server.
		/// </summary>
		public Task<string> GetContentSizeAsync ()
		{
			return Task.FromResult (ContentSizeText);
		}
	}
}
