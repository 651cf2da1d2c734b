/*
 * Shows an on-screen message window that can count down and fade out, and keeps a round's running
 * score. MessageScript draws its text every GUI pass, scaled to the screen height, with "$TIME"
 * replaced by a rounded-up countdown, then fades and destroys its GameObject. ScoreSystem is a
 * single live instance: it gathers kill events into a ScoreGroup, applies that group to a
 * TotalScore after a timeout, moves the group's buckets into the score through a ScorePair, and
 * computes the final round totals. Many integers have a stored copy equal to the value XOR a fixed
 * constant. ScoreSystem.Update recomputes these copies every frame, so every write to a guarded
 * field must refresh its copy too.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class MessageScript : MonoBehaviour {
	/// <summary>
	/// The window height depends on textLines, which only SetText updates, so text should not be
	/// assigned any other way.
	/// </summary>
	String text = String.Empty;
	int textLines = 0;
	public GUISkin skin;
	/// <summary>
	/// A negative timer means no countdown is running, so nothing happens until SetTimer gives it a
	/// non-negative value.
	/// </summary>
	float timer = -1;
	float  fadeOutTimePeriod = 1;
	/// <summary>
	/// A negative fadeOutTimer means no fade is under way; once a running fade drops below zero,
	/// Update destroys the object.
	/// </summary>
	float fadeOutTimer = -1;
	/// <summary>
	/// x and z pad the width and y and w pad the height, and the label is placed at (x, y).
	/// </summary>
	Vector4  labelBorders = new Vector4(36, 36, 36, 36);
	float windowWidth = 760;
	/// <summary>
	/// Each component is a fraction of the screen space left over after the scaled window: 0.5
	/// centres it horizontally and 0.02 puts it near the top.
	/// </summary>
	Vector2 windowAnchor = new Vector2(0.5f, 0.02f);
	bool isSpecial = false;
	
	/// <summary>
	/// Later GUI coordinates are scaled uniformly by scale and then shifted by offset, in screen
	/// pixels.
	/// </summary>
	static void SetMatrix(Vector2 offset, float scale) {
		Quaternion zeroRotation = Quaternion.identity;
		Vector3 scaleVector = new Vector3(scale, scale, 1);
		Vector3 translation = new Vector3(offset.x, offset.y, 0);
		GUI.matrix = Matrix4x4.TRS(translation, zeroRotation, scaleVector);
	}
	
	public void OnGUI() {
		GUI.skin = skin;
		
		Color prevOldColor = GUI.color;
		
		// With a fade period of 1 and 0.25 s left, alpha is 0.25. A timer at or below zero,
		// including the initial -1, means full opacity and also avoids dividing by a zero period.
		float windowAlpha = fadeOutTimer <= 0 ? 1 : fadeOutTimer / fadeOutTimePeriod;
		Color fadedColor = GUI.color;
		fadedColor.a = windowAlpha;
		GUI.color = fadedColor;
		
		float lineHeight = GUI.skin.GetStyle("Label").lineHeight;
		float mul = (Screen.height / Persistent.magicScale);
		
		float wndWidth = windowWidth + labelBorders.x + labelBorders.z;
		float wndHeight = lineHeight * textLines + labelBorders.y + labelBorders.w;
		
		// Example: on a screen 1920 wide with mul 1.5, the window is 760+36+36=832 units, or 1248
		// pixels, leaving 672 pixels, so anchor 0.5 gives an x offset of 336.
		SetMatrix(new Vector2(windowAnchor.x * (Screen.width - mul * wndWidth), windowAnchor.y * (Screen.height - mul * wndHeight)), mul);
		
		// The rectangle starts at the origin because the matrix already positions and scales it.
		GUI.Window(1337, new Rect(0, 0, wndWidth, wndHeight), windowId => DoMessage(), String.Empty, GUI.skin.GetStyle("messageWindow"));
		// Restoring the colour keeps the fade alpha from leaking into other GUI drawing.
		GUI.color = prevOldColor;
	}
	
	public void DoMessage() {
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		
		float textHeight = labelStyle.lineHeight * textLines;
		Rect lblSize = new Rect(labelBorders.x, labelBorders.y, windowWidth, textHeight);
		
		// GetStyle hands back the skin's own style object, so this alignment also applies to
		// anything else that draws with that style.
		labelStyle.alignment = TextAnchor.MiddleCenter;
		
		String handledText = text;
		if (isSpecial)
		{
			// Rounding up shows 3 when 2.3 seconds remain.
			int currentTimer = Mathf.CeilToInt(timer);
			handledText = handledText.Replace("$TIME", String.Empty + currentTimer);
		}
		
		SGUI.Label(lblSize, handledText, labelStyle);
	}
	
	/// <summary>
	/// A time of 0 still works: Update destroys the object on its next pass, and OnGUI draws at
	/// full alpha until then.
	/// </summary>
	public void FadeOut(float time) {
		fadeOutTimePeriod = time;
		fadeOutTimer = time;
	}

	/// <summary>
	/// This is true only while the timer is strictly between 0 and the period, so it stays false
	/// right after FadeOut until the first Update has run.
	/// </summary>
	public bool IsFadingOut() {
		bool fading = fadeOutTimer > 0;
		if (fading)
			fading = fadeOutTimer < fadeOutTimePeriod;
		return fading;
	}

	public void Update()
	{
		// When the countdown drops below zero, a fade of the full period starts, and it is first
		// decremented in this same Update.
		if (timer >= 0.0f)
		{
			timer -= Time.deltaTime;
			if (timer < 0.0f)
				fadeOutTimer = fadeOutTimePeriod;
		}
		
		if (fadeOutTimer >= 0.0f)
		{
			fadeOutTimer -= Time.deltaTime;
			if (fadeOutTimer < 0.0f)
				Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Only '\n' characters are counted, so lines wrapped by the label style add no height.
	/// </summary>
	int CountNewLines(String text) {
		int ret = 0;
		foreach (char character in text) {
			if (character == '\n')
				ret = checked(ret + 1);
		}
		return ret;
	}
	
	public String GetText() {
		return text;
	}
	
	/// <summary>
	/// For example, "a\nb" gives textLines 2. Text containing "$TIME" turns on the substitution in
	/// DoMessage.
	/// </summary>
	public void SetText(String text) {
		this.text = text;
		textLines = checked(CountNewLines(text) + 1);
		
		isSpecial = this.text.IndexOf("$TIME") != -1;
	}
	
	public void SetTimer(float timer) {
		this.timer = timer;
	}
	
	/// <summary>
	/// The period is added on top of the delay. With a delay of 2 and a period of 1 the timer
	/// starts at 3, and OnGUI's alpha drops below 1 only during the last second.
	/// </summary>
	public void SetFadeOutTimer(float timer) {
		fadeOutTimer = timer + fadeOutTimePeriod;
	}
	
	public void Main() {
	}
}

[System.Serializable]
public class ScorePair {
	public int score = 0;
	public int bonusScore = 0;
	public float timer = float.PositiveInfinity;
	public float alpha = 0;
	/// <summary>
	/// The initial value is the encoding of a score of 0, since 0 XOR a constant is that constant.
	/// </summary>
	public int csps = 3068745 ^ 0;
	public int rollScoreTotal = 0;
	public float rollScoreSpeed = 0;
	
	/// <summary>
	/// Reset leaves timer and rollScoreSpeed untouched.
	/// </summary>
	public void Reset() {
		score = 0;
		bonusScore = 0;
		alpha = 1;
		// (a ^ K) & ~(a & K) equals a ^ K, because no bit set in a ^ K is also set in a & K.
		// XOR-ing the stored copy with K again gives back the score.
		csps = (score ^ 3068745) & ~(score & 3068745);
		rollScoreTotal = 0;
	}
}

[System.Serializable]
public class TotalScore {
	public int roundScore = 0;
	public int timeLeft = 0;
	public int civiliansLeft = 0;
	public int maxKillchain = 0;
	public int chickens = 0;
	public bool hasWon = false;
	public int headshots = 0;
	public int totalRoundScore = 0;
}

[System.Serializable]
public class ScoreGroup {
	public int buckets = 0;
	public int numBodyEvents = 0;
	public int numHeadEvents = 0;
	public int numExplodeEvents = 0;
	public UnityScript.Lang.Array weaponKills = new UnityScript.Lang.Array();
	public float timer = float.PositiveInfinity;
	public float alpha = 0;
	public int ctscl = 15284435 ^ 0;
	public int ctshs = 8645864 ^ 0;
	public int ctshw = 9644995 ^ 0;
	public int ctsrs = 15282861 ^ 0;
	public int ctsc = 10722963 ^ 0;
	public int ctstl = 9671178 ^ 0;
	public int ctsmk = 2964001 ^ 0;
	public int csgb = 3292650 ^ 0;
	public int csgnbe = 11547545 ^ 0;
	public int csgnhe = 12634429 ^ 0;
	public int csgnee = 8622290 ^ 0;

	/// <summary>
	/// The cts copies are left alone because the TotalScore values they mirror persist across
	/// groups.
	/// </summary>
	public void Reset () {
		buckets = 0;
		numBodyEvents = 0;
		numHeadEvents = 0;
		numExplodeEvents = 0;
		weaponKills = new UnityScript.Lang.Array();
		timer = float.PositiveInfinity;
		alpha = 1f;
		csgnbe = (numBodyEvents ^ 11547545) & ~(numBodyEvents & 11547545);
		csgnhe = (numHeadEvents ^ 12634429) & ~(numHeadEvents & 12634429);
		csgnee = (numExplodeEvents ^ 8622290) & ~(numExplodeEvents & 8622290);
		csgb = (buckets ^ 3292650) & ~(buckets & 3292650);
	}

	/// <summary>
	/// Example: 2 body, 1 head and 0 explode events make a chain of 3, which raises maxKillchain if
	/// it is larger, and headshots grows by 1. A second call for the same group would count its
	/// headshots again.
	/// </summary>
	public void Apply (TotalScore ts) {
		int killchain = checked(numBodyEvents + numHeadEvents + numExplodeEvents);
		if (killchain > ts.maxKillchain)
			ts.maxKillchain = killchain;
		ts.headshots = checked(ts.headshots + numHeadEvents);
		ctsmk = (ts.maxKillchain ^ 2964001) & ~(ts.maxKillchain & 2964001);
		ctshs = (ts.headshots ^ 8645864) & ~(ts.headshots & 8645864);
	}
}

[System.Serializable]
public class WeaponKills {
	public String id;
	public int killsNormal = 0;
	public int killsHeadshot = 0;
	/// <summary>
	/// These two fields hold encoded copies of killsNormal and killsHeadshot, starting as the
	/// encoding of 0, and are not separate counts.
	/// </summary>
	public int killsLegshot = 0 ^ 897794;
	public int killsArmshot = 0 ^ 3322781;
}

[System.Serializable]
public class ScoreSystem : MonoBehaviour {
	/// <summary>
	/// Awake sets this and OnGameEnded clears it, and a second Awake while it is set throws.
	/// </summary>
	private static ScoreSystem instance;

	public float scoreTimeout = 5.0f;
	public float scoreFadeout = 1.0f;
	public float scorePairTimeout = 3.0f;
	public float scorePairFadeout = 1.0f;

	int gameKills = 0;
	int score = 0;
	ScorePair scorePair = new ScorePair();
	
	int chickensKilled = 0;
	int cs = 8619181 ^ 0;

	ScoreGroup currentScoreGroup = new ScoreGroup();
	TotalScore totalScore = new TotalScore();

	public int GetGameKills() {
		return gameKills;
	}

	public void Awake() {
		if (instance)
			throw new System.Exception("ScoreSystem should be singleton!");
			
		instance = this;

		// The defaults pass because 3 + 1 = 4 is less than 5, whereas a pair timeout of 4 would
		// fail.
		if (scorePairTimeout + scorePairFadeout >= scoreTimeout)
			throw new System.Exception("scorePairTimeout + scorePairFadeout should be less than scoreTimeout.");
	}

	public void Start() {
	}

	public static ScoreSystem GetInstance() {
		return instance;
	}

	public void AddEvent( ScoreEvent @event, String weapon, int buckets ) {
		ScoreSystem self = this;
		// The initial timer of PositiveInfinity makes the first event open a new group. A group
		// that has just been applied, with its timer at exactly scoreTimeout, only reopens after
		// Update has pushed the timer past that value.
		if (currentScoreGroup.timer > scoreTimeout) {
			currentScoreGroup.Reset();
			currentScoreGroup.timer = 0;
		}

		bool increaseGameKills = false;
		
		ScoreEvent eventType = (@event);
		// BODY and HEAD are also recorded per weapon, while EXPLODE is only counted. NONE counts
		// nothing but still adds buckets and restarts the timer.
		if (eventType == ScoreEvent.BODY) {
			currentScoreGroup.numBodyEvents = checked(currentScoreGroup.numBodyEvents + 1);
			self.AddWeaponKill(weapon, @event);
			increaseGameKills = true;
		}
		else if (eventType == ScoreEvent.HEAD) {
			currentScoreGroup.numHeadEvents = checked(currentScoreGroup.numHeadEvents + 1);
			self.AddWeaponKill(weapon, @event);
			increaseGameKills = true;
		}
		else if (eventType == ScoreEvent.EXPLODE) {
			currentScoreGroup.numExplodeEvents = checked(currentScoreGroup.numExplodeEvents + 1);
			increaseGameKills = true;
		}
		else if (eventType == ScoreEvent.NONE) {
		}
		
		if (increaseGameKills)
			gameKills = checked(gameKills + 1);
		
		currentScoreGroup.buckets = checked(currentScoreGroup.buckets + buckets);
		// Each event resets the timer, so the group stays open as long as events keep arriving
		// within scoreTimeout.
		currentScoreGroup.timer = 0;
		
		// The copies must be refreshed here, or the next Update would see the changed counters as
		// a mismatch.
		currentScoreGroup.csgnbe = (currentScoreGroup.numBodyEvents ^ 11547545) & ~(currentScoreGroup.numBodyEvents & 11547545);
		currentScoreGroup.csgnhe = (currentScoreGroup.numHeadEvents ^ 12634429) & ~(currentScoreGroup.numHeadEvents & 12634429);
		currentScoreGroup.csgnee = (currentScoreGroup.numExplodeEvents ^ 8622290) & ~(currentScoreGroup.numExplodeEvents & 8622290);
		currentScoreGroup.csgb = (currentScoreGroup.buckets ^ 3292650) & ~(currentScoreGroup.buckets & 3292650);

		Persistent.GetPlatform().EvaluateScore();
	}

	public void AddWeaponKill( String weaponName, ScoreEvent @event ) {
		if (weaponName.Length == 0)
			return;

		WeaponKills foundKill;
		// The search is linear by id, and each change is written back through the enumerator.
		IEnumerator killsEnumerator = UnityRuntimeServices.GetEnumerator(currentScoreGroup.weaponKills);
		while (killsEnumerator.MoveNext()) {
			foundKill = (WeaponKills)killsEnumerator.Current;
			if (foundKill.id == weaponName) {
				if (@event == ScoreEvent.BODY) {
					foundKill.killsNormal = checked(foundKill.killsNormal + 1);
					UnityRuntimeServices.Update(killsEnumerator, foundKill);
				}
				else if (@event == ScoreEvent.HEAD) {
					foundKill.killsHeadshot = checked(foundKill.killsHeadshot + 1);
					UnityRuntimeServices.Update(killsEnumerator, foundKill);
				}
				foundKill.killsLegshot = (foundKill.killsNormal ^ 897794) & ~(foundKill.killsNormal & 897794);
				UnityRuntimeServices.Update(killsEnumerator, foundKill);
				foundKill.killsArmshot = (foundKill.killsHeadshot ^ 3322781) & ~(foundKill.killsHeadshot & 3322781);
				UnityRuntimeServices.Update(killsEnumerator, foundKill);
				return;
			}
		}

		// A new entry counts the first kill. Events other than BODY or HEAD would leave both
		// counts at zero.
		WeaponKills kills = new WeaponKills();
		kills.id = weaponName;
		if (@event == ScoreEvent.BODY)
			kills.killsNormal = 1;
		else if (@event == ScoreEvent.HEAD)
			kills.killsHeadshot = 1;
		kills.killsLegshot = (kills.killsNormal ^ 897794) & ~(kills.killsNormal & 897794);
		kills.killsArmshot = (kills.killsHeadshot ^ 3322781) & ~(kills.killsHeadshot & 3322781);

		currentScoreGroup.weaponKills.Add(kills);
	}

	public bool NeedsApplyScore() {
		return currentScoreGroup.timer < scoreTimeout;
	}

	/// <summary>
	/// Setting the timer to scoreTimeout closes the group, so Update does not apply it again and
	/// NeedsApplyScore turns false. The group's buckets then become the pair's pending score.
	/// </summary>
	public void ApplyScore(bool sendScoreOverNetwork) {
		ScoreSystem self = this;
		currentScoreGroup.timer = scoreTimeout;
		currentScoreGroup.Apply(totalScore);
		
		if (sendScoreOverNetwork)
			self.SendScoreOverNetwork();

		scorePair.Reset();
		scorePair.score = currentScoreGroup.buckets;
		scorePair.bonusScore = 0;
		scorePair.csps = (scorePair.score ^ 3068745) & ~(scorePair.score & 3068745);
	}

	public void ApplyScorePair() {
		scorePair.rollScoreTotal = checked(scorePair.score + scorePair.bonusScore);
		// The stored copy is checked before the score changes, and a mismatch gets the same
		// response as in Update.
		if (((score ^ 8619181) & ~(score & 8619181)) != cs) {
			FLSystem.GetInstance().Fxr();
			System.GC.ReRegisterForFinalize(FLSystem.GetInstance());
			System.GC.Collect();
		}
		score = checked(score + scorePair.score);
		// Setting rollScoreTotal to the full amount makes Update's later remainder zero, so these
		// points are not added twice.
		cs = (score ^ 8619181) & ~(score & 8619181);
	}

	public void SendScoreOverNetwork() {
		// ToBuiltin copies the weapon list into a WeaponKills array for the call.
		Persistent.GetNWC().ApplyScore(UserData.GetInstance().gameID, currentScoreGroup.numExplodeEvents, (WeaponKills[])currentScoreGroup.weaponKills.ToBuiltin(typeof(WeaponKills)));
	}

	public void Update() {
		ScoreSystem self = this;
		// Each clause recomputes the encoding of a live value and compares it with its stored
		// copy. Any mismatch calls FLSystem's Fxr, re-registers that instance for finalization and
		// forces a collection.
		if (((totalScore.headshots ^ 8645864) & ~(totalScore.headshots & 8645864)) != currentScoreGroup.ctshs || (((totalScore.hasWon ? 1 : 0) ^ 9644995) & ~((totalScore.hasWon ? 1 : 0) & 9644995)) != currentScoreGroup.ctshw || ((totalScore.timeLeft ^ 9671178) & ~(totalScore.timeLeft & 9671178)) != currentScoreGroup.ctstl || ((totalScore.chickens ^ 10722963) & ~(totalScore.chickens & 10722963)) != currentScoreGroup.ctsc || ((totalScore.civiliansLeft ^ 15284435) & ~(totalScore.civiliansLeft & 15284435)) != currentScoreGroup.ctscl || ((totalScore.roundScore ^ 15282861) & ~(totalScore.roundScore & 15282861)) != currentScoreGroup.ctsrs || ((totalScore.maxKillchain ^ 2964001) & ~(totalScore.maxKillchain & 2964001)) != currentScoreGroup.ctsmk || ((currentScoreGroup.numBodyEvents ^ 11547545) & ~(currentScoreGroup.numBodyEvents & 11547545)) != currentScoreGroup.csgnbe || ((currentScoreGroup.numHeadEvents ^ 12634429) & ~(currentScoreGroup.numHeadEvents & 12634429)) != currentScoreGroup.csgnhe || ((currentScoreGroup.numExplodeEvents ^ 8622290) & ~(currentScoreGroup.numExplodeEvents & 8622290)) != currentScoreGroup.csgnee || ((currentScoreGroup.buckets ^ 3292650) & ~(currentScoreGroup.buckets & 3292650)) != currentScoreGroup.csgb || ((score ^ 8619181) & ~(score & 8619181)) != cs || ((scorePair.score ^ 3068745) & ~(scorePair.score & 3068745)) != scorePair.csps) {
			FLSystem.GetInstance().Fxr();
			System.GC.ReRegisterForFinalize(FLSystem.GetInstance());
			System.GC.Collect();
		}
		
		float alpha;
		// An open group counts up and applies itself, sending over the network, once it passes
		// scoreTimeout. A closed group fades linearly: with a fade of 1 and 0.25 s past the
		// timeout, alpha is 0.75.
		if (currentScoreGroup.timer < scoreTimeout) {
			currentScoreGroup.timer += Time.deltaTime;
			if (currentScoreGroup.timer > scoreTimeout)
				self.ApplyScore(true);
		}
		else {
			currentScoreGroup.timer += Time.deltaTime;
			alpha = currentScoreGroup.timer - scoreTimeout;
			if (alpha < scoreFadeout)
				currentScoreGroup.alpha = 1 - alpha / scoreFadeout;
			else
				currentScoreGroup.alpha = 0;
		}
		
		if (scorePair.timer < scorePairTimeout) {
			scorePair.timer += Time.deltaTime;
			// For example, 200 pending points with a fade of 1 roll at 200 points per second.
			scorePair.rollScoreSpeed = checked(scorePair.score + scorePair.bonusScore) / scorePairFadeout;
		}
		else {
			scorePair.timer += Time.deltaTime;
			alpha = scorePair.timer - scorePairTimeout;
			if (alpha < scorePairFadeout) {
				scorePair.alpha = 1 - alpha / scorePairFadeout;
				// The cast truncates, so 200 points per second over 0.016 s adds 3 rather than
				// 3.2. Truncation is why a remainder step follows.
				int amount = checked((int)(UnityEngine.Time.deltaTime * scorePair.rollScoreSpeed));
				score = checked(score + amount);
				scorePair.rollScoreTotal = checked(scorePair.rollScoreTotal + amount);
				cs = (score ^ 8619181) & ~(score & 8619181);
			}
			else {
				// If 190 of 200 points have rolled, 10 are added here. A timer still at infinity
				// lands here straight away and adds everything in one frame.
				int restScore = checked(scorePair.score + scorePair.bonusScore - scorePair.rollScoreTotal);
				score = checked(score + restScore);
				scorePair.Reset();
				// Reset sets alpha to 1, so it is forced back to 0 to keep the pair hidden.
				scorePair.alpha = 0;
				cs = (score ^ 8619181) & ~(score & 8619181);
			}
		}
		
		WeaponKills kills;
		IEnumerator killsEnumerator = UnityRuntimeServices.GetEnumerator(currentScoreGroup.weaponKills);
		while (killsEnumerator.MoveNext()) {
			kills = (WeaponKills)killsEnumerator.Current;
			if (((kills.killsNormal ^ 897794) & ~(kills.killsNormal & 897794)) != kills.killsLegshot || ((kills.killsHeadshot ^ 3322781) & ~(kills.killsHeadshot & 3322781)) != kills.killsArmshot) {
				FLSystem.GetInstance().Fxr();
				System.GC.ReRegisterForFinalize(FLSystem.GetInstance());
				System.GC.Collect();
			}
		}
	}

	public int GetScore() {
		return score;
	}

	public ScoreGroup GetCurrentScoreGroup() {
		return currentScoreGroup;
	}

	public ScorePair GetScorePair() {
		return scorePair;
	}

	public TotalScore GetTotalScore() {
		return totalScore;
	}

	/// <summary>
	/// maxKillchain and headshots come from earlier ScoreGroup.Apply calls and are not set here.
	/// Example with bonuses of 10, 20 and 5: a score of 1000, a chain of 5, 3 civilians and 2
	/// chickens give 1000+50+60+10=1120.
	/// </summary>
	public void ApplyTotalScore(bool hasWon) {
		totalScore.roundScore = score;
		totalScore.hasWon = hasWon;

		currentScoreGroup.ctsrs = (totalScore.roundScore ^ 15282861) & ~(totalScore.roundScore & 15282861);

		// These checked float-to-int casts throw OverflowException when the value is out of the
		// int range.
		totalScore.timeLeft = checked((int)Persistent.playtimeLeft);
		totalScore.civiliansLeft = checked((int)FLSystem.GetInstance().GetCiviliansLeft());

		currentScoreGroup.ctstl = (totalScore.timeLeft ^ 9671178) & ~(totalScore.timeLeft & 9671178);
		
		totalScore.chickens = chickensKilled;

		currentScoreGroup.ctsc = (totalScore.chickens ^ 10722963) & ~(totalScore.chickens & 10722963);

		currentScoreGroup.ctscl = (totalScore.civiliansLeft ^ 15284435) & ~(totalScore.civiliansLeft & 15284435);
		currentScoreGroup.ctshw = ((totalScore.hasWon ? 1 : 0) ^ 9644995) & ~((totalScore.hasWon ? 1 : 0) & 9644995);
		
		totalScore.totalRoundScore = totalScore.roundScore;
		totalScore.totalRoundScore = checked(totalScore.totalRoundScore + (totalScore.maxKillchain * GameplaySettings.GetGlobals().killChainBonus));
		totalScore.totalRoundScore = checked(totalScore.totalRoundScore + (totalScore.civiliansLeft * GameplaySettings.GetGlobals().civiliansBonus));
		totalScore.totalRoundScore = checked(totalScore.totalRoundScore + (totalScore.chickens * GameplaySettings.GetGlobals().chickenBonus));
	}

	public void OnGameEnded(String data) {
		// Clearing the instance lets a later ScoreSystem run Awake without throwing.
		instance = null;
	}

	public void ChickenKilled() {
		// Kills reach totalScore.chickens only when ApplyTotalScore runs.
		chickensKilled = checked(chickensKilled + 1);
		Persistent.GetPlatform().EvaluateChickens();
	}

	public int GetChickensKilled() {
		return chickensKilled;
	}

	public void Main() {
	}
}

[System.Serializable]
public class SkinBuyItem : BuyableCell {
	/// <summary>
	/// Each constructor copies the class's static config into baseConfig at construction time, so
	/// config should be assigned before any item is built.
	/// </summary>
	public static BuyableCellConfig config;

	public SkinBuyItem(OutfitDefinition outfitDef, BuyableMenuDescriptor menuSkinDesc, OutfitUserDataItem outfitUserDataItem) : base(menuSkinDesc, outfitDef, outfitUserDataItem) {
		baseConfig = config;
	}
}

[System.Serializable]
public class OutfitBuyItem : BuyableCell {
	public static BuyableCellConfig config;

	public OutfitBuyItem(OutfitDefinition outfitDef, BuyableMenuDescriptor menuOutfitDesc, OutfitUserDataItem outfitUserDataItem) : base(menuOutfitDesc, outfitDef, outfitUserDataItem) {
		baseConfig = config;
	}
}

[System.Serializable]
public class AccessoryBuyItem : BuyableCell {
	public static BuyableCellConfig config;

	public AccessoryBuyItem(OutfitDefinition outfitDef, BuyableMenuDescriptor menuAccessoryDesc, OutfitUserDataItem outfitUserDataItem) : base(menuAccessoryDesc, outfitDef, outfitUserDataItem) {
		baseConfig = config;
	}
}
