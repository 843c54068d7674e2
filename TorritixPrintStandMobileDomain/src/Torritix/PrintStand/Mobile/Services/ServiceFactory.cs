/*
 * Builds the app's services once, handing most of them this factory, and owns what they share: the
 * SQLite connection, the HTTP client and the log. The connection and the log are opened lazily
 * under FilesDir and dropped when FilesDir changes, so FilesDir must be set before either is used.
 * The connection is reached only through Db, inside the factory's lock, so queries run one at a
 * time.
 */
using System;
using System.IO;
using System.Net.Http;
using SQLite;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ServiceFactory : IServiceFactory
	{
		static IServiceFactory instance;

		/// <summary>
		/// The app's one factory, made on first use.
		/// </summary>
		public static IServiceFactory Instance {
			get { return instance ?? (instance = new ServiceFactory ()); }
		}

		/// <summary>
		/// One HTTP client shared by every service, so connections are reused instead of a new
		/// client being made per request.
		/// </summary>
		public static readonly HttpClient Http = new HttpClient ();

		string filesDir;
		SQLiteConnection database;
		ApplicationSettingsService settings;
		IDeviceService device;
		Loger loger;

		public ServiceFactory ()
		{
			Configuration = new ConfigurationService ();
			Publications = new PublicationService (this);
			Issues = new IssueService (this);
			Storage = new StorageService (this);
			CDN = new CDNService (this);
			Bookmarks = new BookmarkService (this);
			Statistics = new StatisticsService (this);
			Purchases = new PurchaseService (this);
			Analytics = new AnalyticsService (this);
			BrandedApps = new BrandedAppsService (this);
		}

		/// <summary>
		/// Setting another folder closes the database and the log of the old one.
		/// </summary>
		public string FilesDir {
			get { return filesDir; }
			set {
				lock (this) {
					// Closing the old connection and dropping the log here makes the next Db call
					// or Loger read reopen them under the new folder.
					database?.Close ();
					database = null;
					loger = null;
					filesDir = value;
				}
			}
		}

		/// <summary>
		/// Computed on each read, so it follows FilesDir; with FilesDir unset, Path.Combine throws.
		/// </summary>
		public string DatabasePath => Path.Combine (FilesDir, "printstand.db3");
		public ConfigurationService Configuration { get; }
		public PublicationService Publications { get; }
		public IssueService Issues { get; }
		public StorageService Storage { get; }
		public CDNService CDN { get; }
		public BookmarkService Bookmarks { get; }
		public StatisticsService Statistics { get; }
		public PurchaseService Purchases { get; }
		public ApplicationSettingsService Preferences => settings ?? (settings = new ApplicationSettingsService ());
		public ApplicationSettingsService SharedPreferences => Preferences;
		public IDeviceService Device => device ?? (device = new AndroidDeviceService ());
		public IStringProvider Strings { get; set; }
		public AnalyticsService Analytics { get; }
		public BrandedAppsService BrandedApps { get; }

		public Loger Loger {
			get {
				lock (this)
					return loger ?? (loger = LogerFactory.Instance.Create (FilesDir));
			}
		}

		/// <summary>
		/// Runs a query on the app's database, one at a time; the tables are made on first use.
		/// </summary>
		internal T Db<T> (Func<SQLiteConnection, T> query)
		{
			lock (this) {
				if (database == null) {
					// Tables are made on the first query after start or after a FilesDir change;
					// CreateTable leaves existing tables and their rows in place.
					database = new SQLiteConnection (DatabasePath);
					database.CreateTable<Publication> ();
					database.CreateTable<Issue> ();
					database.CreateTable<Bookmark> ();
					database.CreateTable<AnnotationRecord> ();
					database.CreateTable<UserItemRating> ();
				}
				return query (database);
			}
		}
	}
}
