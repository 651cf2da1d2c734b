/*
 * Picks the end-message texture for the user's language by exact string match on each descriptor's
 * lang. The first match wins, and a language with no entry throws.
 */
using System;
using UnityEngine;

[Serializable]
public class LangEndMessageDescriptor
{
	public string lang;
	public Texture endMessageTexture;
}

[Serializable]
public class EndMessageDescs : MonoBehaviour
{
	public LangEndMessageDescriptor[] langEndMessageDescriptors;

	public Texture GetEndMessageTexture()
	{
		var language = Persistent.GetNWC().GetUserLanguage();
		
		foreach (var lang in langEndMessageDescriptors)
		{
			if (lang.lang == language)
				return lang.endMessageTexture;
		}		
		
		throw new Exception("Couldn't find language " + language + " in the end message descriptors!");
	}
}
