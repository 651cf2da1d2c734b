/// <summary>
/// Named menu screens, from the intro through to the story screen.
/// </summary>
public enum MenuState {
	Intro,
	MainMenu,
	Mission,
	Character,
	Weapons,
	Highscore,
	Help,
	Options,
	Story
}
