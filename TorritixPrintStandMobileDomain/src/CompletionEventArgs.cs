/*
 * Carries a completion status and an optional list of error messages to event handlers; the list
 * stays null when none is given.
 */
using System;
using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Domain {
	public class CompletionEventArgs : EventArgs {

		public CompletionStatus Status { get; set; }
		public List<string> ErrorMessages { get; set; }

		public CompletionEventArgs (CompletionStatus status, List<string> errorMessages = null)
		{
			this.Status = status;
			this.ErrorMessages = errorMessages;
		}
	}
}
