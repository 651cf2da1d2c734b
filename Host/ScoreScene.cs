// The Score scene: ScoreInitializer shows its inactive score node (ScoreMenu with its HighscoreMenu) once the persistent object exists.
using UnityEngine;

public static partial class Scenes
{
	static void Score()
	{
		MainCamera();
		GameObject node = Obj("Score");
		Wire(node.AddComponent(typeof(ScoreMenu)));
		((Behaviour) Wire(node.AddComponent(typeof(HighscoreMenu)))).enabled = false;
		HighscoreLayout(((HighscoreMenuConfigScript) node.GetComponent(typeof(HighscoreMenuConfigScript))).config);
		node.active = false;
		ScoreInitializer init = Add<ScoreInitializer>(Obj("ScoreInitializer"));
		init.persistentPrefab = PersistentPrefab();
		init.scoreNode = node.transform;
	}

	// The highscore table's places that the config leaves to the editor (on the 640x400 canvas; rows and columns relative to the table).
	public static void HighscoreLayout(HighscoreMenuConfig c)
	{
		c.highscoreRect = new Rect(30, 100, 420, 250);
		c.highscoreInfoRect = new Rect(30, 200, 420, 20);
		c.rowRect = new Rect(0, 10, 420, 20);
		c.column1Rect = new Rect(10, 0, 50, 20);
		c.column2Rect = new Rect(60, 0, 250, 20);
		c.column3Rect = new Rect(310, 0, 100, 20);
		c.backButtonRect = new Rect(30, 360, 80, 28);
	}
}
