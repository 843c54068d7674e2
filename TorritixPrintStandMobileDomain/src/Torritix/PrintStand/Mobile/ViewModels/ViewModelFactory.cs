using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// Makes the view models and the navigation items that show them.
	/// </summary>
	public static class ViewModelFactory
	{
		public static IServiceFactory Factory { get; private set; }

		/// <summary>
		/// Must run before any other member; the string provider serves the factory's Strings.
		/// </summary>
		public static void Init (IServiceFactory factory, IStringProvider stringProvider)
		{
			Factory = factory;
			factory.Strings = stringProvider;
		}

		public static InitialLoadViewModel CreateInitLoadModel ()
		{
			return new InitialLoadViewModel (Factory);
		}

		public static IssueGridViewModel IssueGridViewModelForTitle (Publication title, bool isMultiTitle = false)
		{
			return new IssueGridViewModel (Factory, title) { IsMutltiTitle = isMultiTitle };
		}

		/// <summary>
		/// The reader for a downloaded issue when openReader is set; otherwise, or when the issue is
		/// not downloaded, the issue's detail screen.
		/// </summary>
		public static MWNavItem CreateViewIssueNavItem (IssueViewModel model, bool openReader)
		{
			if (openReader && model.IsDownloaded)
				return new MWNavItem (Screens.IssueView, new PdfViewModel (model.Factory, model.Issue), false);
			return new MWNavItem (Screens.IssueDetail, model, false);
		}

		/// <summary>
		/// The issue's preview pages and contents, downloaded first when missing.
		/// </summary>
		public static PdfViewModel PreviewIssueViewModel (Issue issue)
		{
			var preview = new PdfViewModel (Factory, issue, IssueFileItemTypes.Preview);
			if (preview.IsPreviewPagesEnabled && !System.IO.File.Exists (preview.FilePath))
				Factory.CDN.DownloadPreviewItem (issue, IssueFileItemTypes.Preview).Wait ();
			if (preview.IsPreviewPagesEnabled && issue.HasTableOfContents && !System.IO.File.Exists (Factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Contents, 1)))
				Factory.CDN.DownloadPreviewItem (issue, IssueFileItemTypes.Contents).Wait ();
			return preview;
		}

		public static MWNavItem CreatePreviewIssueNavItem (PdfViewModel previewModel)
		{
			return new MWNavItem (Screens.Preview, previewModel, true);
		}

		public static MWNavItem CreateTocNavItem (Issue issue)
		{
			return new MWNavItem (Screens.Contents, new IssueViewModel (issue, Factory, false), false);
		}

		public static NavBarViewModel CreateDefaultNavBarViewModel (bool showsBack)
		{
			return new NavBarViewModel (showsBack);
		}
	}
}
