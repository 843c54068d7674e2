using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Torritix.PrintStand.Mobile.Domain.Shared;

namespace Torritix.PrintStand.Mobile.Services
{
	public class IssueService
	{
		readonly ServiceFactory factory;

		public IssueService (ServiceFactory factory)
		{
			this.factory = factory;
		}

		public Issue ById (int id)
		{
			return factory.Db (db => db.Find<Issue> (id));
		}

		/// <summary>
		/// The issues of a title, newest first.
		/// </summary>
		public List<Issue> ForPublication (int publicationId)
		{
			return factory.Db (db => db.Table<Issue> ().Where (i => i.PublicationId == publicationId).OrderByDescending (i => i.PublishedDate).ToList ());
		}

		public void Save (Issue issue)
		{
			factory.Db (db => db.Update (issue));
		}

		/// <summary>
		/// The annotations of a downloaded issue on the given page, or on every page without one; a
		/// page the issue lacks, such as 0, has none.
		/// </summary>
		public List<Annotation> GetAnnotations (Issue issue, int? page = null)
		{
			var records = page == null
				? factory.Db (db => db.Table<AnnotationRecord> ().Where (a => a.IssueId == issue.Id).ToList ())
				: factory.Db (db => db.Table<AnnotationRecord> ().Where (a => a.IssueId == issue.Id && a.Page == page.Value).ToList ());
			return records.ConvertAll (a => JsonConvert.DeserializeObject<Annotation> (a.Json));
		}

		/// <summary>
		/// Keeps the annotations of a downloaded issue in place of those it had.
		/// </summary>
		public void SaveAnnotations (Issue issue, List<Annotation> annotations)
		{
			factory.Db (db => {
				db.RunInTransaction (() => {
					db.Execute ("DELETE FROM AnnotationRecord WHERE IssueId = ?", issue.Id);
					foreach (var a in annotations)
						db.InsertOrReplace (new AnnotationRecord { Id = a.Id, IssueId = issue.Id, Page = a.Page, Json = JsonConvert.SerializeObject (a) });
				});
				return annotations;
			});
		}

		public IEnumerable<VideoAnnotation> GetVideos (Issue issue)
		{
			return Videos (GetAnnotations (issue)).ToList ();
		}

		public static IEnumerable<VideoAnnotation> Videos (IEnumerable<Annotation> annotations)
		{
			return annotations.Where (a => a.Type == OverlayType.Video.ToString ()).Select (a => a.ExtractData<VideoAnnotation> ());
		}
	}
}
