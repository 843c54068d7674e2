using System.Collections.Generic;
using SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// A title of the catalog.
	/// </summary>
	public class Publication
	{
		[PrimaryKey]
		public int Id { get; set; }
		public string AppIdentifier { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		/// <summary>
		/// The title's issues as the catalog lists them; not stored with the title.
		/// </summary>
		[Ignore]
		public List<Issue> Issues { get; set; }
	}
}
