/*
 * Draws the in-game heads-up display each GUI repaint from one texture atlas, through a Drawer
 * that places sprites relative to a movable cursor, plus a second Drawer for the animated score
 * bucket. Start creates the drawers, so every draw method depends on it having run first. OnGUI
 * reads state from FLSystem, Persistent, ScoreSystem, UserData, the tent and the wave spawner. It
 * draws the damage tint, vignette, score, crosshair, hit arrows, timer, radar blips, weapon ammo,
 * health, XP and level, and the end-of-game banner. Other code drives the short-lived effects by
 * setting timers and flags through the public setters and the network-event parser.
 */
using System;

[System.Serializable]
public class FLHUD : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUISkin skin;
	private UnityEngine.Transform townHallTransform;
	/// <summary>
	/// Radius in HUD pixels that a blip reaches when its object is at radarRadiusWorld distance or
	/// farther; see ProjectMinimap.
	/// </summary>
	public float radarRadiusHUD = 120.0F;
	public float radarRadiusWorld = 100.0F;
	public UnityEngine.Texture hudTexture;
	public UnityEngine.Texture bucketTexture;
	public UnityEngine.Texture damageTexture;
	public EndMessageDescs endMessageDescs;
	public UnityEngine.Texture sniperScopeTexture;
	TentScript tentScript;
	/// <summary>
	/// Source rectangles in the HUD atlas, in pixels of a 2048x1024 layout; the ones with 1024
	/// added to x sit in its right half.
	/// </summary>
	private static UnityEngine.Rect batteryRect = new UnityEngine.Rect(670, 937, 24, 31);
	private static UnityEngine.Rect timeLeftRect = new UnityEngine.Rect(472, 399, 180, 67);
	private static UnityEngine.Rect civiliansLeftRect = new UnityEngine.Rect(269, 11, 325, 177);
	private static UnityEngine.Rect townhallBlipRect = new UnityEngine.Rect(273, 262, 69, 56);
	private static UnityEngine.Rect toolboxBlipRect = new UnityEngine.Rect(223, 298, 34, 30);
	private static UnityEngine.Rect ammoboxBlipRect = new UnityEngine.Rect(214, 345, 46, 26);
	private static UnityEngine.Rect minigunBlipRect = new UnityEngine.Rect(154, 345, 45, 25);
	private static UnityEngine.Rect tentBlipRect = new UnityEngine.Rect(154, 275, 59, 46);
	private static UnityEngine.Rect enemyBlipRect = new UnityEngine.Rect(24, 302, 18, 18);
	private static UnityEngine.Rect blackPixelRect = new UnityEngine.Rect(912, 53, 1, 1);
	private static UnityEngine.Rect crosshairRectH = new UnityEngine.Rect(367, 317, 34, 12);
	private static UnityEngine.Rect crosshairRectV = new UnityEngine.Rect(377, 273, 12, 34);
	private static UnityEngine.Rect headShotKillRect = new UnityEngine.Rect(203, 935, 123, 79);
	private static UnityEngine.Rect normalKillRect = new UnityEngine.Rect(315, 935, 123, 79);
	private static UnityEngine.Rect explodeKillRect = new UnityEngine.Rect(433, 935, 123, 79);
	/// <summary>
	/// Bottom-left panel group; health, XP, level and level-up pieces below are positioned by their
	/// own spacers from the bottom-left screen corner.
	/// </summary>
	private static UnityEngine.Rect healthAndXPBarRect = new UnityEngine.Rect(1024 + 40, 25, 280, 90);
	private static UnityEngine.Rect levelRect = new UnityEngine.Rect(1024 + 54, 126, 78, 82);
	private static UnityEngine.Rect levelUpRect = new UnityEngine.Rect(1024 + 204, 126, 78, 82);
	private static UnityEngine.Rect healthRect = new UnityEngine.Rect(1024 + 143, 132, 18, 12);
	private static UnityEngine.Rect XPRect = new UnityEngine.Rect(1024 + 146, 146, 10, 18);
	private static UnityEngine.Rect XPActiveRect = new UnityEngine.Rect(1024 + 178, 146, 10, 18);
	private static UnityEngine.Rect healthBarRect = new UnityEngine.Rect(1024 + 91, 82, 212, 12);
	private static UnityEngine.Rect XPBarRect = new UnityEngine.Rect(1024 + 97, 102, 197, 18);
	private static UnityEngine.Rect radarRect = new UnityEngine.Rect(8, 8, 248, 248);

	/// <summary>
	/// Panel drawn behind the score number in DrawScore.
	/// </summary>
	private static UnityEngine.Rect scoreBackgroundRect = new UnityEngine.Rect(314, 132, 282, 59);


	/// <summary>
	/// Which end banner band UpdateEndTexture draws; ET_NONE (0) means none, and the value is used
	/// to index textureVDiv.
	/// </summary>
	private int endTextureIndex = ET_NONE;
	private float endTextureTimer = 0.0F;
	private UnityEngine.Color hudBlendColor = UnityEngine.Color.grey;
	private UnityEngine.Color hudTextColor = UnityEngine.Color.grey;
	public static int ET_NONE = 0;
	public static int ET_LOSE_PLAYER_DEAD = 1;
	public static int ET_LOSE_CIVILIANS_DEAD = 2;
	public static int ET_WIN = 3;
	/// <summary>
	/// V-coordinate boundaries of three stacked bands in the end-message texture: band k spans
	/// textureVDiv[k] to textureVDiv[k-1]. For ET_WIN (3) that is 0.0 to 0.378; for
	/// ET_LOSE_PLAYER_DEAD (1) it is 0.71 to 1.0.
	/// </summary>
	private static float[] textureVDiv = new float[] { 1.0F, 0.71F, 0.378F, 0.0F };
	private static UnityEngine.Rect chickenBossHealthRect = new UnityEngine.Rect(1410, 685, 550, 150);
	private static UnityEngine.Rect chickenBossHealthFillupRect = new UnityEngine.Rect(1478, 773, 473, 17);
	private static UnityEngine.Rect chickenBossHealthFillupColorRect = new UnityEngine.Rect(1167, 152, 1, 1);

	/// <summary>
	/// Turned on by SetChickenBossHealthPercentage; nothing here turns it off again.
	/// </summary>
	private bool drawChickenBossHealth = false;
	/// <summary>
	/// Fill fraction of the boss bar, used as a multiplier of the fill width, so 0.5 fills half of
	/// it.
	/// </summary>
	private float chickenBossHealthPercentage = 0.0f;

	/// <summary>
	/// These rects are static, so the values assigned here replace the defaults for every FLHUD
	/// instance, not just this one, and persist after this object is gone.
	/// </summary>
	public void InitHUDConfig(HudConfig hudConfig)
	{
		civiliansLeftRect = hudConfig.civiliansLeftRect;
		townhallBlipRect = hudConfig.townhallBlipRect;
		townHallTransform = hudConfig.townHallTransform;
		hudBlendColor = hudConfig.hudBlendColor;
		hudTextColor = hudConfig.hudTextColor;
	}
	private Weapon currentWeapon;
	/// <summary>
	/// Index into entranceRects, so it must stay within 0 to 5.
	/// </summary>
	private int entranceState = 0;
	/// <summary>
	/// Shown as the current count next to the total civilian count; Start resets it to the total.
	/// </summary>
	private int civiliansLeft = 0;
	private int renderEntrance = 0;
	public UnityEngine.Vector2 entranceSpacer = new UnityEngine.Vector2(10, 10);
	public UnityEngine.Vector2 civiliansLeftSpacer = new UnityEngine.Vector2(25, 25);
	public UnityEngine.Vector2 civiliansLeftTextSpacer = new UnityEngine.Vector2(218, 65);
	public UnityEngine.Vector2 timeLeftSpacer = new UnityEngine.Vector2(10, 10);
	public UnityEngine.Vector2 radarSpacer = new UnityEngine.Vector2(10, 10);
	/// <summary>
	/// Offsets from the top-left screen corner for the score panel, the score text and, relative to
	/// the score text, the bucket icon.
	/// </summary>
	public UnityEngine.Vector2 scoreBackgroundOffset = new UnityEngine.Vector2(64f, 144f);
	public UnityEngine.Vector2 scoreOffset = new UnityEngine.Vector2(322f, 176f);
	public UnityEngine.Vector2 scoreBucketOffset = new UnityEngine.Vector2(-39f, -17f);
	public UnityEngine.Vector2 scoreBucketSize = new UnityEngine.Vector2(40f, 40f);
	public UnityEngine.Vector2 scoreGroupIconSize = new UnityEngine.Vector2(50f, 50f);
	public UnityEngine.Vector2 scoreGroupTextSpacer = new UnityEngine.Vector2(0f, 0f);
	public UnityEngine.Vector2 scoreGroupIconSpacer = new UnityEngine.Vector2(0f, 0f);
	/// <summary>
	/// Anchors given as fractions of screen width and height, e.g. 0.25 and 0.1 on a 1920x1080
	/// screen put the line at (480, 108).
	/// </summary>
	public UnityEngine.Vector2 scoreGroupLineAnchor = new UnityEngine.Vector2(0.25f, 0.1f);
	public UnityEngine.Vector2 scorePairLineAnchor = new UnityEngine.Vector2(0.25f, 0.1f);
	/// <summary>
	/// One sprite per entrance state, picked by entranceState.
	/// </summary>
	private UnityEngine.Rect[] entranceRects = new UnityEngine.Rect[]
	{
		new UnityEngine.Rect(616, 26, 12, 96),
		new UnityEngine.Rect(636, 26, 12, 96),
		new UnityEngine.Rect(656, 26, 12, 96),
		new UnityEngine.Rect(676, 26, 12, 96),
		new UnityEngine.Rect(696, 26, 12, 96),
		new UnityEngine.Rect(716, 26, 12, 96)
	};
	private static UnityEngine.Rect hitDirectionUpperCenter = new UnityEngine.Rect(472, 550, 167, 58);
	private static UnityEngine.Rect hitDirectionUpperLeft = new UnityEngine.Rect(312, 583, 138, 138);
	private static UnityEngine.Rect hitDirectionLeftCenter = new UnityEngine.Rect(286, 744, 46, 167);
	/// <summary>
	/// Three arrow sprites; every one of the eight hit directions reuses one of them with flips.
	/// </summary>
	private static UnityEngine.Rect[] hitDirectionRects = new UnityEngine.Rect[]
	{
		hitDirectionUpperCenter,
		hitDirectionUpperLeft,
		hitDirectionLeftCenter
	};
	/// <summary>
	/// For hit direction i (0 at the top, then clockwise in 45-degree steps): which of the three
	/// sprites to use and how to flip it. For example i = 2 (right) takes the left-center arrow
	/// mirrored in X, and i = 6 (left) takes it unflipped.
	/// </summary>
	private static int[][] alignHitDirectionRects = new int[][]
	{
		new int[] { 0, Drawer.FLIP_NONE },
		new int[] { 1, Drawer.FLIP_X },
		new int[] { 2, Drawer.FLIP_X },
		new int[] { 1, Drawer.FLIP_X | Drawer.FLIP_Y },
		new int[] { 0, Drawer.FLIP_Y },
		new int[] { 1, Drawer.FLIP_Y },
		new int[] { 2, Drawer.FLIP_NONE },
		new int[] { 1, Drawer.FLIP_NONE }
	};

	/// <summary>
	/// Created in Start; drawing before Start has run would hit a null drawer.
	/// </summary>
	private Drawer drawer;
	private Drawer bucketDrawer;
	public float crosshairMinScale = 1.0F;
	public float crosshairMaxScale = 2.0F;
	public int crosshairMinSpacer = 10;
	public int crosshairMaxSpacer = 10;
	/// <summary>
	/// Blend value between the min and max crosshair scale and spacer, used directly as a Lerp
	/// parameter, so values are clamped to 0 to 1.
	/// </summary>
	public float crosshairFactor = 0.0F;
	/// <summary>
	/// Seconds left for the highlighted XP bar; set to 1 by an xp_changed event and counted down by
	/// each drawn frame.
	/// </summary>
	private float blinkXPTime = 0.0F;
	/// <summary>
	/// Seconds left of the level-up pop animation; starts at levelUpAnimationTime and counts down
	/// each drawn frame.
	/// </summary>
	private float levelUpTime = 0.0F;
	public UnityEngine.Vector2 healthAndXPBarSpacer = new UnityEngine.Vector2(15, 20);
	public UnityEngine.Vector2 healthSpacer = new UnityEngine.Vector2(50, -20);
	public UnityEngine.Vector2 XPSpacer = new UnityEngine.Vector2(59, -1.26f);
	public UnityEngine.Vector2 levelTextureSpacer = new UnityEngine.Vector2(40, 7);
	public UnityEngine.Vector2 levelSpacer = new UnityEngine.Vector2(34, 10);
	public float levelUpAnimationTime = 0.5F;
	public float endTextureSize = 512;
	public UnityEngine.Vector2 endTextureOffsetWin = new UnityEngine.Vector2(0.5f, 0.8f);
	public UnityEngine.Vector2 endTextureOffsetLose = new UnityEngine.Vector2(0.5f, 0.5f);
	public int hitCircleRadius = 132;
	public float hitCircleScale = 0.5249081f;
	/// <summary>
	/// Per-direction expiry times in Time.time seconds; a direction shows while its entry is in the
	/// future.
	/// </summary>
	private float[] hitDirectionTimers = new float[8];

	/// <summary>
	/// Set in Awake and cleared in OnGameEnded, so GetInstance returns null before Awake and after
	/// the game ends.
	/// </summary>
	private static FLHUD instance;

	public static FLHUD GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Fails fast with an exception if a required texture or the end message set is unassigned, so
	/// the component never reaches drawing without them. The tent is optional and its absence only
	/// disables the tent, toolbox and ammo blips.
	/// </summary>
	public void Awake()
	{
		instance = this;

		if (hudTexture == null)
		{
			throw new Exception("hudTexture missing!");
		}
		if (bucketTexture == null)
		{
			throw new Exception("bucketTexture missing!");
		}
		if (damageTexture == null)
		{
			throw new Exception("damageTexture missing!");
		}
		if (endMessageDescs == null)
		{
			throw new Exception("endMessageDescs missing!");
		}

		UnityEngine.GameObject tent = UnityEngine.GameObject.FindWithTag("Tent");
		if (tent != null)
		{
			tentScript = (TentScript)tent.GetComponent(typeof(TentScript));
		}
		else
		{
			UnityEngine.Debug.Log("No tent found");
		}
	}

	public void Start()
	{
		// Starts the counter at the full civilian count; SetCiviliansLeft lowers it later.
		civiliansLeft = GameplaySettings.GetGlobals().GetCivilianCount();
		drawer = new Drawer(hudTexture);
		// Gives the drawer the ratio between the actual atlas size and the 2048x1024 layout the
		// rect constants are written in.
		drawer.uvScale = new UnityEngine.Vector2(hudTexture.width / 2048f, hudTexture.height / 1024f);
		drawer.SetColor(hudBlendColor);
		drawer.SetTextColor(hudTextColor);
		bucketDrawer = new Drawer(bucketTexture);
		// Registers this component as a listener with Persistent.GetNWC(); ParseNetworkEvent
		// handles the messages.
		Persistent.GetNWC().AddListener(this);
	}

	public void SetWeapon(Weapon weapon)
	{
		currentWeapon = weapon;
	}

	public void SetEntranceState(int entranceIndex)
	{
		entranceState = entranceIndex;
	}

	/// <summary>
	/// Turns the offset from the player into the player's local axes, drops the height, and scales
	/// it so that distances up to radarRadiusWorld map linearly to radarRadiusHUD. Farther objects
	/// are pinned to the rim. With the defaults 120 and 100, an object 50 units straight ahead maps
	/// to (0, -60), and one 300 units ahead gets scale 120/300 = 0.4 and lands at (0, -120). The z
	/// axis is negated because screen y grows downward.
	/// </summary>
	public UnityEngine.Vector2 ProjectMinimap(UnityEngine.Transform playerTransform, UnityEngine.Transform objTrans)
	{
		UnityEngine.Vector3 localPos = playerTransform.InverseTransformDirection(objTrans.position - playerTransform.position);
		localPos.y = 0;
		float scale = radarRadiusHUD / UnityEngine.Mathf.Max(radarRadiusWorld, localPos.magnitude);
		return new UnityEngine.Vector2(localPos.x * scale, -localPos.z * scale);
	}

	public void DrawRadarBlip(UnityEngine.Vector2 radarCenter, UnityEngine.Transform playerTransform, UnityEngine.Transform objTrans, UnityEngine.Rect objRect)
	{
		UnityEngine.Vector2 pos;
		pos = ProjectMinimap(playerTransform, objTrans);
		drawer.SetCursor(radarCenter);
		drawer.MoveCursor(pos);
		drawer.Draw(objRect, Drawer.ALIGN_CENTER);
	}

	private static UnityEngine.Vector2 GetCenter(UnityEngine.Rect rect)
	{
		return new UnityEngine.Vector2(rect.x + 0.5f * rect.width, rect.y + 0.5f * rect.height);
	}

	/// <summary>
	/// Picks cell index from a 4x4 grid over the bucket texture, row by row: index 6 gives column
	/// 2, row 1.
	/// </summary>
	public UnityEngine.Rect GetAnimBucketRect(int index)
	{
		float cellWidth = 0.25f * bucketTexture.width;
		float cellHeight = 0.25f * bucketTexture.height;
		return new UnityEngine.Rect(index % 4 * cellWidth, index / 4 * cellHeight, cellWidth, cellHeight);
	}

	public void DrawScore()
	{
		// The score panel and number are placed from the top-left corner by fixed offsets, while
		// the group and pair lines use screen-fraction anchors.
		int screenWidth = UnityEngine.Screen.width;
		int screenHeight = UnityEngine.Screen.height;
		var scoreManager = ScoreSystem.GetInstance();
		var pair = scoreManager.GetScorePair();

		drawer.SetCursor(new UnityEngine.Vector2(0, 0));
		drawer.MoveCursor(scoreBackgroundOffset);
		drawer.Draw(scoreBackgroundRect, Drawer.ALIGN_TOPLEFT);

		drawer.SetCursor(new UnityEngine.Vector2(0, 0));
		drawer.MoveCursor(scoreOffset);
		drawer.DrawText(string.Empty + scoreManager.GetScore(), Drawer.ALIGN_CENTERRIGHT);

		bucketDrawer.SetCursor(new UnityEngine.Vector2(0, 0));
		bucketDrawer.MoveCursor(scoreOffset);
		bucketDrawer.MoveCursor(scoreBucketOffset);
		int bucketIndex;
		// Animates the bucket only while the pair is fading. Alpha 0.5 gives frame (1 - 0.5) * 16
		// = 8, alpha 0.99 gives 0 and alpha 0.01 gives 15, so frames stay within the 16 grid
		// cells; alpha of exactly 0 or 1 shows frame 0.
		if (pair.alpha < 1 && pair.alpha > 0)
		{
			bucketIndex = (int)((1 - pair.alpha) * 16);
		}
		else
		{
			bucketIndex = 0;
		}

		bucketDrawer.Draw(GetAnimBucketRect(bucketIndex), scoreBucketSize, Drawer.ALIGN_CENTERLEFT);

		var group = scoreManager.GetCurrentScoreGroup();
		// Shows a line of body, head-shot and explosion kill counts, faded with the group's alpha.
		// "{0,2}x" pads the count to two characters, so 5 prints as " 5x".
		if (group.alpha > 0)
		{
			//store colors
			float savedTextAlpha = drawer.textColor.a;
			float savedAlpha = drawer.color.a;

			// The alphas are changed on the shared drawer, so they must be put back afterwards or
			// every later HUD element this frame would fade too.
			drawer.textColor.a = group.alpha;
			drawer.color.a = group.alpha;
			drawer.SetCursor(new UnityEngine.Vector2(scoreGroupLineAnchor.x * screenWidth, scoreGroupLineAnchor.y * screenHeight));
			drawer.Draw(normalKillRect, scoreGroupIconSize, Drawer.ALIGN_CENTERLEFT);
			drawer.MoveCursor(scoreGroupTextSpacer);
			drawer.DrawText(String.Format("{0,2}x", group.numBodyEvents), Drawer.ALIGN_CENTERLEFT);
			drawer.MoveCursor(scoreGroupIconSpacer);
			drawer.Draw(headShotKillRect, scoreGroupIconSize, Drawer.ALIGN_CENTERLEFT);
			drawer.MoveCursor(scoreGroupTextSpacer);
			drawer.DrawText(String.Format("{0,2}x", group.numHeadEvents), Drawer.ALIGN_CENTERLEFT);
			drawer.MoveCursor(scoreGroupIconSpacer);
			drawer.Draw(explodeKillRect, scoreGroupIconSize, Drawer.ALIGN_CENTERLEFT);
			drawer.MoveCursor(scoreGroupTextSpacer);
			drawer.DrawText(String.Format("{0,2}x", group.numExplodeEvents), Drawer.ALIGN_CENTERLEFT);
			drawer.MoveCursor(scoreGroupIconSpacer);

			//restore colors
			drawer.textColor.a = savedTextAlpha;
			drawer.color.a = savedAlpha;
		}

		if (pair.alpha > 0)
		{
			float currentTextAlpha = drawer.textColor.a;
			drawer.textColor.a = pair.alpha;
			drawer.SetCursor(new UnityEngine.Vector2(screenWidth * scorePairLineAnchor.x, screenHeight * scorePairLineAnchor.y));

			// Prints the pair as "<score>d", adding " + <bonus>B" only when the bonus is positive,
			// e.g. "40d + 10B".
			string scoreString = string.Empty + pair.score + "d";

			if (pair.bonusScore > 0)
			{
				scoreString += " + " + pair.bonusScore + "B";
			}

			drawer.DrawText(scoreString, Drawer.ALIGN_TOPCENTER);
			drawer.textColor.a = currentTextAlpha;
		}
	}

	public void SetCrossHairFactor(float factor)
	{
		crosshairFactor = factor;
	}

	public void DrawCrosshair()
	{
		int screenWidth = UnityEngine.Screen.width;
		int screenHeight = UnityEngine.Screen.height;
		// Draws four arms around the screen center, each spacer pixels away. The vertical sprite
		// goes above (bottom-aligned) and then below (top-aligned). The cursor then returns to
		// center height spacer pixels left for the right-aligned horizontal arm, and moves 2 *
		// spacer right for the left-aligned one. With factor 0 and the defaults, the arms are
		// 12x34 and 34x12 at 10 pixels from center.
		drawer.SetCursor(new UnityEngine.Vector2(screenWidth / 2, screenHeight / 2));
		UnityEngine.Vector2 size = UnityEngine.Mathf.Lerp(crosshairMinScale, crosshairMaxScale, crosshairFactor) * new UnityEngine.Vector2(crosshairRectV.width, crosshairRectV.height);
		float spacer = UnityEngine.Mathf.Lerp(crosshairMinSpacer, crosshairMaxSpacer, crosshairFactor);
		drawer.MoveCursor(new UnityEngine.Vector2(0, -spacer));
		drawer.Draw(crosshairRectV, size, Drawer.ALIGN_BOTTOMCENTER);
		drawer.MoveCursor(new UnityEngine.Vector2(0, 2 * spacer));
		drawer.Draw(crosshairRectV, size, Drawer.ALIGN_TOPCENTER);
		// The horizontal arms take the vertical size with its axes swapped, so both pairs scale
		// alike.
		UnityEngine.Vector2 sizeH = new UnityEngine.Vector2(size.y, size.x);
		drawer.MoveCursor(new UnityEngine.Vector2(-spacer, -spacer));
		drawer.Draw(crosshairRectH, sizeH, Drawer.ALIGN_CENTERRIGHT);
		drawer.MoveCursor(new UnityEngine.Vector2(2 * spacer, 0));
		drawer.Draw(crosshairRectH, sizeH, Drawer.ALIGN_CENTERLEFT);
	}

	public void DrawHealthAndXPAndLevel()
	{
		// Without a player controller the health bar stays full.
		float factor = 1.0F;
		ThirdPersonController character = FLSystem.GetInstance().GetPlayerController();
		if (character != null)
		{
			factor = character.GetHitPoints() / character.GetMaxHitPoints();
		}

		drawer.SetCursor(new UnityEngine.Vector2(0, UnityEngine.Screen.height));
		drawer.MoveCursor(healthAndXPBarSpacer);
		drawer.Draw(healthAndXPBarRect, Drawer.ALIGN_BOTTOMLEFT);
		UnityEngine.Vector2 scaledHealthBarSize = new UnityEngine.Vector2(healthBarRect.width * factor, healthBarRect.height);
		drawer.SetCursor(new UnityEngine.Vector2(0, UnityEngine.Screen.height));
		drawer.MoveCursor(healthSpacer);
		// The health sprite is stretched to the health bar's width times the hit-point fraction,
		// so half health draws 106 of 212 pixels.
		drawer.Draw(healthRect, scaledHealthBarSize, Drawer.ALIGN_BOTTOMLEFT);
		//draw XP
		int level = UserData.GetInstance().level;
		int exp = UserData.GetInstance().experience_points;
		// XP progress is measured within the current level: lower bound is the XP of the previous
		// level, upper bound that of the current one. For bounds 100 and 300 and 200 XP, the width
		// is 197 / 200 * 100 = 98.5 pixels.
		int lowerBoundXP = (int)LevelXPCalc.LevelToXP((ulong)(level - 1));
		int upperBoundXP = (int)LevelXPCalc.LevelToXP((ulong)(level));
		float width = XPBarRect.width / (upperBoundXP - lowerBoundXP) * (exp - lowerBoundXP);
		UnityEngine.Vector2 scaledXPBarSize = new UnityEngine.Vector2(width, XPBarRect.height);
		drawer.SetCursor(new UnityEngine.Vector2(0, UnityEngine.Screen.height));
		drawer.MoveCursor(XPSpacer);
		// While the blink timer runs, the active XP sprite is used and the timer is counted down
		// here, so the blink only advances on frames where this method is drawn.
		if (blinkXPTime > 0)
		{
			drawer.Draw(XPActiveRect, scaledXPBarSize, Drawer.ALIGN_BOTTOMLEFT);
			blinkXPTime -= UnityEngine.Time.deltaTime;
		}
		else
		{
			drawer.Draw(XPRect, scaledXPBarSize, Drawer.ALIGN_BOTTOMLEFT);
		}

		drawer.SetCursor(new UnityEngine.Vector2(0, UnityEngine.Screen.height));
		drawer.MoveCursor(levelTextureSpacer);
		drawer.Draw(levelRect, Drawer.ALIGN_CENTER);
		//levelup
		if (levelUpTime > 0)
		{
			// Over the animation the badge grows from 1x to (1 + levelUpAnimationTime)x its size,
			// 1.5x with the default 0.5, while alpha falls from 1 to 0. The drawer's color is put
			// back so later sprites are not faded.
			UnityEngine.Vector2 scaledLevelUpSize = new UnityEngine.Vector2(levelUpRect.width * (1 + levelUpAnimationTime - levelUpTime), levelUpRect.height * (1 + levelUpAnimationTime - levelUpTime));
			UnityEngine.Color prevColor = drawer.GetColor();
			UnityEngine.Color newColor = prevColor;
			newColor.a = 1 / levelUpAnimationTime * levelUpTime;
			drawer.SetColor(newColor);
			drawer.Draw(levelUpRect, scaledLevelUpSize, Drawer.ALIGN_CENTER);
			drawer.SetColor(prevColor);
			levelUpTime -= UnityEngine.Time.deltaTime;
		}

		drawer.SetCursor(new UnityEngine.Vector2(0, UnityEngine.Screen.height));
		drawer.MoveCursor(levelSpacer);
		drawer.DrawText(string.Empty + level, Drawer.ALIGN_CENTER);
	}

	public void ParseNetworkEvent(string msg)
	{
		// Splits the message on ';' and looks only at the first field: "levelup" starts the
		// level-up animation, "xp_changed" starts a one-second XP blink, and anything else is
		// ignored.
		var splittedString = msg.Split(";"[0]);
		if (splittedString.Length > 0 && splittedString[0] == "levelup")
		{
			levelUpTime = levelUpAnimationTime;
		}
		else if (splittedString.Length > 0 && splittedString[0] == "xp_changed")
		{
			blinkXPTime = 1;
		}
	}

	public void OnGUI()
	{
		UnityEngine.GUI.skin = skin;
		FLSystem flSystem = FLSystem.GetInstance();

		// Drawing only happens on the Repaint event; other GUI events in the same frame do nothing
		// here, which also keeps the per-frame timers from being counted down more than once.
		if (UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)
		{
			int screenWidth = UnityEngine.Screen.width;
			int screenHeight = UnityEngine.Screen.height;
			ThirdPersonController character = flSystem.GetPlayerController();
			bool zoomedCamera = false;
			// The scope overlay needs all four conditions; it replaces the crosshair further down.
			if (character != null && currentWeapon.GetName() == "Sniper" && character.IsZoomedCamera() && flSystem.GetEndSequenceMode() == FLSystem.ESM_INGAME)
			{
				zoomedCamera = true;
			}

			if (zoomedCamera)
			{
				DrawSniperOverlay();
			}

			// Holds the screen rect of the last drawn panel so following elements can be placed
			// from it; at this point it is still empty.
			UnityEngine.Rect drawnRect = new UnityEngine.Rect();
			if (character != null)
			{
				// Tints the whole screen with the damage texture, with alpha 0.5 times the cube of
				// the missing health fraction. At half health that is 0.5 * 0.125 = 0.0625, so the
				// tint stays faint until health is low.
				float hurtFactor = 1.0F - character.GetHitPoints() / character.GetMaxHitPoints();
				UnityEngine.Color color = new UnityEngine.Color(0.3F, 0.3F, 0.3F, 0.5F * hurtFactor * hurtFactor * hurtFactor);
				UnityEngine.Graphics.DrawTexture(new UnityEngine.Rect(0, 0, screenWidth, screenHeight), damageTexture, new UnityEngine.Rect(0.0F, 0.0F, 1.0F, 1.0F), 0, 0, 0, 0, color);
			}


			Persistent.GetInstance().DrawVignette();

			if (flSystem.GetEndSequenceMode() == FLSystem.ESM_INGAME)
			{
				if (townHallTransform != null)
				{
					drawer.SetCursor(new UnityEngine.Vector2(drawnRect.x + drawnRect.width, 0.0f));
					drawer.MoveCursor(civiliansLeftSpacer);
					drawer.Draw(civiliansLeftRect, Drawer.ALIGN_TOPLEFT);
					drawer.MoveCursor(civiliansLeftTextSpacer);
					// Shows remaining and total civilians, each padded to two characters, e.g. "
					// 7/20".
					drawer.DrawText(string.Format("{0,2}/{1,2}", civiliansLeft, GameplaySettings.GetGlobals().GetCivilianCount()), Drawer.ALIGN_TOPLEFT);
					drawer.SetCursor(new UnityEngine.Vector2(0, 0));
					drawer.MoveCursor(entranceSpacer);
					drawnRect = drawer.Draw(entranceRects[entranceState], Drawer.ALIGN_TOPLEFT);
				}

				DrawScore();

				//draw Crosshair
				if (!zoomedCamera && !Transition.isActive)
				{
					DrawCrosshair();
				}

				DrawHitDirection();

				// The timer shows whole seconds as minutes and seconds, so 125.7 seconds left
				// prints "02:05".
				if (FLSystem.GetInstance().DoesGameHasDuration())
				{
					drawer.SetCursor(new UnityEngine.Vector2(0, 0));
					drawer.MoveCursor(timeLeftSpacer);
					drawnRect = drawer.Draw(timeLeftRect, Drawer.ALIGN_TOPLEFT);
					drawer.Advance(0.5f, 0.5f);
					int leftSec = (int)Persistent.playtimeLeft;
					string timeString = string.Format("{0:00}:{1:00}", leftSec / 60, leftSec % 60);
					drawer.DrawText(timeString, Drawer.ALIGN_CENTER);
				}

				drawer.SetCursor(new UnityEngine.Vector2(screenWidth, 0));
				drawer.MoveCursor(radarSpacer);

				// The radar is anchored to the top-right corner, and the center of its drawn rect
				// is the origin for every blip below.
				drawnRect = drawer.Draw(radarRect, Drawer.ALIGN_TOPRIGHT);
				UnityEngine.Transform playerTransform = flSystem.GetPlayer().transform;
				UnityEngine.Vector2 radarCenter = GetCenter(drawnRect);
				if (townHallTransform != null)
				{
					DrawRadarBlip(radarCenter, playerTransform, townHallTransform, townhallBlipRect);
				}

				// Tent, toolbox and ammo blips need the tent found in Awake; the pickups are only
				// drawn while the tent reports them.
				if (tentScript != null)
				{
					// Darker tent blip on radar when tent is on cooldown
					UnityEngine.Color oldColor = default(UnityEngine.Color);
					if (!tentScript.CanUse())
					{
						oldColor = drawer.color;
						drawer.color = new UnityEngine.Color(0.1f, 0.1f, 0.1f, 0.5F);
					}
					DrawRadarBlip(radarCenter, playerTransform, tentScript.transform, tentBlipRect);
					if (!tentScript.CanUse())
					{
						drawer.color = oldColor;
					}

					UnityEngine.GameObject repair = tentScript.GetPickup(PickupType.Repair);
					if (repair != null)
					{
						DrawRadarBlip(radarCenter, playerTransform, repair.transform, toolboxBlipRect);
					}

					UnityEngine.GameObject ammo = tentScript.GetPickup(PickupType.Ammo);
					if (ammo != null)
					{
						DrawRadarBlip(radarCenter, playerTransform, ammo.transform, ammoboxBlipRect);
					}
				}

				// Draws a blip for each enemy object in the current wave whose EnemyScript reports
				// it alive; null entries are skipped.
				var spawner = WaveSpawner.GetInstance();
				if (spawner != null)
				{
					Wave wave = spawner.GetWave();
					if (wave != null)
					{
						System.Collections.IEnumerator enemies = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(wave.GetEnemies());
						while (enemies.MoveNext())
						{
							UnityEngine.GameObject enemy = (UnityEngine.GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(enemies.Current, typeof(UnityEngine.GameObject));
							if (enemy != null)
							{
								EnemyScript script = (EnemyScript)enemy.GetComponent(typeof(EnemyScript));
								UnityScript.Lang.UnityRuntimeServices.Update(enemies, enemy);
								if (script.IsAlive())
								{
									DrawRadarBlip(radarCenter, playerTransform, enemy.transform, enemyBlipRect);
									UnityScript.Lang.UnityRuntimeServices.Update(enemies, enemy);
								}
							}
						}
					}
				}

				//draw weapon
				WeaponHUDDef def = FindWeaponHUDDef(currentWeapon.GetName());
				drawer.SetCursor(new UnityEngine.Vector2(screenWidth, screenHeight));
				drawer.MoveCursor(def.weaponSpacer);
				drawnRect = drawer.Draw(def.weaponRect, Drawer.ALIGN_BOTTOMRIGHT);

				drawer.SetCursor(new UnityEngine.Vector2(drawnRect.x, drawnRect.y));
				drawer.MoveCursor(def.ammoSpacer);
				int clipAmmo = currentWeapon.GetClipAmmo();
				int clipSize = currentWeapon.GetClipSize();
				string weaponName = currentWeapon.GetName();
				// Clip-based weapons show a magazine bar and a spare-clip count; pistols only get
				// the bar.
				bool drawClipCount = weaponName == "Famas" || weaponName == "M4" || weaponName == "MAC10" ||
					weaponName == "Sniper" || weaponName == "Shotgun" || weaponName == "DualMAC10";

				bool drawMagBar = drawClipCount || weaponName == "Pistol" || weaponName == "DualPistol";
				if (drawMagBar)
				{
					// A black pixel stretched over the bar covers one ammoSize.y step per spent
					// round. With a 30-round clip holding 18, it covers 12 steps, and for the dual
					// weapons the count is halved to 6.
					int spentBullets = clipSize - clipAmmo;

					if (weaponName == "DualMAC10" || weaponName == "DualPistol")
					{
						spentBullets /= 2;
					}

					drawer.Draw(blackPixelRect, new UnityEngine.Vector2(def.ammoSize.x, def.ammoSize.y * spentBullets), Drawer.ALIGN_TOPLEFT);
				}

				if (drawClipCount)
				{
					// Spare clips are whole clips only: 95 reserve rounds with a 30-round clip
					// shows 3.
					int clips = (currentWeapon.GetAmmo() / clipSize);
					drawer.SetCursor(new UnityEngine.Vector2(drawnRect.x, drawnRect.y));
					drawer.MoveCursor(def.clipSpacer);
					drawer.DrawText(string.Empty + clips, Drawer.ALIGN_CENTER);
				}
				else if (weaponName == "RPG" || weaponName == "Minigun")
				{
					drawer.DrawText(string.Empty + (clipAmmo + currentWeapon.GetAmmo()), Drawer.ALIGN_CENTER);
				}
				else if (weaponName == "Radio" && clipAmmo > 0)
				{
					drawer.Draw(batteryRect, Drawer.ALIGN_CENTER);
				}

				//health and XP
				DrawHealthAndXPAndLevel();
				if (drawChickenBossHealth)
				{
					DrawChickenBossHealth();
				}
			}
			
			//endscreen
			if (endTextureIndex != ET_NONE)
			{
				UpdateEndTexture();
			}
		}
	}
	private void UpdateEndTexture()
	{
		float startV = textureVDiv[endTextureIndex];
		float endV = textureVDiv[endTextureIndex - 1];
		UnityEngine.Vector2 center;
		// Sizes the banner from screen height so it scales with resolution; its height is the
		// width times the band's share of the texture's height. The rect is then centered on a
		// fraction of the screen, one for winning and one for losing.
		float width = UnityEngine.Screen.height / Persistent.magicScale * endTextureSize;
		float height = UnityEngine.Screen.height / Persistent.magicScale * endTextureSize * (endV - startV);
		if (endTextureIndex == ET_WIN)
		{
			center = endTextureOffsetWin;
		}
		else
		{
			center = endTextureOffsetLose;
		}

		UnityEngine.Rect endRect = new UnityEngine.Rect(center.x * UnityEngine.Screen.width - 0.5f * width, center.y * UnityEngine.Screen.height - 0.5f * height, width, height);
		// Alpha rises by 0.25 per second and caps at 0.5 after two seconds. The timer adds
		// deltaTime divided by timeScale, which recovers real elapsed time, so the fade runs at
		// the same speed while gameplay is slowed.
		UnityEngine.Color color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, UnityEngine.Mathf.Min(0.25f * endTextureTimer, 0.5f));
		endTextureTimer += UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale;
		UnityEngine.Graphics.DrawTexture(endRect, endMessageDescs.GetEndMessageTexture(), new UnityEngine.Rect(0, startV, 1, endV - startV), 0, 0, 0, 0, color);
	}
	/// <summary>
	/// Restarts the banner fade from zero each time a band is chosen.
	/// </summary>
	public void SetEndTexture(int textureID)
	{
		endTextureIndex = textureID;
		endTextureTimer = 0.0F;
	}

	public void SetCiviliansLeft(object civiliansLeft)
	{
		this.civiliansLeft = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(civiliansLeft);
	}

	public void OnGameEnded(string data)
	{
		instance = null;
	}

	/// <summary>
	/// Shows hit arrow index for one second from now; index must be within 0 to 7, with 0 at the
	/// top and each step 45 degrees clockwise.
	/// </summary>
	public void EnableHit(int index)
	{
		hitDirectionTimers[index] = UnityEngine.Time.time + 1.0F;
	}

	private void DrawHitDirection()
	{
		float time = UnityEngine.Time.time;
		for (int i = 0; i < 8; i++)
		{
			if (hitDirectionTimers[i] > time)
			{
				// Places arrow i on a circle of hitCircleRadius around the screen center: i = 0
				// gives sin 0 = 0 and cos 0 = 1, so it sits straight above, and i = 2 sits to the
				// right.
				float x = UnityEngine.Mathf.Sin(i * 0.25f * UnityEngine.Mathf.PI);
				float y = UnityEngine.Mathf.Cos(i * 0.25f * UnityEngine.Mathf.PI);
				drawer.SetCursor(new UnityEngine.Vector2(0.5f * UnityEngine.Screen.width, 0.5f * UnityEngine.Screen.height));
				drawer.MoveCursor(new UnityEngine.Vector2(x * hitCircleRadius, -y * hitCircleRadius));
				UnityEngine.Rect rect = hitDirectionRects[alignHitDirectionRects[i][0]];
				drawer.Draw(rect, new UnityEngine.Vector2(hitCircleScale * rect.width, hitCircleScale * rect.height), Drawer.ALIGN_CENTER, alignHitDirectionRects[i][1]);
			}
		}
	}
	public TentScript GetTentScript()
	{
		return tentScript;
	}

	/// <summary>
	/// Linear search by name; returns null when no definition matches.
	/// </summary>
	private WeaponHUDDef FindWeaponHUDDef(string weaponName)
	{
		int i = 0;
		WeaponHUDDef[] defs = FLSystem.GetInstance().weaponDescriptors.weaponHUDDefs;
		for (int cnt = defs.Length; i < cnt; i++)
		{
			if (defs[i].name == weaponName)
			{
				return defs[i];
			}
		}

		return null;
	}

	public void DrawSniperOverlay()
	{
		int screenWidth = UnityEngine.Screen.width;
		int screenHeight = UnityEngine.Screen.height;

		// Draws the scope as a square of screen height centered horizontally and fills the side
		// strips with the scope texture's first texel. On 1920x1080 the square starts at x = 420,
		// and the strips cover 0 to 420 and 1500 to 1920.
		int blackX = (screenWidth - screenHeight) / 2;
		int blackY = 0;
		UnityEngine.Graphics.DrawTexture(new UnityEngine.Rect(blackX, blackY, screenHeight, screenHeight), sniperScopeTexture);

		int textureWidth = sniperScopeTexture.width;
		int textureHeight = sniperScopeTexture.height;
		UnityEngine.Rect pixelRect = new UnityEngine.Rect(0, 0, 1.0f / textureWidth, 1.0f / textureHeight);
		UnityEngine.Graphics.DrawTexture(new UnityEngine.Rect(0, 0, blackX, screenHeight), sniperScopeTexture, pixelRect, 0, 0, 0, 0);
		UnityEngine.Graphics.DrawTexture(new UnityEngine.Rect(blackX + screenHeight, 0, blackX, screenHeight), sniperScopeTexture, pixelRect, 0, 0, 0, 0);
	}

	public UnityEngine.Vector2 chickenBossHealthPos = new UnityEngine.Vector2(5, 3);

	/// <summary>
	/// Draws the boss frame at chickenBossHealthPos, then moves by the fill rect's offset within
	/// the frame in the atlas, (68, 88), and stretches a one-pixel color sprite to 473 times the
	/// health fraction by 17. A fraction of 0.5 gives a 236.5-pixel fill.
	/// </summary>
	public void DrawChickenBossHealth()
	{
		drawer.SetCursor(chickenBossHealthPos);
		drawer.Draw(chickenBossHealthRect, Drawer.ALIGN_TOPLEFT);
		UnityEngine.Vector2 fillupSize = new UnityEngine.Vector2(chickenBossHealthFillupColorRect.x, chickenBossHealthFillupColorRect.y);
		fillupSize.y = chickenBossHealthFillupRect.height;
		fillupSize.x = chickenBossHealthFillupRect.width * chickenBossHealthPercentage;
		drawer.MoveCursor(new UnityEngine.Vector2(chickenBossHealthFillupRect.x - chickenBossHealthRect.x, chickenBossHealthFillupRect.y - chickenBossHealthRect.y));
		drawer.Draw(chickenBossHealthFillupColorRect, fillupSize, Drawer.ALIGN_TOPLEFT);
	}

	/// <summary>
	/// Also switches the boss bar on for all later frames.
	/// </summary>
	public void SetChickenBossHealthPercentage(float health)
	{
		drawChickenBossHealth = true;
		chickenBossHealthPercentage = health;
	}
}	
