using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public class PublicationService
	{
		public List<Publication> ForApp (string appId, bool getSubPubs, bool includeArchivedIssues)
		{
			throw new NotImplementedException ("Services and the content server stand-in");
		}
	}
}
