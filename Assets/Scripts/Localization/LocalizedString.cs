/*
 * Fills TextMesh components with localized text at start and answers per-language font scaling
 * lookups. A single string ID goes to every display; with several IDs each display gets its own,
 * reusing the last ID once they run out, and with none nothing is set.
 */
using UnityEngine;

public class LocalizedString : MonoBehaviour {

	public LocalizationSystem.LocalizedType Type;
	public string[] StringID;
	public TextMesh[] DisplayedText;
	
	// Config
	public LocalizationSystem.LanguageFontScaling[] m_LocalisedFontScaling;

	void Start()
	{
		int stringIDArraySize = StringID != null ? StringID.Length : 0;
		
		if (stringIDArraySize == 1)
		{
			string displayedString = LocalizationSystem.getSingleton.getLocalizedString(StringID[0], Type);
			for (int i = 0; i < DisplayedText.Length; ++i)
			{
				DisplayedText[i].text = displayedString;
			}
		}
		else if (stringIDArraySize > 1)
		{
			// Set a separate string to each entry in DisplayedText array.
			for (int i = 0; i < DisplayedText.Length; ++i)
			{
				// E.g. 2 IDs and 4 displays map to indices 0, 1, 1, 1.
				int stringIndex = i < stringIDArraySize ? i : stringIDArraySize - 1;		// Fall back to using last string if we run out of string IDs.
				DisplayedText[i].text = LocalizationSystem.getSingleton.getLocalizedString(StringID[stringIndex], Type);
			}
		}
	}

	public LocalizationSystem.LanguageFontScaling GetLanguageFontScaling(SystemLanguage language, bool bLanguageIsAsian)
	{
		if (m_LocalisedFontScaling != null)
		{
			int numLanguages = m_LocalisedFontScaling.Length;
			for (int i = 0; i < numLanguages; ++i)
			{
				LocalizationSystem.LanguageFontScaling lang = m_LocalisedFontScaling[i];
				// The first entry naming the language, or marked AllAsian when the language is
				// Asian, wins; null comes back when none match.
				if (lang.m_Language == language ||
					(lang.m_LanguageType == LocalizationSystem.LanguageType.AllAsian && bLanguageIsAsian))
				{
					return lang;
				}
			}
		}

		return null;
	}
}
