using System.IO;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Where issue files live: a folder an issue under IssuesRootDirectory, laid out as on the
	/// content server.
	/// </summary>
	public class StorageService
	{
		readonly IServiceFactory factory;

		public StorageService (IServiceFactory factory)
		{
			this.factory = factory;
		}

		public string IssuesRootDirectory => Path.Combine (factory.FilesDir, "issues");

		/// <summary>
		/// The file's name on the server and on the device, e.g. "issues/7/cover.png".
		/// </summary>
		public static string ItemName (Issue issue, IssueFileItemTypes type)
		{
			string name;
			switch (type) {
			case IssueFileItemTypes.Thumbnail: name = "thumbnail.png"; break;
			case IssueFileItemTypes.Pdf: name = "issue.pdf"; break;
			case IssueFileItemTypes.Annotations: name = "annotations.json"; break;
			case IssueFileItemTypes.Contents: name = "contents.json"; break;
			case IssueFileItemTypes.ArticleText: name = "text.json"; break;
			case IssueFileItemTypes.Preview: name = "preview.pdf"; break;
			default: name = "cover.png"; break;
			}
			return "issues/" + issue.Id + "/" + name;
		}

		/// <summary>
		/// n numbers the item among those of its type; every type here has one.
		/// </summary>
		public string GetIssueItemPath (Issue issue, IssueFileItemTypes type, int n)
		{
			return Path.Combine (factory.FilesDir, ItemName (issue, type));
		}

		/// <summary>
		/// A video's name on the server and on the device, e.g. "issues/7/videos/intro.mp4".
		/// </summary>
		public static string VideoName (Issue issue, string fileName)
		{
			return "issues/" + issue.Id + "/videos/" + fileName;
		}

		public string GetVideoPath (Issue issue, string fileName)
		{
			return Path.Combine (factory.FilesDir, VideoName (issue, fileName));
		}

		/// <summary>
		/// Removes the downloaded contents of an issue; its cover and thumbnail stay.
		/// </summary>
		public void DeleteContents (Issue issue)
		{
			foreach (var type in new [] { IssueFileItemTypes.Pdf, IssueFileItemTypes.Annotations, IssueFileItemTypes.Contents, IssueFileItemTypes.ArticleText })
				File.Delete (GetIssueItemPath (issue, type, 1));
			var videos = GetVideoPath (issue, string.Empty);
			if (Directory.Exists (videos))
				Directory.Delete (videos, true);
		}
	}
}
