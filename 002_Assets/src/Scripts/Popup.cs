/*
 * Shows a centred message window drawn with Unity's immediate-mode GUI, which callers draw each
 * GUI pass from OnGUI and poll with IsDone. The constructor turns flag bits into booleans and
 * fills variables into the text. OnGUI sizes and centres the window from the size measured on the
 * previous pass, or half the screen while that is zero. DrawWindow wraps the text, draws text
 * lines or one placeholder image, writes the measured width and height back into windowSize, and
 * handles the OK button, which ends the popup and reports the id for network popups.
 */
using UnityEngine;
using System; // Needed for Exception
using System.Collections; // Needed for Hashtable

[System.Serializable]
public class Popup {
	/// <summary>
	/// Static, so it is looked up once on the first OnGUI and then shared by every popup.
	/// </summary>
	private static PopupConfig config;
	
	/// <summary>
	/// Bit flags for the constructor, combined with |, for example PU_SHOWOK | PU_NETWORK gives 9.
	/// </summary>
	public static int PU_SHOWOK = 1 << 0;
	public static int PU_ONEFRAME = 1 << 1;
	public static int PU_SOUND_POSITIVE = 1 << 2;
	public static int PU_NETWORK = 1 << 3;
	
	private string id = null;
	private Texture2D texture = null;
	private bool isDone = false;
	private string text = null;
	
	private bool positive_sound = false;
	/// <summary>
	/// Makes the open sound play only on the first OnGUI pass.
	/// </summary>
	private bool reachedSecondFrame = false;
	
	private bool fromNetwork = false;
	private bool showOkButton = false;

	private Rect windowRect = new Rect();
	/// <summary>
	/// Stays zero until DrawWindow has measured the content; a zero component means half the screen
	/// size is used.
	/// </summary>
	private Vector2 windowSize = new Vector2();
	
	public Popup(string text, int flags, Hashtable variables) {
		if ((flags & PU_SHOWOK) != 0) {
			showOkButton = true;
		}
		if ((flags & PU_ONEFRAME) != 0) {
			// The popup reports done at once, so a caller that polls IsDone after drawing shows it
			// for a single pass.
			isDone = true;
		}
		if ((flags & PU_SOUND_POSITIVE) != 0) {
			positive_sound = true;
		}
		if ((flags & PU_NETWORK) != 0) {
			fromNetwork = true;
			// Network popups need an id, which the OK button later reports back.
			id = variables["id"] as String;
			
			if (id == null) throw new Exception ("id was not set!");
		}
		
		if (variables == null) variables = new Hashtable();
		
		text = Utils.SubstituteVariables(text, variables);

		this.text = text;
	}
	
	public bool IsDone() {
		return isDone;
	}
	
	public void OnGUI() {
		if (!config) {
			config = Persistent.GetInstance().popupConfig;
			if (!config) {
				Debug.Log("couldn't find config");
				return;
			}
		}
		
		// Uses the previous pass's measured size, so the window settles on its content size after
		// the first drawn frame.
		float w = windowSize.x != 0 ? windowSize.x : Screen.width/2;
		float h = windowSize.y != 0 ? windowSize.y : Screen.height/2;
		
		windowRect = new Rect((Screen.width - w)/2, (Screen.height - h)/2, w, h);
		
		SGUI.Window(MainMenu.WINDOW_ID_POPUP, windowRect, DrawWindow, string.Empty, config.windowStyle);
		GUI.BringWindowToFront(MainMenu.WINDOW_ID_POPUP);
		// Disables every GUI control drawn after the popup in this pass, so controls behind it
		// cannot be clicked.
		GUI.enabled = false;
		
		if (!reachedSecondFrame) {
			Sounds.PlayerPlay(positive_sound ? MenuSounds.instance.popupsPositive : MenuSounds.instance.popupsNegative);
			reachedSecondFrame = true;
		}
	}
	
	/// <summary>
	/// Wraps each line to at most config.maxLineLength characters, breaking at the last space at or
	/// before that limit, or cutting hard when there is none. Example with limit 10 and "hello big
	/// world": the last space at or before index 10 is at 9, giving "hello big"; the rest, "world",
	/// fits and is added whole.
	/// </summary>
	Array CheckForTooLongLines(string[] lines) {
		UnityScript.Lang.Array lines_new = new UnityScript.Lang.Array();
		
		foreach (string line in lines) {
			string l = line;
			if (l.Length > config.maxLineLength) {
				while (l.Length > config.maxLineLength) {
					int index = l.LastIndexOf(" "[0], config.maxLineLength);
					string part = string.Empty;
					
					if (index == -1) {
						part = l.Substring(0, config.maxLineLength);
						l = l.Substring(part.Length);
					}
					else {
						part = l.Substring(0, index);
						// Skips the space the line was broken at, so the next part does not start
						// with it.
						l = l.Substring(part.Length + " ".Length);
					}
					
					lines_new.Add(part);
				}
				if (l.Length > 0) lines_new.Add(l);
			}
			else {
				lines_new.Add(l);
			}
		}
		return lines_new.ToBuiltin(typeof(string));
	}
	
	void DrawWindow(int windowId) {
		float y = config.labelRect.y;
		string[] lines = text.Split("\n"[0]);
		
		lines = (string[])CheckForTooLongLines(lines);
		
		foreach (string l in lines) {
			Rect r = config.labelRect;
			r.y = y;
			r.width = windowSize.x != 0 ? windowSize.x : Screen.width/2;
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(l, @"\$\{POPUP_IMAGE_(.*?)\}");
			
			if (m.Success) {
				string popupImageId = m.Groups[1].ToString();
				
				// On the first pass the texture is only looked up in the config descriptors, and
				// it is drawn from the next pass on.
				if (texture == null) {
					foreach (PopupDescriptor descriptor in Popup.config.descriptors) {
						if (descriptor.id == popupImageId) {
							if (descriptor.texture == null) throw new Exception("Please assign texture: " + popupImageId);
							texture = descriptor.texture;
							break;
						}
					}
					if (texture == null) throw new Exception("Couldn't find descriptor for texture: " + popupImageId);
				}
				else {
					// Centres the image horizontally in the window and moves y down by its height.
					r = new Rect((windowRect.width - texture.width)/2, y, texture.width, texture.height);
					
					GUI.DrawTexture(r, texture);
					y += texture.height;
				}
			}
			else {
				SGUI.Label(r, l, config.labelStyle);
				y += config.labelOffset;
				
				var d = SGUI.GetDimensions(r, l, config.labelStyle);
				// Grows the stored width to the widest label measured, which OnGUI uses to size
				// the window.
				if (d.x > windowSize.x) {
					windowSize.x = d.x;
				}
			}
		}
		
		if (showOkButton) {
			Rect r = config.okButtonRect;
			
			r.y += y;
			// Centres the button in the current window width.
			r.x = windowSize.x != 0 ? windowSize.x : Screen.width/2;
			r.x = (r.x - r.width) * 0.5f;
			if (SGUI.Button(r, "OK", config.buttonStyle)) {
				if (fromNetwork && id != null) {
					Persistent.GetNWC().ClickedPopupButton(id);
				}
				isDone = true;
				Sounds.PlayerPlay(MenuSounds.instance.select);
			}
			y = r.y + r.height;
		}
		
		// Stores the content height for OnGUI to size the window on the next pass.
		windowSize.y = y;
	}
}
