using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Shared;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ItemDownloadProgressChangedEventArgs : ProgressChangedEventArgs
	{
		public ItemDownloadProgressChangedEventArgs (int progressPercentage, object userState) : base (progressPercentage, userState)
		{
		}
	}

	/// <summary>
	/// Downloads issue files from the content server into storage. Each event carries an
	/// IssueCDNToken as UserState and is raised on the thread the download ended on.
	/// </summary>
	public class CDNService
	{
		readonly ServiceFactory factory;
		readonly Dictionary<int, CancellationTokenSource> downloads = new Dictionary<int, CancellationTokenSource> ();
		readonly Dictionary<int, int> progress = new Dictionary<int, int> ();

		public event AsyncCompletedEventHandler DownloadIssueThumbnailFinished;
		public event AsyncCompletedEventHandler DownloadPreviewItemFinished;
		public event AsyncCompletedEventHandler DownloadFullIssueFinished;
		public event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadFullIssueProgressChanged;

		public CDNService (ServiceFactory factory)
		{
			this.factory = factory;
		}

		/// <summary>
		/// Downloads a cover or thumbnail, then raises DownloadIssueThumbnailFinished.
		/// </summary>
		public Task DownloadIssueThumbnail (Issue issue, IssueFileItemTypes type)
		{
			return DownloadItem (issue, type, () => DownloadIssueThumbnailFinished);
		}

		/// <summary>
		/// Downloads the cover or preview pages shown before the issue is downloaded, then raises
		/// DownloadPreviewItemFinished.
		/// </summary>
		public Task DownloadPreviewItem (Issue issue, IssueFileItemTypes type)
		{
			return DownloadItem (issue, type, () => DownloadPreviewItemFinished);
		}

		Task DownloadItem (Issue issue, IssueFileItemTypes type, Func<AsyncCompletedEventHandler> finished)
		{
			var token = new IssueCDNToken { Issue = issue, ItemType = type };
			return Fetch (StorageService.ItemName (issue, type), CancellationToken.None, null)
				.ContinueWith (t => finished ()?.Invoke (this, new AsyncCompletedEventArgs (t.Exception?.InnerException, false, token)));
		}

		public bool IsDownloading (Issue issue)
		{
			lock (downloads)
				return downloads.ContainsKey (issue.Id);
		}

		/// <summary>
		/// The last percentage reported for the issue's download, or 0.
		/// </summary>
		public int Progress (Issue issue)
		{
			lock (downloads)
				return progress.TryGetValue (issue.Id, out var percent) ? percent : 0;
		}

		/// <summary>
		/// Downloads the issue's PDF, annotations, contents and article text, and its videos when
		/// media is included; the annotations go to the database and the issue is marked downloaded
		/// at its catalog version. A cancelled or failed download leaves no contents behind.
		/// </summary>
		public Task DownloadFullIssue (Issue issue, bool includeMedia)
		{
			var cancel = new CancellationTokenSource ();
			lock (downloads) {
				downloads [issue.Id] = cancel;
				progress [issue.Id] = 0;
			}
			var token = new IssueCDNToken { Issue = issue, ItemType = IssueFileItemTypes.Pdf };
			return Task.Run (async () => {
				var annotationsName = StorageService.ItemName (issue, IssueFileItemTypes.Annotations);
				await Fetch (annotationsName, cancel.Token, null);
				var annotations = JsonConvert.DeserializeObject<List<Annotation>> (File.ReadAllText (Path.Combine (factory.FilesDir, annotationsName)));
				var items = new List<string> { StorageService.ItemName (issue, IssueFileItemTypes.Pdf) };
				if (issue.HasTableOfContents)
					items.Add (StorageService.ItemName (issue, IssueFileItemTypes.Contents));
				if (issue.HasTextView)
					items.Add (StorageService.ItemName (issue, IssueFileItemTypes.ArticleText));
				if (includeMedia)
					items.AddRange (IssueService.Videos (annotations).Select (v => StorageService.VideoName (issue, v.FileName)));
				for (int i = 0; i < items.Count; i++) {
					int done = i;
					await Fetch (items [i], cancel.Token, part => Report (token, (int)((done + part) * 100 / items.Count)));
				}
				factory.Issues.SaveAnnotations (issue, annotations);
				issue.DownloadedVersion = issue.Version;
				factory.Issues.Save (issue);
			}, cancel.Token).ContinueWith (t => {
				lock (downloads) {
					downloads.Remove (issue.Id);
					progress.Remove (issue.Id);
				}
				if (t.Status != TaskStatus.RanToCompletion)
					factory.Storage.DeleteContents (issue);
				DownloadFullIssueFinished?.Invoke (this, new AsyncCompletedEventArgs (t.Exception?.InnerException, t.IsCanceled, token));
			});
		}

		public void CancelFullIssueDownload (Issue issue)
		{
			lock (downloads)
				if (downloads.TryGetValue (issue.Id, out var cancel))
					cancel.Cancel ();
		}

		void Report (IssueCDNToken token, int percent)
		{
			lock (downloads) {
				if (progress.TryGetValue (token.Issue.Id, out var last) && last == percent)
					return;
				progress [token.Issue.Id] = percent;
			}
			DownloadFullIssueProgressChanged?.Invoke (this, new ItemDownloadProgressChangedEventArgs (percent, token));
		}

		/// <summary>
		/// Downloads a file of the server into the same place under FilesDir; the file appears only
		/// once it is whole.
		/// </summary>
		async Task Fetch (string name, CancellationToken cancel, Action<double> partDone)
		{
			var path = Path.Combine (factory.FilesDir, name);
			var part = path + ".part";
			try {
				using (var response = await ServiceFactory.Http.GetAsync (factory.Configuration.GetConfig ().ServerUrl + name, HttpCompletionOption.ResponseHeadersRead, cancel).ConfigureAwait (false)) {
					response.EnsureSuccessStatusCode ();
					Directory.CreateDirectory (Path.GetDirectoryName (path));
					long total = response.Content.Headers.ContentLength ?? 0, read = 0;
					using (var from = await response.Content.ReadAsStreamAsync (cancel).ConfigureAwait (false))
					using (var to = File.Create (part)) {
						var buffer = new byte [16384];
						int count;
						while ((count = await from.ReadAsync (buffer, 0, buffer.Length, cancel).ConfigureAwait (false)) > 0) {
							await to.WriteAsync (buffer, 0, count, cancel).ConfigureAwait (false);
							read += count;
							if (total > 0)
								partDone?.Invoke ((double)read / total);
						}
					}
					File.Move (part, path, true);
				}
			} finally {
				File.Delete (part);
			}
		}
	}
}
