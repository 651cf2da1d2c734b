/*
 * Keeps a list of listener objects, delivers text messages to them by reflection, and turns
 * semicolon-separated settings lines into field writes on game data objects. ParseSettings splits
 * its input into lines and routes each one by its first token. Event lines go to ParseEvent, popup
 * lines go to the popup queue, supply lines go to the HUD's tent, and any other line goes to
 * ProcessDataCode. ProcessDataCode finds a target instance and public field, writes the parsed
 * value, and raises follow-up events from the diff between old and new values. ParseEvent changes
 * game state for some event names and then forwards the event text to each listener's
 * ParseNetworkEvent. Removals are queued and applied in Update, and most virtual actions throw
 * through NYI unless a subclass overrides them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Globalization;

[System.Serializable]
public class NetworkClient : MonoBehaviour
{

	/// <summary>
	/// Listener objects that RespondToListeners calls by reflection; AddListener refuses an object
	/// already present by object.Equals.
	/// </summary>
	private UnityScript.Lang.Array listeners = new UnityScript.Lang.Array();
	/// <summary>
	/// Removals queued by RemoveListener and applied in Update, so the listener list is not changed
	/// while RespondToListeners iterates it.
	/// </summary>
	private UnityScript.Lang.Array listenersToBeRemoved = new UnityScript.Lang.Array();
	/// <summary>
	/// Set by a poke event in ParseEvent, read by IsPoker and cleared by ResetPoker.
	/// </summary>
	protected bool isPoker = false;



	/// <summary>
	/// First token marking a line as an event; ParseEvent strips this token and its semicolon
	/// before forwarding.
	/// </summary>
	public static string EVENT_ID = "event";
	public static string POPUP_ID = "popup";

	public static int testFailureCount = 0;

	public virtual void Start () {

	}

	/// <summary>
	/// A destroyed Unity object counts as unset because the cast uses Unity's bool conversion,
	/// which is false for destroyed objects; any other object only needs to be non-null.
	/// </summary>
	private static bool IsSet (object o)
	{
		if (o is UnityEngine.Object)
			return (UnityEngine.Object)o;
		return o != null;
	}

	private bool HasListener (object listener)
	{
		foreach (var l in listeners) {
			if (object.Equals(l, listener))
				return true;
		}
		return false;
	}

	// Public api.
	public void AddListener (object listener) {
		// Rejects null or destroyed Unity objects as well as duplicates, so each listener receives
		// a message at most once per RespondToListeners call.
		if (!IsSet(listener))
			throw new Exception("listener is null");
		if (HasListener(listener))
			throw new Exception("This listener is already added!");
		
		listeners.Add(listener);
	}

	// Public api.
	public void RemoveListener (object listener) {
		// Only queues the removal, so the listener keeps receiving messages until the next Update.
		listenersToBeRemoved.Add(listener);
	}

	/// <summary>
	/// Calls the public method named methodName that takes a single string on each live listener.
	/// Listeners without such a method are skipped silently, and an exception thrown by one
	/// listener is logged so the remaining listeners still run.
	/// </summary>
	public void RespondToListeners (string methodName, string data) {


		int index = 0;

		foreach (object curListener in listeners) {
			if (!IsSet(curListener))
				continue;
			
			index++;

			object[] args = new string[] { data }; // only 1 parameter to send = the message
			Type type = curListener.GetType();
			// The argument is always typed as string, so only overloads taking exactly one string
			// parameter match.
			Type[] argsType = new Type[] { args[0].GetType() }; // assume only one type exists per single message

			var method = type.GetMethod(methodName, argsType);

			if (method == null) {
				continue;
			}

			try
			{
			method.Invoke(curListener, args);
			}
			catch (Exception e)
			{
				Debug.Log("Exception invoking listener of type: " + curListener.GetType());	
				Debug.Log("e: " + e);	
			}
		}

	}

	/// <summary>
	/// Sends OnGameEnded to the current listeners before clearing, drops pending removals, and
	/// leaves only the Persistent instance registered.
	/// </summary>
	public void Cleanup()
	{
		Debug.Log("Cleanup...");
		RespondToListeners("OnGameEnded", string.Empty);
		listenersToBeRemoved.Clear();
		listeners.Clear();
		listeners.Add(Persistent.GetInstance());
	}

	/// <summary>
	/// Applies queued removals once per frame.
	/// </summary>
	public void Update () {
		foreach (var o in listenersToBeRemoved)
			listeners.Remove(o);
		listenersToBeRemoved.Clear();
	}

	private static void NYI() {
		throw new Exception("Not Yet Implemented!");
	}

	public virtual OpenSocialClient GetOS() {NYI(); return null;}
	public virtual void Login() {NYI();}
	public virtual void DropMessage(string message) {NYI();}
	public virtual void GetSettings() {NYI();}
	
	
	/// <summary>
	/// Maps a data code to the type whose field ProcessDataCode looks up; wrp and wre both map to
	/// WeaponDefinition and differ only in which instance GetInstanceByDataCode returns. An unknown
	/// code gives null, which makes the line ignored.
	/// </summary>
	private Type GetTypeByDataCode(string dataCode) {
		if (dataCode == "gf")
		{
			return typeof(GlobalSettings);
		}
		else if (dataCode == "wrp")
		{
			return typeof(WeaponDefinition);
		}
		else if (dataCode == "wre")
		{
			return typeof(WeaponDefinition);
		}
		else if (dataCode == "or")
		{
			return typeof(OutfitDefinition);
		}
		else if (dataCode == "ud")
		{
			return typeof(UserData);
		}
		else if (dataCode == "wud")
		{
			return typeof(WeaponUserData);
		}
		return null;
	}
	
	/// <summary>
	/// Returns the object that receives the field write. Per-object codes name the object in
	/// tokens[0]; "or" expects "type:id", so "3:hat" gives GetOrAddOutfitDef((OutfitType)3, "hat").
	/// The gf and ud codes return singletons and ignore the tokens.
	/// </summary>
	private object GetInstanceByDataCode(string dataCode, string[] tokens) {
		if (dataCode == "gf")
		{
			return GameplaySettings.GetInstance().globalSettings;
		}
		else if (dataCode == "wrp")
		{
			return GameplaySettings.GetOrAddWeaponDef(tokens[0], GameplaySettings.WD_PLAYER);
		}
		else if (dataCode == "wre")
		{
			return GameplaySettings.GetOrAddWeaponDef(tokens[0], GameplaySettings.WD_ENEMY);
		}
		else if (dataCode == "or")
		{
			return GameplaySettings.GetOrAddOutfitDef((OutfitType)(Utils.ParseInt(tokens[0].Split(':')[0])), tokens[0].Split(':')[1]);
		}
		else if (dataCode == "ud")
		{
			return UserData.GetInstance();
		}
		else if (dataCode == "wud")
		{
			return UserData.GetInstance().GetOrAddWeaponUserDataByName(tokens[0]);
		}
		return null;
	}
	
	/// <summary>
	/// Converts one token by its type letter: d to int, s to string, f to float, and b through
	/// Boolean.Parse, which accepts "true" or "false" in any case but not 1 or 0. Any other letter
	/// throws.
	/// </summary>
	private object GetValueByMemberType(string input, string memberType) {
		if (memberType == "d")
		{
			return Utils.ParseInt(input);
		}
		else if (memberType == "s")
		{
			return input;
		}
		else if (memberType == "f")
		{
			return Utils.ParseFloat(input);
		}
		else if (memberType == "b")
		{
			return Boolean.Parse(input);
		}
		else
		{
			throw new Exception("type \"" + memberType + "\" isn't supported yet!");
		}
	}
	
	/// <summary>
	/// Must stay in step with GetValueByMemberType, because ProcessField builds the typed array
	/// from that method's values using this type.
	/// </summary>
	private Type GetTypeByMemberType(string memberType) {
		if (memberType == "d")
		{
			return typeof(int);
		}
		else if (memberType == "s")
		{
			return typeof(string);
		}
		else if (memberType == "f")
		{
			return typeof(float);
		}
		else if (memberType == "b")
		{
			return typeof(bool);
		}
		else
		{
			throw new Exception("type \"" + memberType + "\" isn't supported yet!");
		}
	}

	/// <summary>
	/// Returns value1 minus value2 as invariant-culture text for int and float, for example a new
	/// int 7 over an old 5 gives "2". For bool it returns "True" when the values differ. Any other
	/// type, including string and arrays, gives an empty string.
	/// </summary>
	private string CalculateDiffValues(object value1, object value2, Type type)
	{
		if (type == typeof(int))
		{
			int i1 = (int)value1;
			int i2 = (int)value2;
			return ((i1-i2).ToString(CultureInfo.InvariantCulture));
		}
		else if (type == typeof(float))
		{
			float f1 = (float)value1;
			float f2 = (float)value2;
			return ((f1-f2).ToString(CultureInfo.InvariantCulture));
		}
		else if (type == typeof(bool))
		{
			bool b1 = (bool)value1;
			bool b2 = (bool)value2;
			return ((b1!=b2).ToString(CultureInfo.InvariantCulture));
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Reads the old value before the write so the diff reflects this change; a failure while
	/// reading, diffing or writing is rethrown with the field name attached.
	/// </summary>
	private string FillInField (FieldInfo field, object instance, object value) {
		if (field == null)
			throw new Exception("Field is null!");
		try
		{
			object oldValue = field.GetValue(instance);			
			string diff = CalculateDiffValues(value, oldValue, field.FieldType);
			
			field.SetValue(instance, value);
			return diff;
		}
		catch(Exception e)
		{
			throw new Exception("Exception in field " + field.Name + ": " + e);
		}
	}

	/// <summary>
	/// The text after the field name is "type;value" for a scalar, such as "d;5", or
	/// "a;length;elementType;v1;v2…" for an array, so "a;2;f;1.5;2" becomes a float array of 1.5
	/// and 2. A length of zero returns before the field is touched, so the old array stays.
	/// </summary>
	private string ProcessField(FieldInfo field, object instance, string input) {
		string[] tokens = input.Split(';');
		string memberType = tokens[0];
		
		if (memberType == "a")
		{
			// The member is an array!
			int length = Utils.ParseInt(tokens[1]);
			if (length == 0)
				return string.Empty;
			
			string arrayType = tokens[2];
			UnityScript.Lang.Array values = new UnityScript.Lang.Array();
			
			for (int i=0; i<length; i++)
			{
				values.Add(GetValueByMemberType(tokens[3+i],arrayType));
			}
			
			Type type = GetTypeByMemberType(arrayType);
			if (type == null)
				throw new Exception("type is null!");
			// Array writes always yield an empty diff because CalculateDiffValues has no array
			// case, so they raise no value-specific events.
			return FillInField(field, instance, values.ToBuiltin(type));
		}
		else
		{
			return FillInField(field, instance, GetValueByMemberType(tokens[1],memberType));
		}
	}

	public void GenerateFakeEvent (object fakeEvent) {
		// Prefixes the event marker, so "levelup;3" is parsed as "event;levelup;3".
		ParseEvent(EVENT_ID + ";" + fakeEvent);
	}
	
	/// <summary>
	/// Turns a field change into events. Changes to ud and wud always raise refreshMenus, and some
	/// members also raise a specific event. The level and experience events read the new value back
	/// from UserData, which already holds it because FillInField wrote it first.
	/// </summary>
	private void GenerateEvent(string dataCode, string member, string change, string objectName) {
		string fakeEvent = string.Empty;

		if (dataCode == "ud")
		{
			// A diff of "0" means the value was written but not changed, so no event is raised;
			// equipped fires on any write.
			if (member == "bloodMoney" && change != "0")
			{
				fakeEvent = "bloodMoney;" + change;
			}
			else if (member == "equipped")
			{
				fakeEvent = "equipped";
			}
			else if (member == "level" && Utils.ParseInt(change) > 0)
			{
				fakeEvent = "levelup;" + UserData.GetInstance().level;
			}
			else if (member == "experience_points" && change != "0")
			{
				fakeEvent = "xp_changed;" + UserData.GetInstance().experience_points;
			}
			
			ParseEvent(EVENT_ID + ";refreshMenus");	
		}
		else if (dataCode == "wud")
		{
			if (member == "collected")
				fakeEvent = "weapon_collected;" + objectName;
			else if (member == "ammo")
				fakeEvent = "ammo_bought;" + objectName;

			ParseEvent(EVENT_ID + ";refreshMenus");	
		}
		
		if (fakeEvent.Length > 0)
		{
			fakeEvent = EVENT_ID + ";" + fakeEvent;
			ParseEvent(fakeEvent);	
		}
	}

	public virtual void StartHighscore() {NYI();}

	public virtual void RefreshHighScores() {NYI();}
	
	/// <summary>
	/// Applies state changes for known event names, then forwards everything after the fixed-length
	/// "event;" prefix to the listeners' ParseNetworkEvent. Panic expects its message as the third
	/// token, and it returns before listeners are notified.
	/// </summary>
	public void ParseEvent (string @event) {
		string[] splitString = @event.Split(';');
		
		if (splitString.Length > 1 && splitString[1] == "startgame")
		{
			GameState.SetState(GameState.MENU, GameState.STARTGAME_GA);
		}
		else if (splitString.Length > 1 && splitString[1] == "stopgame")
		{
			FLSystem fl = FLSystem.GetInstance();
			bool endless = (fl.GetGameMode() == GameMode.ENDLESS);
			// Only a won, non-endless game goes to highscore submission; any other end-sequence
			// mode, and endless mode, go to the end-game state.
			if (fl.GetEndSequenceMode() == FLSystem.ESM_WON && !endless)
				GameState.SetState(GameState.GAME, GameState.HS_SUBMIT);
			else
				GameState.SetState(GameState.GAME, GameState.HS_ENDGAME);
		}
		else if (splitString.Length > 1 && splitString[1] == "panic")
		{
			GameState.SetPanicText(splitString[2]);
			return;
		}
		
		else if (splitString.Length > 1 && splitString[1] == "poke")
		{
			isPoker = true;
			Debug.Log("You are now a poker");
		}
		string result = @event.Substring((EVENT_ID + ";").Length);	
		RespondToListeners("ParseNetworkEvent", result);
	}

	/// <summary>
	/// For wrp, wre, wud and or, the first token is an instance id and is removed before the field
	/// name. For example, wud input "rifle;ammo;d;30" targets the "rifle" entry and field "ammo",
	/// and passes "d;30" on. Returns false for an unknown code, and throws for an unknown field.
	/// </summary>
	private bool ProcessDataCode (string dataCode, string input) {
		string[] tokens = input.Split(';');
		
		Type type = GetTypeByDataCode(dataCode);
		object instance = GetInstanceByDataCode(dataCode, tokens);
		
		if (type == null || instance == null)
		{
			return false;
		}
		
		// Remove data code/instance ID
		string instanceID = string.Empty;
		if (dataCode == "wrp" || dataCode == "wre" || dataCode == "wud" || dataCode == "or")
		{
			instanceID = tokens[0];
			input = input.Substring((tokens[0] + ";").Length);
			tokens = input.Split(';');
		}
		
		string fieldName = tokens[0];
		// Type.GetField with only a name finds public fields only.
		FieldInfo field = type.GetField(fieldName);
		
		if (field == null)
			throw new Exception ("Couldn't find field: " + fieldName + " of class " + type);
		
		
		string change = ProcessField(field, instance, input.Substring((fieldName + ";").Length));
		
		GenerateEvent(dataCode, fieldName, change, instanceID);
		return true;
	}

	/// <summary>
	/// Handles newline-separated lines in order, so a later line overwrites a field written
	/// earlier. Blank lines and lines with no semicolon are skipped.
	/// </summary>
	protected void ParseSettings (string data) {

		string[] lines = data.Split('\n');

		for (var index=0;index<lines.Length;index++) {
			if (lines[index].Length == 0)
			{
				continue;
			}
			
			string[] tokens = lines[index].Split(';');
			
			if (tokens.Length == 1)
			{
				Debug.Log("ignored line: " + lines[index]);
				continue;
			}

			string dataCode = tokens[0];
			
			if (dataCode == EVENT_ID)
			{
				ParseEvent(lines[index]);
			}
			else if (dataCode == "supplies")
			{
				FLHUD flhud = FLHUD.GetInstance();
				
				// A supply line is dropped when there is no HUD or no tent script.
				if (flhud)
				{
					TentScript ts = flhud.GetTentScript();
					if (ts)
						ts.StartDropPickups(tokens);
				}
			}
			else if (dataCode == POPUP_ID)
			{
				// A popup line has the form "popup;id;key=value;…". The id selects the Language
				// text and is also stored under "id". A token that is not exactly one key=value
				// pair is logged and skipped, and Hashtable.Add throws on a key that is already
				// present, including "id".
				string id = tokens[1];
				string str = Language.Get(id);
				Hashtable args = new Hashtable();
				args["id"] = id;
				
				for (int m=2; m<tokens.Length; m++) {
					string[] keyvalue = tokens[m].Split('=');
					if (keyvalue.Length != 2)
						Debug.Log(tokens[m] + " isn't a key-value pair!");
					else
						args.Add(keyvalue[0],keyvalue[1]);
				}
				
				PopupQueue.GetInstance().AddPopup(str, Popup.PU_SOUND_POSITIVE | Popup.PU_SHOWOK | Popup.PU_NETWORK, args);
			}
			else
			{
				// Passes on the text after the code and its semicolon, so "ud;level;d;4" sends
				// "level;d;4".
				if (!ProcessDataCode(dataCode, lines[index].Substring((dataCode + ";").Length)))
					Debug.Log("ignored line: " + lines[index]);
			}
		}
	}
	
	/// <summary>
	/// Builds a line in the same format ParseSettings reads, so weapon "rifle" with 45 ammo gives
	/// "swud;rifle;ammo;d;45".
	/// </summary>
	private string GetWeaponAmmoString(string weaponId, int ammo)
	{
		return "swud;" + weaponId + ";ammo;d;" + ammo;
	}
	
	/// <summary>
	/// Collects one line for each weapon whose ammo is dirty, counting reserve plus clip, and marks
	/// each weapon clean as it goes, so a repeat call with no new changes returns an empty string.
	/// The result is also empty when there is no FLSystem. A missing player controller or
	/// PlayerWeaponSystem throws.
	/// </summary>
	protected string GetSwudStrings() {
		string result = string.Empty;
		FLSystem fl = FLSystem.GetInstance();
		if (fl)
		{
			ThirdPersonController pc = fl.GetPlayerController();
			if (!pc)
				throw new Exception("PlayerController is null!");
			PlayerWeaponSystem pws = (PlayerWeaponSystem)pc.GetComponent(typeof(PlayerWeaponSystem));
			if (!pws)
				throw new Exception("Couldn't find PlayerWeaponSystem script");
			for (int i=0;i<pws.GetWeapons().Length;i++)
			{
				if (pws.GetWeapons()[i].IsAmmoDirty())
				{
					result += GetWeaponAmmoString(pws.GetWeapons()[i].GetName(),
							pws.GetWeapons()[i].GetAmmo() + pws.GetWeapons()[i].GetClipAmmo()) + "\n";
					pws.GetWeapons()[i].SetAmmoClean();
				}
			}
			// Removes the trailing newline so the last line is not followed by an empty one.
			if (result.Length > 0)
				result = result.Substring(0, result.Length - ("\n").Length);
		}
		return result;
	}
	
	public virtual void RequestSupplies() {NYI();}

	public virtual void RefreshMoney() {NYI();}

	public virtual void BuyWeapon(string weaponId) {NYI();}
	public virtual void EquipWeapon(string weaponId) {NYI();}

	/// <summary>
	/// Stores play time in seconds, so 5 minutes gives 300, and endless mode overrides it with 0.
	/// The last line is computed after that override.
	/// </summary>
	public virtual void StartGame(int difficulty, int minutes, int missionID) {
		Persistent.playtimeLeft = minutes * 60;
		Persistent.difficulty = (Difficulty)difficulty;
		if (Persistent.GetGameOptions().endlessMode)
			Persistent.playtimeLeft = 0;
		Persistent.fps = Mathf.FloorToInt(Persistent.playtimeLeft) ^ 12835122;
	}

	public virtual void BuyAmmo(string weaponId, int ammo) {NYI();}

	public virtual void BuyOutfit(OutfitType type, string outfitId) {NYI();}

	public virtual void EquipOutfit(OutfitType type, string outfitId) {NYI();}
	public virtual void UnequipOutfit(OutfitType type, string outfitId) {NYI();}

	public virtual void ClickedPopupButton(string popupId) {NYI();}

	public virtual void ApplyScore(int gameID, int killsExploder, WeaponKills[] weaponKills) {NYI();}

	public virtual void ApplyScoreAndStopGame(int gameID, int killsExploder, WeaponKills[] weaponKills, bool won, TotalScore totalScore, int missionID) {NYI();}

	public virtual void StopGame(int gameID, bool won, TotalScore totalScore, int missionID) {NYI();}

	public virtual void SubmitHighscore(int score) {NYI();}

	public virtual void EndHighscore() {NYI();}

	public virtual void SendWeaponAmmo() {NYI();}

	public virtual void ConvertHollowPoints(int hollowPoints) {NYI();}

	public virtual void SetBloodMoney(int bloodMoney) {NYI();}
	public virtual void SetXP(int xp) {NYI();}
	public virtual void SetHollowPoints(int hollowPoints) {NYI();}
	
	public virtual void ResetWeaponUserData() {NYI();}
	public virtual void ResetOutfitUserData() {NYI();}
	
	public virtual string GetUserLanguage() {NYI(); return null;}
	public virtual void ChangeLanguage(string language) {NYI();}

	public bool IsPoker() {return isPoker;}
	/// <summary>
	/// Always returns false after clearing the flag.
	/// </summary>
	public bool ResetPoker() {
		isPoker = false;
		return false;
	}
	
	public virtual void SendPokeTest() {NYI();}

	public virtual void ResetAll() {NYI();}

	public virtual string GetNickname() {return "player";}
	
	public virtual bool HasCollectedAllOutfitTypes() {NYI(); return false;}
}
