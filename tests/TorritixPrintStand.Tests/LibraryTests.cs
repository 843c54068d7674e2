/*
 * Tests the shared domain helpers without a device. It covers version-string parsing,
 * case-insensitive string search, URL scheme completion, form validation and password scoring,
 * annotation JSON mapping, text-view styles chosen by code, and the key-based equality of videos
 * and navigation items.
 */
using System;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Torritix.PrintStand.Mobile.Domain.Shared;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;
using Torritix.PrintStand.Mobile.Domain.Utils;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void VersionNumbersPadEachPartToTwoDigits ()
		{
			// Each of the three parts is padded to two digits and the parts are joined: "01" +
			// "10" + "03" gives 11003.
			Assert.Equal (11003, "1.10.3".ToVersionNumber ());
			// An empty string gives 0 rather than failing.
			Assert.Equal (0, "".ToVersionNumber ());
			// Anything other than three numeric parts is rejected with `InvalidCastException`.
			Assert.Throws<InvalidCastException> (() => "1.2".ToVersionNumber ());
			Assert.Throws<InvalidCastException> (() => "1.a.3".ToVersionNumber ());
			Assert.False ("1.a.3".TryToVersionNumber (out int version));
			Assert.Equal (-1, version);
			Assert.Throws<InvalidCastException> (() => "1.2.3.4".TryToVersionNumber (out version));
		}

		[Fact]
		public void StringSearchesIgnoreCase ()
		{
			Assert.True ("Weekly News".ContainsAny (new [] { "sport", "NEWS" }));
			Assert.False ("Weekly News".ContainsAll (new [] { "weekly", "sport" }));
			// With no search terms, `ContainsAny` is false while `ContainsAll` is true, since no
			// term fails.
			Assert.False ("Weekly".ContainsAny (new string[0]));
			Assert.True ("Weekly".ContainsAll (new string[0]));
		}

		[Fact]
		public void EnsureHttpAddsASchemeOnlyWhereNoneIs ()
		{
			Assert.Equal ("http://example.com", "example.com".EnsureHttp ());
			// A scheme already present, in any letter case, is kept as it is.
			Assert.Equal ("HTTPS://Example.com", "HTTPS://Example.com".EnsureHttp ());
		}

		[Fact]
		public void EmailsAndPasswordsAreChecked ()
		{
			Assert.True (FormValidation.IsValidEmail ("reader@example.com"));
			// An address whose domain has no dot is refused.
			Assert.False (FormValidation.IsValidEmail ("reader@example"));
			Assert.Equal (PasswordScore.Blank, PasswordAdvisor.CheckStrength (""));
			// Short passwords score `VeryWeak` whether or not they mix kinds of character. Eight
			// mixed characters reach `Strong`, and twelve reach `VeryStrong`.
			Assert.Equal (PasswordScore.VeryWeak, PasswordAdvisor.CheckStrength ("Ab1"));
			Assert.Equal (PasswordScore.VeryWeak, PasswordAdvisor.CheckStrength ("abcd"));
			Assert.Equal (PasswordScore.Strong, PasswordAdvisor.CheckStrength ("Abcdef1!"));
			Assert.Equal (PasswordScore.VeryStrong, PasswordAdvisor.CheckStrength ("Abcdefghij1!"));
		}

		[Fact]
		public void AnnotationJsonMapsIdAndPageAndExtractsItsData ()
		{
			// "_id" maps to `Id` and "PageNumber" to `Page`; `ExtractData` then reads the `Data`
			// object as the requested annotation type.
			var annotation = JsonConvert.DeserializeObject<Annotation> (
				"{\"_id\":\"a1\",\"PageNumber\":3,\"Type\":\"Link\",\"Data\":{\"Url\":\"http://example.com\"}}");

			Assert.Equal ("a1", annotation.Id);
			Assert.Equal (3, annotation.Page);
			Assert.Equal ("http://example.com", annotation.ExtractData<LinkAnnotation> ().Url);
		}

		[Fact]
		public void TextViewStylesComeByCodeWithTheirScript ()
		{
			var sepia = TextViewStyle.GetStyleByCode (TextViewStyleCode.SepiaStyle);

			Assert.IsType<SepiaStyle> (sepia);
			// A code with no style of its own falls back to `LightStyle`.
			Assert.IsType<LightStyle> (TextViewStyle.GetStyleByCode ((TextViewStyleCode)99));
			// The style script sets the body background first and also carries the link, hover and
			// visited colours.
			Assert.StartsWith ("document.body.style.background='#F4E9DC';", sepia.GetStyleJS ());
			Assert.Contains ("a { color: #8CC63F;} a:hover { color:#29ABE2; } a:visited { color:#F7931E; }", sepia.GetStyleJS ());
		}

		[Fact]
		public void VideosAndNavItemsCompareByTheirKeys ()
		{
			var video = new VideoAnnotation { Title = "A", FileName = "v.mp4", SourceUrl = "http://v" };

			// Videos compare by file name and source URL only, so a different title is still
			// equal, while a missing source URL is not.
			Assert.Equal (video, new VideoAnnotation { Title = "B", FileName = "v.mp4", SourceUrl = "http://v" });
			Assert.NotEqual (video, new VideoAnnotation { FileName = "v.mp4" });
			// Navigation items compare by screen alone; the second constructor argument is
			// ignored. The overloaded operators also handle a null side.
			Assert.True (new MWNavItem (Screens.IssueView, null) == new MWNavItem (Screens.IssueView, PresentationStyle.Modal));
			Assert.True (new MWNavItem (Screens.IssueView) != null);
			Assert.False (new MWNavItem (Screens.IssueView) == new MWNavItem (Screens.WebView));
		}
	}
}
