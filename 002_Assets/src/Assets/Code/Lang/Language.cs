/*
 * Loads a per-language XML bundle of key-to-string messages into a shared static table and serves
 * lookups from it. Init or ChangeLanguage calls SetLanguage, which parses "msg" elements into a
 * fresh table, applies the number culture, then runs the LoadFont coroutine on the Persistent
 * object. Only once the font description and texture have both loaded does that table replace the
 * live messages, so the old bundle stays in use while loading and after a failure.
 */
using System.Collections;
using System.Globalization;
using System.Xml;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Language
{
	/// <summary>
	/// Stays invariant until SetCulture succeeds; a failed culture lookup keeps the previous value.
	/// </summary>
	public static CultureInfo cultureInfo = CultureInfo.InvariantCulture;


	static Hashtable messages = new Hashtable();

	public static string Get(string key) {
		if( messages == null ) {
			return string.Empty;
		}
		
		object o = messages[ key ];
		// A missing key yields "??" plus the key, e.g. "??TITLE", so gaps show on screen.
		if( !RuntimeServices.ToBool( o ) ) { 
			return "??" + key;
		}
		return (string)o;
	}
	
	public static string Get(string key, string defaultValue) {
		if( messages == null ) {
			return string.Empty;
		}
		
		object o = messages[ key ];
		return (string)( RuntimeServices.ToBool( o ) ? o : defaultValue );
	}
	
	public static void Put( string key, string value ) {
		messages[ key ] = value;
	}
	
	// internal function that will switch language to lang and load corresponding message bundle
	
	static void SetLanguage(string lang, bool doswitch)
		{
		
		string path = GetLanguageFile("lang-" + lang + ".xml");
		int count = 0;
		XmlTextReader xr = null;
		try {
			path = path.Substring(Extensions.get_length("file://"));
			xr = new XmlTextReader(path);
			xr.XmlResolver = null;
		} catch (System.Exception e) {
			CrashAndBurn("Couldn't find message bundle at " + path);
			return;
		}
		
		Hashtable langmap = new Hashtable();
	
		while (!xr.EOF) {
			if (xr.NodeType == XmlNodeType.Element && xr.Name == "msg") {
                string key = xr.GetAttribute("name");
				  
                // ReadInnerXml moves the reader past the element, so this branch needs no Read
                // call of its own.
                string message = xr.ReadInnerXml().Trim();

				// Turns the two-character sequence backslash-n written in the XML into a real line
				// break.
				message = message.Replace ("\\n", "\n");
				langmap[key] = message;
				++count;
			}
			else xr.Read();
		}
		xr.Close();
		
		Debug.Log("Using " + count + " messages from message bundle at: " + path);
	
		object gameNumberFormat = langmap["GAME_NUMBER_FORMAT"];
		object currencySymbol = langmap["CURRENCY_SYMBOL"];


		// The culture changes here, but the messages change only after the font has loaded.
		SetCulture( (string) gameNumberFormat, (string) currencySymbol);
		
		object genericFontName = langmap["FONT_NAME"];
		
		// start loading the font
		var persistent = Persistent.GetInstance();
		
		persistent.StartCoroutine(LoadFont( (string) (genericFontName), langmap, doswitch) );
		}
	
	static IEnumerator LoadFont(string fontName, Hashtable langmap, bool doswitch) {
		string fontfile = GetLanguageFile("font-" + fontName + ".fnt");
		WWW www = new WWW(fontfile);
		yield return www;
		
		if (www.error != null ) {
			CrashAndBurn("error loading fontdesc at: " + fontfile);
			yield break;			
		}
		
		string fonttexfile = GetLanguageFile("font-" + fontName + "_0.png");
		WWW wwwtex = new WWW(fonttexfile);
		yield return wwwtex;
		
		if ( wwwtex.error != null) {
			CrashAndBurn("error loading font texture at: " + fonttexfile);
			yield break;
		}

		messages = langmap;
		JFont jf = new JFont(www.data, wwwtex.texture);
		SGUI.SetFont(jf);
		// doswitch is true only when called from Init, which moves the game state on;
		// ChangeLanguage leaves the state alone.
		if (doswitch)
			GameState.SetState(GameState.INITIALIZED, GameState.INITIALIZED_2);
		yield return null;
	}
	
	
	public static void Init() {
		messages = new Hashtable();
		if( Utils.IsWebPlayer() ) {
			// The web player reads no file here; the table stays empty until Put fills it.
			Application.ExternalCall("PutMessageBundle", string.Empty );
		} else {
			string lang = Persistent.GetNWC().GetUserLanguage();

			if( lang == string.Empty ) { lang = "EN"; }
		
			SetLanguage(lang, true);
		}
	}
	
	static string GetLanguageFile( string file ) {
		string filepath = "Language/" + file;
		if( Utils.IsEditor() ) {
			// prepend the assets directory in the editor
			filepath = "Assets/Data/" + filepath;
		}
		return Utils.GetDataPath( filepath );
	}
	
	public static void ChangeLanguage(string lang) {
		SetLanguage(lang, false);
	}
	
	static void SetCulture( string cultureName, string currencySymbol ) {
		try {
			CultureInfo ci = CultureInfo.GetCultureInfo(cultureName);
			// Cultures from GetCultureInfo are read-only, so the clone is what lets the currency
			// fields be set; zero decimal digits shows currency as whole numbers.
			ci = (CultureInfo) ci.Clone();
			ci.NumberFormat.CurrencySymbol = currencySymbol;
			ci.NumberFormat.CurrencyDecimalDigits = 0;
			cultureInfo = ci;
		} catch (System.Exception e) {
			Debug.Log( "error retrieving culture with name " + cultureName);
		}
	}
	
	static void CrashAndBurn( string msg ) {
		Debug.LogError( "Failure reading messages: " + msg );
		
		if( !Application.isEditor ) {
			Persistent.GetPlatformPlugin().CrashAndBurn( msg ); 
		} else {
			// In the editor, Debug.Break pauses play instead of calling the platform plugin.
			Debug.Break();
		}
		Application.Quit();
	}
}
