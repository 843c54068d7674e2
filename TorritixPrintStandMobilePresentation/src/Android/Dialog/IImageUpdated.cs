/*
 * Callback contract that receives the System.Uri of an updated image.
 */
using System;

namespace Android.Dialog
{
	public interface IImageUpdated
	{
		void UpdatedImage (Uri uri);
	}
}
