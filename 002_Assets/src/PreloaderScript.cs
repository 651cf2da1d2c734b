/*
 * Shows a loading screen while a game asset bundle downloads, then switches to the Menu scene.
 * Start launches the StartDownload coroutine, which polls the download each frame and writes the
 * shared progress and loadingText fields. OnGUI reads those fields to draw the label, the stripe
 * and a sprite that slides across the screen as progress grows. FixedUpdate cycles the sprite
 * through a 4x4 sheet until a failure sets errorState.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class PreloaderScript : MonoBehaviour {
	private float progress = 0.00F;

	public Rect loadingTextRect = new Rect(0, 240, 640, 200);
	public Texture stripe;
	public Rect stripeRect = new Rect(64, 232, 512, 8);

	public Texture loadingTexture;
	public Rect loadingRect = new Rect(0, 136, 100, 100);
	public float walkFrequency = 0.06F;
	private int loadingIndex = 0;
	private String loadingText = String.Empty;

	private bool errorState = false;
	private String loadingString = "Preloading: {0:##}%";
	/*
	   LOADING INDEX (just for easier map..)
	   0 1 2 3
       4 5 6 7
       8 9 a b
       c d e f
	*/

	private float timer = 0.0F;

	public void OnGUI() {
		if(Event.current.type == EventType.Repaint) {
			GUIStyle style = GUI.skin.label;
			TextAnchor old = style.alignment;
			style.alignment = TextAnchor.UpperCenter;
			GUI.Label(loadingTextRect, loadingText, style);
			style.alignment = old;

			GUI.DrawTexture( stripeRect, stripe);

			// Slides the sprite from the left edge at progress 0 to the right edge at 1; with a
			// 640 wide screen and width 100, progress 0.5 gives x = 270.
			loadingRect.x = progress * (Screen.width - loadingRect.width);
			loadingRect.y = 136;
			// Picks one quarter-size tile in UV space, where y grows upward; index 5 gives x =
			// 0.25 and y = 0.75 - 0.25 = 0.5, the second tile of the second row.
			Rect r = new Rect(((loadingIndex%4)* 0.25F), 0.75F - 0.25F* (loadingIndex/4), 0.25F, 0.25F);

			Graphics.DrawTexture(loadingRect, loadingTexture, r, 0, 0, 0, 0);
		}
	}

	public void FixedUpdate() {
		if(!errorState) {
			timer += Time.deltaTime;

			// A loop rather than an if, so a long step advances several frames and keeps the
			// remainder.
			while(timer > walkFrequency) {
				loadingIndex = (loadingIndex + 1)%16;
				timer -= walkFrequency;
			}
		}
	}

	public void Start() {
		StartCoroutine(StartDownload());
	}

	public void OnReceiveString(String str) {
		loadingString = str;
	}

	public IEnumerator StartDownload() {
		String cdnURL = Utils.GetDataPath("Game.unity3d");

		if(Application.isEditor) {
			//If we're in the editor, the data path points into our machines Application Data, therefore create another string pointing
			//to the right location
			cdnURL = Utils.GetDataPath("../FL_Aldelor_Bin/dev/Game.unity3d");
		}

		WWW www = new WWW(cdnURL);

		while(!www.isDone) {
			progress = www.progress;
			loadingText = String.Format(loadingString, progress * 100);

			// Update the loading strobe
			yield return null;
		}

		if(www.error != null) {
			loadingText = ("Error loading: " + www.error);
			errorState = true;
		}
		else {
			progress = 1f;
			loadingText = String.Format(loadingString, progress * 100);

			// Only a finished download with an asset bundle leads to the Menu scene; otherwise the
			// screen stays on an error message.
			if( www.assetBundle != null ) {
				Application.LoadLevel("Menu");
			}
			else {
				loadingText = ("Error starting the game..");
				errorState = true;
				Debug.Log("Couldnt load resource: " + www.error);
			}
		}
	}
}
