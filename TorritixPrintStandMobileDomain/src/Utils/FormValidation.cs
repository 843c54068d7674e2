/*
 * Checks an email address against one regular expression: a local part of allowed symbols with
 * single dots, an @, and a domain of at least two letter-led labels.
 */
using System.Text.RegularExpressions;

namespace Torritix.PrintStand.Mobile.Domain.Utils
{
	public class FormValidation
	{
		public static bool IsValidEmail (string email)
		{
			const string pattern = @"^[-!#$%&'*+/0-9=?A-Z^_a-z{|}~](\.?[-!#$%&'*+/0-9=?A-Z^_a-z{|}~])*@[a-zA-Z](-?[a-zA-Z0-9])*(\.[a-zA-Z](-?[a-zA-Z0-9])*)+$";

			var regex = new Regex (pattern);

			return regex.IsMatch (email);
		}
	}
}
