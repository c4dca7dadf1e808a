/*
 * Both tests build a Loca on a new GameObject, mark it loaded and feed it TMX text through
 * ReadLanguageData; a key is looked up as the prefix, two underscores and the tuid.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The translations as Loca reads and looks them up.
/// </summary>
public class LocaTests
{
	/// <summary>
	/// Builds a minimal TMX document with one unit, tuid, holding one variant in lang.
	/// </summary>
	private static string Tmx(string lang, string tuid, string text)
	{
		return "<!DOCTYPE tmx SYSTEM \"%$DTDPATH$%\"><tmx version=\"1.4\"><body><tu tuid=\"" + tuid + "\"><tuv xml:lang=\"" + lang + "\"><seg>" + text + "</seg></tuv></tu></body></tmx>";
	}

	[Fact]
	public void FilesOfOnePrefixAddLanguagesWithoutOverwriting()
	{
		Loca loca = new GameObject("Loca").AddComponent<Loca>();
		loca.loaded = true;
		loca.ReadLanguageData("Test", Tmx("en-US", "greeting", "Hello $name$"));
		// The second file repeats the en-US greeting as "Hi" and adds de-DE; en-US must keep the
		// first text, so a later file of the same prefix only adds.
		loca.ReadLanguageData("Test", Tmx("en-US", "greeting", "Hi").Replace("</tu>", "</tu><tu tuid=\"greeting\"><tuv xml:lang=\"de-DE\"><seg>Hallo</seg></tuv></tu>"));
		loca.currentLanguage = "en-US";
		Assert.Equal("Hello Ann", loca.TranslateItem("Test__greeting", new TranslateOption("$name$", "Ann")));
		loca.currentLanguage = "de-DE";
		Assert.Equal("Hallo", loca.TranslateItem("Test__greeting"));
		Object.Destroy(loca.gameObject);
	}

	[Fact]
	public void AMissingKeyOrLanguageShowsAsTheKey()
	{
		Loca loca = new GameObject("Loca").AddComponent<Loca>();
		loca.loaded = true;
		loca.SetLanguage("de-DE");
		Assert.Equal("BD__no.such.key", loca.TranslateItem("BD__no.such.key"));
		// A key present only in en-US also falls back to the key while the language is de-DE.
		loca.ReadLanguageData("Test", Tmx("en-US", "english.only", "Hello"));
		Assert.Equal("Test__english.only", loca.TranslateItem("Test__english.only"));
		Object.Destroy(loca.gameObject);
	}
}
