/*
 * A lookup table of language descriptors, searched linearly by ISO name or by display name. Each
 * search returns the first exact match, or null when none matches.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageDescriptor
{
	public string language;
	public Texture2D menuTexture;
	public string isoLanguageName;
}

[Serializable]
public class LanguageDescs : MonoBehaviour
{
	public LanguageDescriptor[] languageDescriptors;

	public LanguageDescriptor FindByIsoLanguageName(string isoLanguageName)
	{
		foreach (var lang in languageDescriptors)
		{
			if (lang.isoLanguageName == isoLanguageName)
				return lang;
		}
		
		return null;
	}
	
	public LanguageDescriptor FindByLanguageName(string language)
	{
		foreach (var lang in languageDescriptors)
		{
			if (lang.language == language)
				return lang;
		}
		
		return null;
	}
}
