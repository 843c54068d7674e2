using System.Collections.Generic;
using System.Linq;

namespace Torritix.PrintStand.Mobile.Services
{
	public class BookmarkService
	{
		readonly ServiceFactory factory;

		public BookmarkService (ServiceFactory factory)
		{
			this.factory = factory;
		}

		public List<Bookmark> GetBookmarksByIssueAndPage (int issueId, int page)
		{
			return factory.Db (db => db.Table<Bookmark> ().Where (b => b.IssueId == issueId && b.PageNumber == page).ToList ());
		}

		/// <summary>
		/// Adds a new bookmark, or updates a stored one; returns it with its id.
		/// </summary>
		public Bookmark Save (Bookmark bookmark)
		{
			factory.Db (db => bookmark.Id == 0 ? db.Insert (bookmark) : db.Update (bookmark));
			return bookmark;
		}

		public void Delete (Bookmark bookmark)
		{
			factory.Db (db => db.Delete (bookmark));
		}
	}
}
