/*
 * Serializable help-menu settings: layout rects, a window style and per-language descriptor sets,
 * from which the user's language picks one.
 */
using System;
using UnityEngine;

[Serializable]
[Editor]
public class LangHelpMenuDescriptor {
	public String lang;
	public HelpMenuDescriptor[] descs;
}

[Serializable]
[Editor]
public class HelpMenuConfig {
	public Rect helpMenuRect = new Rect(20, 0, 600, 400);
	public Rect helpMenuLabelRect = new Rect(45, 57, 512, 512);
	public Rect helpMenuButtonRect = new Rect(235, 342, 120, 25);

	public LangHelpMenuDescriptor[] langHelpMenuDescriptors;

	public GUIStyle windowStyle;
	
	public HelpMenuDescriptor[] GetHelpMenuDescriptors(){
		String lang = Persistent.GetNWC().GetUserLanguage();
		// The first exact lang match wins, so later duplicates are ignored; no match, including an
		// empty array, reaches the throw below.
		foreach(LangHelpMenuDescriptor desc in langHelpMenuDescriptors)
			if(desc.lang == lang)
				return desc.descs;

		throw new Exception("Couldn't find language " + lang + " in the help menu descriptors!");
	}
}
