using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class PopupQueue {
	private static PopupQueue instance;

	private Queue popups = new Queue();

	public static PopupQueue GetInstance() {
		if (instance == null) instance = new PopupQueue();
		return instance;
	}

	public void AddPopup(string text, int flags, Hashtable args) {
		popups.Enqueue(new Popup(text, flags, args));
	}

	public void AddPopup(string text, int flags) {
		AddPopup(text, flags, null);
	}

	public bool HasPopups() {
		return popups.Count > 0;
	}

	// Draws the first popup in screen pixels (Popup centres itself on the screen); it leaves once done and drawn.
	public void OnGUI() {
		if (popups.Count == 0) return;
		Popup popup = (Popup) popups.Peek();

		Matrix4x4 saved = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		popup.OnGUI();
		GUI.matrix = saved;

		if (Event.current.type == EventType.Repaint && popup.IsDone()) popups.Dequeue();
	}
}
