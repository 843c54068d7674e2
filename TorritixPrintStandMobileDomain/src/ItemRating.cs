using SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
	public enum ProductItemType
	{
		TYPE_ISSUE,
	}

	/// <summary>
	/// The average of all ratings the server was sent for an item.
	/// </summary>
	public class ItemRating
	{
		public float AverageRating { get; set; }
	}

	/// <summary>
	/// An item this device rated, kept under "type/id".
	/// </summary>
	public class UserItemRating : ItemRating
	{
		[PrimaryKey]
		public string ItemKey { get; set; }
		public float UserRating { get; set; }
	}
}
