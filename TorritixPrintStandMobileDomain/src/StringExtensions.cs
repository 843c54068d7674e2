/*
 * String helpers for case-insensitive matching against several terms, for turning three-part
 * dotted versions into comparable integers, for formatting that tolerates a null format, and for
 * adding an http scheme to URLs.
 */
using System;
using System.Linq;
using System.Collections.Generic;    // for IEnumerable<string>
        
        namespace Torritix.PrintStand.Mobile.Domain
		{
	public static class StringExtensions
	{
		
		public static bool ContainsAny(this string str, IEnumerable<string> searchTerms)
		{
			// Both the string and each term are lowercased. Any returns false for no terms, All
			// returns true for no terms, and an empty term matches any string.
			return searchTerms.Any(searchTerm =>
			                       {
				
				return str.ToLower().Contains(searchTerm.ToLower());
			});
		}
		
		public static bool ContainsAll(this string str, IEnumerable<string> searchTerms)
		{
			return searchTerms.All(searchTerm =>
			                       {

				return str.ToLower().Contains(searchTerm.ToLower());
			});
		}
	
		private static string SanitizedVersionPart(string versionPart)
		{
			// Pads single-character parts to two characters; longer parts are kept as they are.
			if(versionPart.Length == 1)
				return "0" + versionPart;
			return versionPart;
		}

		public static int ToVersionNumber(this string versionString)
		{
			// Null or empty input gives 0; anything other than exactly three dot-separated parts
			// throws. For example, "1.2.3" becomes "010203", which parses to 10203.
			if(string.IsNullOrEmpty(versionString))
				return 0;
			
			string versionNumber = "";
			int numberVersion = 0;
			string[] parts = versionString.Split('.');
			
			if(parts.Length != 3) throw new InvalidCastException(string.Format("Can not Cast this {0} to a valid version number", versionString));
			
			foreach(var part in parts)
			{
				versionNumber += SanitizedVersionPart(part);
			}
			
			// Digits that fail to parse or overflow int throw InvalidCastException below.
			if(int.TryParse(versionNumber, out numberVersion))return numberVersion;

			throw new InvalidCastException(string.Format("Can not Cast this {0} to a valid version number", versionString));
		}
		
		/// <summary>
		/// Unlike ToVersionNumber, this has no empty-input shortcut. A wrong part count still
		/// throws, and only an unparsable result gives false with -1.
		/// </summary>
		public static bool TryToVersionNumber(this string versionString, out int versionNumber)
		{
			string stringVersionNumber = "";
			int intVersionNumber = 0;
			string[] parts = versionString.Split('.');
			
			if(parts.Length != 3) throw new InvalidCastException(string.Format("Can not Cast this {0} to a valid version number", versionString));
			
			foreach(var part in parts)
			{
				stringVersionNumber += SanitizedVersionPart(part);
			}
			
			if(int.TryParse(stringVersionNumber, out intVersionNumber))
			{
				versionNumber = intVersionNumber;
			    return true;
			}
		    versionNumber = -1;
		    return false;
		}

		public static string Frmt(this string str, params object[] items)
		{
			return String.Format(str, items);
		}

		public static string FormatWith(this string format, params object[] parameters)
		{
			// A null format is treated as empty, so the result is an empty string.
			return string.Format(format ?? string.Empty, parameters);
		}

		public static string EnsureHttp(this string url)
		{
			var lwr = url.ToLower();
			// The scheme check ignores case, and the prefix is added to the original string with
			// its casing kept.
			if (!lwr.StartsWith("http://") && !lwr.StartsWith("https://"))
			{
				return "http://" + url;
			}

			return url;
		}
	}
}
