using UnityEngine;

[System.Serializable]
public class PopupConfig : MonoBehaviour {
	public PopupDescriptor[] descriptors = null;
	
	public int maxLineLength = 60;
	
	// Style of the popup window
	public GUIStyle windowStyle = null;
	// Style of the labels in the popup
	public GUIStyle labelStyle = null;
	// Rectangle the label must be drawn in
	public Rect labelRect = new Rect(0, 0, 325, 20);
	// Space to add below every label line
	public int labelOffset = 20;
	// Rectangle of the OK button (if needed)
	public Rect okButtonRect = new Rect(120, 8, 90, 26);
	// The style of all buttons
	public GUIStyle buttonStyle = null;
}
