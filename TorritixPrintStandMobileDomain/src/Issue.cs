using System;
using SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// An issue of a title. The catalog gives all but DownloadedVersion and IsPurchased, which this
	/// device keeps. Two issues are equal when their ids are.
	/// </summary>
	public class Issue
	{
		[PrimaryKey]
		public int Id { get; set; }
		public int PublicationId { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public int PageCount { get; set; }
		public DateTime PublishedDate { get; set; }
		public string Publisher { get; set; }
		public string PublisherUrl { get; set; }
		public long Size { get; set; }
		public bool HasMedia { get; set; }
		public bool IsFree { get; set; }
		public string ProductId { get; set; }
		public PaymentStrategies PaymentStrategy { get; set; }
		public string Version { get; set; }
		public bool HasTableOfContents { get; set; }
		public bool HasPreview { get; set; }
		public bool HasTextView { get; set; }
		public bool IsNewest { get; set; }

		public string DownloadedVersion { get; set; }
		public bool IsPurchased { get; set; }

		public override bool Equals (object obj)
		{
			return obj is Issue && ((Issue)obj).Id == Id;
		}

		public override int GetHashCode ()
		{
			return Id;
		}

		public static bool operator == (Issue first, Issue second)
		{
			return object.Equals (first, second);
		}

		public static bool operator != (Issue first, Issue second)
		{
			return !object.Equals (first, second);
		}
	}

	public enum PaymentStrategies
	{
		Free,
		SingleIssue,
		AutoRenewingSubscription,
	}

	/// <summary>
	/// The files of an issue. The cover has three names, all one file.
	/// </summary>
	public enum IssueFileItemTypes
	{
		CoverImage,
		Cover,
		PrintstandCoverImage,
		Thumbnail,
		Pdf,
		Annotations,
		Contents,
		ArticleText,
		Preview,
	}

	/// <summary>
	/// Says which issue file a download event is about.
	/// </summary>
	public class IssueCDNToken
	{
		public Issue Issue { get; set; }
		public IssueFileItemTypes ItemType { get; set; }
	}

	/// <summary>
	/// An annotation of a downloaded issue, kept as its JSON.
	/// </summary>
	public class AnnotationRecord
	{
		[PrimaryKey]
		public string Id { get; set; }
		[Indexed]
		public int IssueId { get; set; }
		public int Page { get; set; }
		public string Json { get; set; }
	}
}
