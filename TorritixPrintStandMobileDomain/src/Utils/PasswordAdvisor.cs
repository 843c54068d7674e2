/*
 * Rates password strength, checks the minimum length and checks that a retyped password matches
 * for forms.
 */
using System;
using System.Text.RegularExpressions;

namespace Torritix.PrintStand.Mobile.Domain.Utils
{
	public class PasswordAdvisor
	{
		public static PasswordScore CheckStrength (string password)
		{
			int score = 0;

			// A null password throws here, because Length is read without a check.
			if (password.Length < 1)
				return PasswordScore.Blank;
			if (password.Length < 4)
				return PasswordScore.VeryWeak;

			// Each of five tests adds one point: length of 6 or more, length of 12 or more, a
			// digit, both letter cases, and a listed symbol. For example, "abcDEF12" scores 3.
			if (password.Length >= 6) score++;
			if (password.Length >=12) score++;

			if (Regex.IsMatch (password, @"\d+")) score++;
			if (Regex.IsMatch (password, @"[a-z]") && Regex.IsMatch (password, @"[A-Z]")) score++;
			if (Regex.IsMatch (password, @"[!@#\$%\^&\*\?_~\-\(\);\.\+:]+")) score++;

			// A password of four or more characters rates at least VeryWeak, like a shorter one.
			return (PasswordScore)Math.Max(score, (int)PasswordScore.VeryWeak);
		}

		public static bool IsValidPassword (string password)
		{
			bool isValidPassword = true;

			// A password needs at least 8 characters; null and empty are rejected.
			if (string.IsNullOrEmpty(password) ||  password.Length < 8) {
				isValidPassword = false;
			} 
			return isValidPassword;
		}

		public static bool IsValidRetypePassword (string password1, string password2)
		{
			bool isRetypeSuccess = false;
			// password1 must not be null; the comparison is ordinal and case-sensitive.
			if (password1.Equals (password2)) {
				System.Console.WriteLine ("Check Password and Retype password");
				isRetypeSuccess = true;
			}
			return isRetypeSuccess;
		}
	}
}
