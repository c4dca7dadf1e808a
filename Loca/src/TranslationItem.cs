/*
 * Holds one translation unit: its file prefix, tuid and text for each language code.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TranslationItem
{
	public string tuid;
	public string prefix;
	public string lang;
	public Dictionary<string, string> translations = new Dictionary<string, string>();
}
