/*
 * Runs the title scene: it shows a timed intro logo, then the main menu, with a menu model that
 * wobbles as the mouse moves and over time. Awake checks the required references and bootstraps
 * Persistent. It also chooses the intro or the main menu, depending on whether a game has already
 * started. Update moves the wobble and advances the intro timer, and OnGUI draws the popup queue,
 * the language popup and the current state.
 */
using System;
using UnityEngine;

[Serializable]
public class FLMenu : MonoBehaviour {
	public GameObject persistentPrefab;
	public Texture menuTexture;
	
	/// <summary>
	/// Seconds the intro stays up before switching to the main menu on its own. It also sets the
	/// fade rate in ShowIntro.
	/// </summary>
	float logoTime = 5.0f;
	Vector2 introLogoSize = new Vector2(489, 140);
	float introTimer = 0.0f;
	
	MenuState menuState = MenuState.MainMenu;
	
	public Transform wobbleTransform;
	public float wobbleMouseMultiplier = 10.0f;
	public float wobbleMouseMargin = 10.0f;
	public float wobbleMouseDecay = 1.0f;
	public float wobbleTimeMultiplier = 1.0f;
	public float wobbleTimeAmplitude = 5.0f;
	Vector2 wobbleVector = Vector2.zero;
	/// <summary>
	/// The starting rotation, captured in Awake. The wobble is always applied on top of it, so it
	/// never builds up across frames.
	/// </summary>
	Quaternion wobbleRotation;
	
	private static float virtualHeight = 1024.0f;
	
	GameObject menuBackground;

	// Main menu rows
	MainMenu mainMenu;

	// Language popup
	LanguagePopup languagePopup;

	public Rect versionLabelRect = new Rect(0, 0, 100, 100);
	public GUIStyle versionLabelstyle = null;

	public void Awake() {
		if(this.wobbleTransform == null) throw new Exception("Please assign thiswobbleTransform");
		if(this.menuTexture == null) throw new Exception("Please assign menuTexture");
		if(this.persistentPrefab == null) throw new Exception("Please assign persistentPrefab");

		this.wobbleRotation = this.wobbleTransform.rotation;
		this.mainMenu = (MainMenu) this.GetComponent(typeof(MainMenu));
		if(this.mainMenu == null) throw new Exception("Please add a mainMenu!");

		this.languagePopup = (LanguagePopup) this.GetComponent(typeof(LanguagePopup));
		if(this.languagePopup == null) throw new Exception("Please add a languagePopup!");

		Persistent.Bootstrap(this.persistentPrefab);

		this.menuBackground = GameObject.Find("/MenuPrefab/Menu_FBX");
		// The background stays hidden during the intro and is turned on by SelectMenu when the
		// main menu starts.
		Utils.SetEnabled(this.menuBackground, false);

		this.SelectMenu(Persistent.hasStartedGame ? MenuState.MainMenu : MenuState.Intro);

		Sounds.SetPlayerAudio(Camera.main.audio);

		Persistent.SetLockCursor(false);
	}

	public void Start()
	{
		Persistent.GetInstance().settings.Validate();
	}

	void StartMusic()
	{
		var music = MusicScript.GetInstance();
		if(music)
			music.SetMode("Title", 0);
		else
			Debug.Log("music is not present!");
	}

