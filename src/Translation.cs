using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Display text by key, from the text asset Resources/Translations/{language}: one
	/// "key=text" per line, "#" starts a comment line, "\n" in a text is a line break. A
	/// language without its own asset uses the English one; a missing key shows the key itself.
	/// </summary>
	public static class Translation
	{
		const string DEFAULT_LANGUAGE = "en_EN";

		static Dictionary<string, string> texts;

		/// <summary>
		/// The chosen language code: the player's choice, else the language the server holds for
		/// the account, else English.
		/// </summary>
		public static string GetSavedLanguage()
		{
			string language = PlayerPrefs.GetString("PrefLang");
			if (!string.IsNullOrEmpty(language) && Constants.AVAILABLE_LANGUAGES.ContainsKey(language))
			{
				return language;
			}
			language = PlayerPrefs.GetString("prefsserverlang");
			if (!string.IsNullOrEmpty(language) && Constants.AVAILABLE_LANGUAGES.ContainsKey(language))
			{
				return language;
			}
			return DEFAULT_LANGUAGE;
		}

		/// <summary>
		/// (Re)loads the texts of the saved language.
		/// </summary>
		public static void LoadTranslationFromFile()
		{
			TextAsset asset = Resources.Load<TextAsset>("Translations/" + GetSavedLanguage());
			if (asset == null)
			{
				asset = Resources.Load<TextAsset>("Translations/" + DEFAULT_LANGUAGE);
			}

			Dictionary<string, string> loaded = new Dictionary<string, string>();
			if (asset != null)
			{
				string[] lines = asset.text.Split('\n');
				foreach (string rawLine in lines)
				{
					string line = rawLine.TrimEnd('\r');
					if (line.Length == 0 || line.StartsWith("#"))
					{
						continue;
					}
					int separator = line.IndexOf('=');
					if (separator <= 0)
					{
						continue;
					}
					string key = line.Substring(0, separator).Trim();
					string text = line.Substring(separator + 1).Replace("\\n", "\n");
					loaded[key] = text;
				}
			}
			else
			{
				Debug.LogError("Translation: no text asset found for " + GetSavedLanguage());
			}
			texts = loaded;
		}

		public static string GetText(string key)
		{
			if (key == null)
			{
				return string.Empty;
			}
			if (texts == null)
			{
				LoadTranslationFromFile();
			}
			string text;
			if (texts.TryGetValue(key, out text))
			{
				return text;
			}
			return key;
		}

		/// <summary>
		/// Replaces each "{name}" in the text with its value; a name written without braces is
		/// replaced where it stands (e.g. the words of a formation name).
		/// </summary>
		public static string TemplateReplace(string text, Dictionary<string, string> replacements)
		{
			if (string.IsNullOrEmpty(text) || replacements == null)
			{
				return text;
			}
			foreach (KeyValuePair<string, string> replacement in replacements)
			{
				if (string.IsNullOrEmpty(replacement.Key))
				{
					continue;
				}
				string value = replacement.Value ?? string.Empty;
				string placeholder = "{" + replacement.Key + "}";
				if (text.Contains(placeholder))
				{
					text = text.Replace(placeholder, value);
				}
				else
				{
					text = text.Replace(replacement.Key, value);
				}
			}
			return text;
		}

		/// <summary>
		/// The label of a contract-length search choice.
		/// </summary>
		public static string GetContractSearchEnquiryString(Constants.SearchEnquiry searchEnquiry)
		{
			int months;
			switch (searchEnquiry)
			{
				case Constants.SearchEnquiry.FreeAgent:
					return GetText("free-agent");
				case Constants.SearchEnquiry.ThreeMonths:
					months = 3;
					break;
				case Constants.SearchEnquiry.SixMonths:
					months = 6;
					break;
				case Constants.SearchEnquiry.TwelveMonths:
					months = 12;
					break;
				case Constants.SearchEnquiry.EighteenMonths:
					months = 18;
					break;
				default:
					months = 24;
					break;
			}
			return TemplateReplace(GetText("num-months"), new Dictionary<string, string> { { "months", months.ToString() } });
		}
	}
}
