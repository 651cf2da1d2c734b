/*
 * Options for one game: endless mode, scene name and game ID.
 */
using System;

[Serializable()]
public class GameOptions
{
	public bool endlessMode = false;
	
	public string gameSceneName = string.Empty;
	
	public string gameID = string.Empty;
}
