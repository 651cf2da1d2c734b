// Stand-in for Unity's Standard Assets image effects (NoiseEffect, ColorCorrectionEffect, ImageEffects): headless holders, nothing is rendered.
using UnityEngine;

// Film grain on a camera; the game only finds it on Camera.main and enables it (night vision).
public class NoiseEffect : MonoBehaviour
{
}

// Colour ramp on a camera; the game only finds it on Camera.main and enables it (night vision).
public class ColorCorrectionEffect : MonoBehaviour
{
}

public class ImageEffects
{
	// Copies source into dest (as Graphics.Blit); headless there is nothing to copy.
	public static void Blit(RenderTexture source, RenderTexture dest)
	{
	}
}
