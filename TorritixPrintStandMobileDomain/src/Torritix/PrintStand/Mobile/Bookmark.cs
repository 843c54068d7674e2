using System;
using SQLite;

namespace Torritix.PrintStand.Mobile
{
	/// <summary>
	/// A bookmarked page of an issue.
	/// </summary>
	public class Bookmark
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public DateTime Date { get; set; }
		[Indexed]
		public int IssueId { get; set; }
		public int PageNumber { get; set; }
		public string BookmarkName { get; set; }
	}
}
