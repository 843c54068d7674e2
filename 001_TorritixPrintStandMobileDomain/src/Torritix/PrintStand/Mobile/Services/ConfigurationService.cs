using System;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ConfigurationService
	{
		public TorritixConfiguration GetConfig ()
		{
			throw new NotImplementedException ("Services and the content server stand-in");
		}
	}
}
