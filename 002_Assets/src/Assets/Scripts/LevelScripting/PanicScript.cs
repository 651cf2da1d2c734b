/*
 * Shows one popup, drawn on every GUI pass, and frees the cursor. The popup shows a test message
 * when Persistent.Bootstrap returns true and the panic text otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class PanicScript : MonoBehaviour
{
	private Popup popup = null;
	public GameObject persistentPrefab;

	public void Start()
	{
		if (!persistentPrefab)
			throw new Exception("please assign persistentPrefab");

		if (Persistent.Bootstrap(persistentPrefab))
			popup = new Popup("Test Message", 0, null);
		else
			popup = new Popup(GameState.GetPanicText(), 0, null);

		Persistent.SetLockCursor(false);
	}

	public void OnGUI()
	{
		this.popup.OnGUI();
	}
}
