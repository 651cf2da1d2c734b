using UnityEngine;

/// <summary>
/// Settings for the story pages shown while loading.
/// </summary>
[System.Serializable]
[Editor]
public class StoryMenuConfig
{
	// seconds a story page stays up
	public float storyTime = 10f;
	
	public Texture2D loadingTexture;
	public Texture2D loadingStripe;
	
	// in percent of the screen
	public Rect storyRect = new Rect(10, 70, 80, 25);
	public GUIStyle storyLabelStyle;
	
	// width and height; y is the offset from the screen centre
	public Rect loadingTextRect = new Rect(0, -90, 400, 30);
	public Rect stripeRect = new Rect(0, 0, 2048, 128);
	public Rect loadingRect = new Rect(0, 0, 128, 128);
}
