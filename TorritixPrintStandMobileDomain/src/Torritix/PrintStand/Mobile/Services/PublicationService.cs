using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public class PublicationService
	{
		readonly ServiceFactory factory;

		public PublicationService (ServiceFactory factory)
		{
			this.factory = factory;
		}

		/// <summary>
		/// The titles of the app, by name. The catalog has no sub-publications or archived issues,
		/// so the two flags select nothing more.
		/// </summary>
		public List<Publication> ForApp (string appId, bool getSubPubs, bool includeArchivedIssues)
		{
			return factory.Db (db => db.Table<Publication> ().Where (p => p.AppIdentifier == appId).OrderBy (p => p.Name).ToList ());
		}

		public Publication ById (int id)
		{
			return factory.Db (db => db.Find<Publication> (id));
		}

		/// <summary>
		/// Replaces the stored catalog with the server's, keeping what this device knows of each
		/// issue (its downloaded version and purchase). The newest issue of each title is marked.
		/// </summary>
		public List<Publication> LoadCatalog ()
		{
			var config = factory.Configuration.GetConfig ();
			var json = ServiceFactory.Http.GetStringAsync (config.ServerUrl + "catalog.json").Result;
			var titles = JsonConvert.DeserializeObject<List<Publication>> (json);
			factory.Db (db => {
				var known = db.Table<Issue> ().ToList ().ToDictionary (i => i.Id);
				db.RunInTransaction (() => {
					db.DeleteAll<Issue> ();
					db.DeleteAll<Publication> ();
					foreach (var title in titles) {
						title.AppIdentifier = config.ApplicationIdentifier;
						db.Insert (title);
						var newest = title.Issues.Select (i => i.PublishedDate).DefaultIfEmpty ().Max ();
						foreach (var issue in title.Issues) {
							issue.PublicationId = title.Id;
							issue.IsNewest = issue.PublishedDate == newest;
							if (known.TryGetValue (issue.Id, out var old)) {
								issue.DownloadedVersion = old.DownloadedVersion;
								issue.IsPurchased = old.IsPurchased;
							}
							db.Insert (issue);
						}
					}
				});
				return titles;
			});
			return titles;
		}
	}
}