	public void Update()
	{
		switch(this.menuState)
		{
		case MenuState.MainMenu:
			if(this.wobbleTransform)
			{
				// Wobble from mouse
				this.wobbleVector.x = Mathf.Clamp(Input.GetAxis("Mouse Y") * this.wobbleMouseMultiplier + this.wobbleVector.x,
				                                  -this.wobbleMouseMargin, this.wobbleMouseMargin);

				// Mouse movement adds to the tilt, clamped to ±wobbleMouseMargin, and the tilt
				// then shrinks each frame. With decay 1 and a frame time of 0.02 s, it is
				// multiplied by 0.98.
				this.wobbleVector.x = this.wobbleVector.x * (1.0f - Time.deltaTime * this.wobbleMouseDecay);

				// Wobble from time
				this.wobbleVector.y = Mathf.Sin(Time.time * this.wobbleTimeMultiplier) * this.wobbleTimeAmplitude;

				// Apply
				Quaternion rot = Quaternion.Euler(this.wobbleVector.x, 0, this.wobbleVector.y);
				this.wobbleTransform.rotation = rot * this.wobbleRotation;
			}
			break;
		case MenuState.Intro:
			// The timer is still zero only on the first intro frame, because it is increased right
			// after, so the sound plays once.
			if (this.introTimer == 0.0f)
			{
				Sounds.PlayerPlay(MenuSounds.instance.zaldatiaIntro);
			}
			this.introTimer += Time.deltaTime;
			// The intro ends after logoTime, or on Fire1 once half a second of game time has
			// passed. Either way applies only while the game state is MENU.
			if(GameState.GetState() == GameState.MENU)
				if(this.introTimer > this.logoTime || (Input.GetButtonDown ("Fire1") && Time.time > 0.5f))
			{
				this.SelectMenu(MenuState.MainMenu);
				this.StartMusic();
			}
			break;
		}
	}

	public void OnGUI()
	{
		Persistent.DoGUIScaling();

		if (Event.current.type == EventType.Repaint)
		{
			Persistent.GetInstance().RenderMouseCursor();
			Persistent.GetInstance().DrawVignette();
		}

		// Language popup
		if(Persistent.GetPlatform().IsSteam() && this.menuState == MenuState.MainMenu && UserData.GetInstance().preferredLanguage == string.Empty)
		{
			this.languagePopup.Draw();
			if(this.languagePopup.IsDone()) this.languagePopup.Reset();
			// Turning off GUI.enabled makes every control drawn after this point inactive while
			// the popup is up.
			GUI.enabled = false;
		}

		if (this.menuState != MenuState.Intro)
			PopupQueue.GetInstance().OnGUI();

		switch(this.menuState)
		{
		case MenuState.MainMenu:
			this.DoMainMenu();
			break;
		case MenuState.Intro:
			this.ShowIntro();
			break;
		}
	}
	
	static void PlaySelectSound()
	{
		Sounds.PlayerPlay(MenuSounds.instance.select);
	}
	
	void SelectMenu(MenuState state)
	{
		this.menuState = state;
		
		PlaySelectSound();
		
		if(state == MenuState.MainMenu)
		{
			this.mainMenu.Init();
			Utils.SetEnabled(this.menuBackground, true);
			this.StartMusic();
		}
	}
	
	public void DoMainMenu() // draws the main menu
	{
		this.mainMenu.Draw();

		// Back to previous menu?
		if(this.mainMenu.IsDone())
			this.mainMenu.Reset();
	}

	public void ShowIntro() // draws the intro logo
	{
		var previousMatrix = GUI.matrix;
		// The identity matrix undoes the scaling from DoGUIScaling, so the logo is sized by hand
		// against a virtual height of 1024. At a screen height of 768, the scale is 0.75 and the
		// logo is about 367×105, centred.
		GUI.matrix = Matrix4x4.identity;
		if (introTimer > 0.2f)
		{
			float scale = Screen.height / virtualHeight;
			Vector2 size = scale * introLogoSize;
			var texturePosRect = new Rect(0.5f * (Screen.width - size.x), 0.5f * (Screen.height - size.y), size.x, size.y);
			var color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			float x = introTimer/logoTime;
			// The alpha is 0.5 − (1 − t/5)²: below zero until about 1.46 s, then rising to 0.5 at
			// five seconds.
			color.a = 0.5f - (1-x)*(1-x);
			Graphics.DrawTexture(texturePosRect, this.menuTexture, Utils.UVRect1024(466, 820, 489, 140), 0, 0, 0, 0, color);
		}

		GUI.matrix = previousMatrix;
	}
}
