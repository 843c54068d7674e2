namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// How a reader lays out pages: one at a time, one continuous column, a continuous row, or
	/// facing pairs.
	/// </summary>
	public enum PagePresentationModes
	{
		Single,
		SINGLE_CONT,
		SingleContHoriz,
		FACING,
	}

	/// <summary>
	/// An entry of an issue's contents.
	/// </summary>
	public class TableOfContentsItem
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public int PageNumber { get; set; }
	}

	public enum PaymentModelActionType
	{
		BUY,
		DOWNLOAD,
		READ,
	}
}
