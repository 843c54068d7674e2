/*
 * Describes an annotation on a document page. It is a SQLite row keyed by Id, and in JSON its id
 * comes as "_id" and its page as "PageNumber".
 */
using System;
using SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain.Shared
{
	public class Annotation
	{
		[JsonProperty("_id")]
		[ PrimaryKey]
		public string Id{ get; set;}

		public float DocumentWidth{ get; set;}
		public float DocumentHeight{ get; set;}

		public float Width { get; set; }
		public float Height { get; set; }

		public float X { get; set; }
		public float Y { get; set; }

		[JsonProperty("PageNumber")]
		public int Page { get; set;}

		public string Type { get; set; }

		public bool Active { get; set; }

		public object Data { get; set; }

		public string DataString { 
			get{ return JsonConvert.SerializeObject (Data); } 
		}

		/// <summary>
		/// Serializes Data and parses the result as T, so a payload held as a generic JSON object
		/// becomes a typed class such as EmailData.
		/// </summary>
		public T ExtractData<T>()
		{
			return JsonConvert.DeserializeObject<T> (DataString);
		}
	}

	public class EmailData : IDataObject{
		public string Email { get; set; }
		public string LinkStyle { get; set; }
		public string LinkColor { get; set; }
		public string LinkTransitions { get; set; }
	}

	public class TableOfContentData:IDataObject{
		public string PageTo { get; set;}
		public string LinkStyle { get; set; }
		public string LinkColor { get; set; }
		public string LinkTransitions { get; set; }
	}
}
