/*
 * Shows a level's story as full-screen images with localised captions, then a loading screen.
 * SetValues supplies parallel image and caption-key arrays and must run before Draw, which throws
 * if either is missing. Init checks the config asset. Update advances one page on a timeout or a
 * Fire1 press, but only in the pre-game await-click state; once the last page is passed it
 * switches the game state to in-game, and Draw shows the loading screen from then on.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class StoryMenu : MissionBaseMenu 
{
	public StoryMenuConfigScript storyMenuConfigScript;
	private StoryMenuConfig storyMenuConfig;
	
	private Texture[] storyTextures;
	private String[] storyDescriptions;
	/// <summary>
	/// Index into both arrays. A value at or past their length means the story is over, and Draw
	/// then shows the loading screen.
	/// </summary>
	private int storyIndex = 0;
	private float storyTimer = 0;

	
	public StoryMenu() {}
	
	override public void Init()
	{
		base.Init();
		
		// initialize the config
		if (!storyMenuConfigScript)
			throw new Exception( "Please assign a storyMenuConfigScript!" );
		storyMenuConfig = storyMenuConfigScript.config;
		
		if (storyMenuConfig == null)
			throw new Exception("Please assign storyMenuConfig");
		
		if (!storyMenuConfig.loadingTexture)
			throw new Exception ("Please assign loadingTexture");
	
		if (!storyMenuConfig.loadingStripe)
			throw new Exception ("Please assign loadingStripe");
	}
	
	// the textures and descriptions are dependent of the level we play
	// in order to keep the menu independent, we pass them as variables
	public void SetValues( Texture[] storyTextures, String[] storyDescriptions )
	{
		this.storyTextures = storyTextures;
		this.storyDescriptions = storyDescriptions;
		
		// The lengths must match because one storyIndex picks both the image and the caption. A
		// null array fails here on Length.
		if( this.storyTextures.Length != this.storyDescriptions.Length ) 
			throw new Exception("storyTextures has a different size then storyDescriptions!") ;
	}
	
	// update is here instead off main, since we don't want to update the time when the menu is not in focus
	public void Update()
	{
		storyTimer += Time.deltaTime;
		
		// check if the player presses the mouse
		if(GameState.GetState() == GameState.PREGAME_AWAIT_CLICK)
		{
			// The configured storyTime elapsing or a click each advance one page. With three
			// images, the third advance makes storyIndex 3 and starts the switch to play.
			if(storyTimer > storyMenuConfig.storyTime || Input.GetButtonDown( "Fire1" )) 
			{ 
				storyIndex++;
				
				storyTimer = 0;
				
				if(storyIndex >= storyTextures.Length)
					StartCoroutine( NextLevelCoroutine() );
			}
		}
	}
	
	private IEnumerator NextLevelCoroutine()
	{
		// remove focus from the menu as we want to load the game asap
		GameState.SetState(GameState.PREGAME_AWAIT_CLICK, GameState.GAME );
		
		yield return null;
	}
 
 	override public void Draw()
	{
		if (storyTextures == null)
			throw new Exception("there are no story textures assigned!");
		
		if (storyDescriptions == null)
			throw new Exception("there are no story descriptions assigned!");
			
		// remove any tranformation
		Matrix4x4 savedMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		
		
		// Images are fitted to a 1.6 aspect box. On 1920×1080 the ratio is about 1.778 and scale
		// is 0.9, so dx is 192 and the image is 1728 wide from x 96. On 1024×768 scale is 1.2, so
		// dy is 153.6 and the image is 614.4 high from y 76.8.
		float screenRatio = (1.0f * Screen.width / Screen.height);
		float targetRatio = 1.6f;
		float scale = targetRatio / screenRatio;
				
		if(storyIndex < storyTextures.Length)
		{
			// stretch the texture as large as possible
			Rect storyTextureRect = new Rect (0, 0, Screen.width, Screen.height);
			if (scale < 1)
			{
				float dx = (1 - scale) * Screen.width;
				storyTextureRect.x = 0.5f*dx;
				storyTextureRect.width -= dx;
			}
			else if (scale > 1)
			{
				float dy = (scale - 1) * Screen.height;
				storyTextureRect.y = 0.5f*dy;
				storyTextureRect.height -= dy;
			}
			Graphics.DrawTexture(storyTextureRect, storyTextures[storyIndex], Utils.UVRect1024(0,0,1024,640),0,0,0,0);
			
			Rect storyLabelRect = new Rect();
			// storyRect is given in percent of the screen, so x 10 on a 1920-wide screen gives 192
			// pixels.
			storyLabelRect.x = Screen.width * storyMenuConfig.storyRect.x / 100.0f;
			storyLabelRect.y = Screen.height * storyMenuConfig.storyRect.y / 100.0f;
			storyLabelRect.width = Screen.width * storyMenuConfig.storyRect.width / 100.0f;
			storyLabelRect.height = Screen.height * storyMenuConfig.storyRect.height / 100.0f;
			
			SGUI.Label(storyLabelRect, Language.Get(storyDescriptions[storyIndex]), storyMenuConfig.storyLabelStyle);
		}
		else 
		{
			// load ingame texture
			GUIStyle labelStyle = GUI.skin.label;
			// GUI.skin.label is the shared skin style, so its alignment is changed just for this
			// label and put back below.
			var save = labelStyle.alignment;
			labelStyle.alignment = TextAnchor.UpperCenter; 
			
			Rect r = storyMenuConfig.loadingTextRect;
			// Each loading rect keeps its configured size but is centred. Its configured x is
			// ignored, and its configured y is an offset from the vertical centre.
			r.x = 0.5f * (Screen.width - storyMenuConfig.loadingTextRect.width); 
			r.y = 0.5f * (Screen.height - storyMenuConfig.loadingTextRect.height) + storyMenuConfig.loadingTextRect.y; 
			SGUI.Label( r, Language.Get("MENU_LOADING"), labelStyle ); 
			
			// restore the default text alignement
			labelStyle.alignment = save;
				
			r = storyMenuConfig.stripeRect;		
			r.x = 0.5f * (Screen.width - storyMenuConfig.stripeRect.width);
			r.y = 0.5f * (Screen.height - storyMenuConfig.stripeRect.height) + storyMenuConfig.stripeRect.y;				
			GUI.DrawTexture(r, storyMenuConfig.loadingStripe);
			
			// report
			r = storyMenuConfig.loadingRect;		
			r.x = 0.5f * (Screen.width - storyMenuConfig.loadingRect.width);
			r.y = 0.5f * (Screen.height - storyMenuConfig.loadingRect.height) + storyMenuConfig.loadingRect.y;
			
			int enemySprite = 13;				
			// Selects one quarter-by-quarter UV cell. 13 % 4 gives column 1 (u 0.25), and 13 / 4
			// gives 3, so v is 0.75 − 0.75 = 0.
			Rect enemyRect = new Rect(	enemySprite % 4 * 0.25f, 0.75f - 0.25f * (enemySprite / 4), 0.25f, 0.25f);
			Graphics.DrawTexture(r, storyMenuConfig.loadingTexture, enemyRect,0,0,0,0);
		}
		
		// restore the matrix
		GUI.matrix = savedMatrix;
	}

	override public void Main ()
	{
		
	}
}
