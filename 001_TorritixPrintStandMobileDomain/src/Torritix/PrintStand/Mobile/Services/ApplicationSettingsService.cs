using Android.Content;
using Android.Preferences;

using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services {
	/// <summary>
	/// Settings kept in private shared preferences.
	/// </summary>
	public class ApplicationSettingsService : IAppSettings {
		private const string APP_SHARED_PREFERENCES = "TORRITIX_SHARED_PREFERENCES";

		private readonly ISharedPreferences preferences;
		private ISharedPreferencesEditor editor;

		public ApplicationSettingsService() {
			this.preferences = TorritixApp.Context.GetSharedPreferences(APP_SHARED_PREFERENCES, FileCreationMode.Private);
		}

		public bool DownloadIssueOnWifi {
			get {
				// Defaults to true when the key has never been saved.
				return preferences.GetBoolean("downloadWifi", true);
			}
			set {
				// This setter commits straight away and then drops the editor.
				EnsureEditor();
				editor.PutBoolean("downloadWifi", value);
				Commit();
			}
		}
		public bool OfflineMode {
			get {
				return preferences.GetBoolean("offlineMode", default(bool));
			}
			set {
				EnsureEditor();
				// Unlike DownloadIssueOnWifi, this is not committed. It stays pending until Commit
				// is called, so reads before then still see the old value.
				editor.PutBoolean("offlineMode", value);
			}
		}

		/// <summary>
		/// Requires a pending editor. Afterwards the editor is cleared, so the next setter opens a
		/// new one.
		/// </summary>
		public void Commit() {
			editor.Commit();
			editor = null;
		}

		public void Reset() {
			editor.Clear();
			editor = null;
		}

		private void EnsureEditor() {
			if (editor == null)
				editor = preferences.Edit();
		}
    }
}
