/*
 * Stores app settings in a private Android shared preferences file. Reads go straight to the
 * preferences, and writes go through one lazily created editor that Commit writes out and then
 * discards. Every setter except OfflineMode commits at once.
 */
using System;
using Android.Content;
using Android.Preferences;

using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services {
	public class ApplicationSettingsService : IAppSettings {
		private const string APP_SHARED_PREFERENCES = "TORRITIX_SHARED_PREFERENCES";

		private readonly ISharedPreferences preferences;
		private ISharedPreferencesEditor editor;

		public ApplicationSettingsService() {
			this.preferences = TorritixApp.Context.GetSharedPreferences(APP_SHARED_PREFERENCES, FileCreationMode.Private);
		}

		public bool DownloadIssueOnWifi {
			get {
				return preferences.GetBoolean("downloadWifi", true);
			}
			set {
				EnsureEditor();
				editor.PutBoolean("downloadWifi", value);
				Commit();
			}
		}
		public bool OfflineMode {
			get {
				// Defaults to false when unset, while DownloadIssueOnWifi defaults to true.
				return preferences.GetBoolean("offlineMode", default(bool));
			}
			set {
				// There is no commit here: the value waits in the pending editor until a later
				// Commit or Save writes it.
				EnsureEditor();
				editor.PutBoolean("offlineMode", value);
			}
		}

		/// <summary>
		/// Requires a pending edit; with no editor, the call on editor hits a null reference.
		/// </summary>
		public void Commit() {
			editor.Commit();
			editor = null;
		}

		public void Reset() {
			EnsureEditor();
			editor.Clear();
			Commit();
		}

		public int CurrentTitle {
			get { return preferences.GetInt("currentTitle", 0); }
			set { Save(e => e.PutInt("currentTitle", value)); }
		}

		public DateTime LastStartTime {
			// Stored as UTC ticks; an unset key gives tick 0, which is DateTime.MinValue marked as
			// UTC.
			get { return new DateTime(preferences.GetLong("lastStartTime", 0), DateTimeKind.Utc); }
			set { Save(e => e.PutLong("lastStartTime", value.ToUniversalTime().Ticks)); }
		}

		/// <summary>
		/// Seconds the last start took to load the catalog.
		/// </summary>
		public int LastLoadingTime {
			get { return preferences.GetInt("lastLoadingTime", 0); }
			set { Save(e => e.PutInt("lastLoadingTime", value)); }
		}

		public string StringForKey(string key) {
			return preferences.GetString(key, null);
		}

		public void SetString(string key, string value) {
			Save(e => e.PutString(key, value));
		}

		public void RemoveKey(string key) {
			Save(e => e.Remove(key));
		}

		/// <summary>
		/// Like DownloadIssueOnWifi, these values are committed at once.
		/// </summary>
		private void Save(Action<ISharedPreferencesEditor> put) {
			EnsureEditor();
			put(editor);
			Commit();
		}

		private void EnsureEditor() {
			if (editor == null)
				editor = preferences.Edit();
		}
    }
}
