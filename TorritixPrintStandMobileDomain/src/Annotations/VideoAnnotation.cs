using System;

namespace Torritix.PrintStand.Mobile.Domain.Annotations
{
	/// <summary>
	/// Two videos count as equal when both file name and source URL match. The title and format do
	/// not matter.
	/// </summary>
	public class VideoAnnotation
	{
		public string Title { get; set; }

		public string Format { get; set; }

		public string FileName { get; set; }
		public string SourceUrl { get; set; }

		public  override bool Equals (object obj)
		{
			
			//Better safe than sorry
			if(obj != null && obj.GetType().Equals(typeof(VideoAnnotation))){
				VideoAnnotation item = (VideoAnnotation)obj;

				return item.FileName==this.FileName && item.SourceUrl==this.SourceUrl;
			}

			return false;
		}

		public override int GetHashCode ()
		{
			int filenameHash = this.FileName != null ? this.FileName.GetHashCode () : 0;
			// A null URL hashes as 1000 and a null file name as 0, so they still give a stable hash.
			int sourceUrlHash = this.SourceUrl != null ? this.SourceUrl.GetHashCode ():1000;

			return filenameHash + sourceUrlHash;
		}
	}
}
