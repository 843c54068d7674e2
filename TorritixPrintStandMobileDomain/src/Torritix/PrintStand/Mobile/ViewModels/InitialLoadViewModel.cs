using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	public enum LoadStatusChangeType
	{
		Message,
		NotConnected,
		Error,
		Completed,
	}

	public class LoadEventStatusChangeArgs : EventArgs
	{
		public LoadStatusChangeType Type { get; set; }
		public string Message { get; set; }
	}

	/// <summary>
	/// Loads the catalog at start-up.
	/// </summary>
	public class InitialLoadViewModel
	{
		readonly IServiceFactory factory;

		public InitialLoadViewModel (IServiceFactory factory)
		{
			this.factory = factory;
		}

		public event EventHandler<LoadEventStatusChangeArgs> OnStatusChanged;

		public bool IsMultiTitleApp { get; private set; }
		public Publication FirstTitle { get; private set; }

		/// <summary>
		/// Offline gives NotConnected; otherwise the server's catalog is stored and Completed is
		/// raised, or Error with the message of what went wrong. Status is raised on this thread.
		/// </summary>
		public void BootStrap ()
		{
			if (!factory.Device.IsOnline) {
				Raise (LoadStatusChangeType.NotConnected, factory.Strings.NO_INTERNET_CONNECTION);
				return;
			}
			try {
				factory.Publications.LoadCatalog ();
				var titles = factory.Publications.ForApp (factory.Configuration.GetConfig ().ApplicationIdentifier, getSubPubs: false, includeArchivedIssues: false);
				if (titles.Count == 0)
					throw new InvalidOperationException ("The catalog has no titles");
				IsMultiTitleApp = titles.Count > 1;
				FirstTitle = titles [0];
			} catch (Exception ex) {
				var error = ex is AggregateException ? ex.InnerException : ex;
				Raise (LoadStatusChangeType.Error, error.Message);
				return;
			}
			Raise (LoadStatusChangeType.Completed, null);
		}

		void Raise (LoadStatusChangeType type, string message)
		{
			OnStatusChanged?.Invoke (this, new LoadEventStatusChangeArgs { Type = type, Message = message });
		}
	}
}
