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
		public string Name { get; set; }
	}
}
