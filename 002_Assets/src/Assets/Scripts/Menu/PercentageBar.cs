/*
 * Draws a horizontal fill bar: the background texture fills the rect, and the contents texture
 * fills an inset rect whose width follows where value lies between min and max.
 */
using System;
using UnityEngine;

[Serializable]
public class PercentageBar {
	private float min;
	private float max;
	private float value;
	private Texture2D barTexture;
	private Texture2D contentsTexture;

	public PercentageBar(float min, float max, float value, Texture2D barTexture, Texture2D contentsTexture) {
		this.min = min;
		this.max = max;
		this.value = value;
		this.barTexture = barTexture;
		this.contentsTexture = contentsTexture;
	}

	// border: x=left, y=top, z=right, w=bottom inset of the contents
	public void Draw(Rect rect, Vector4 border) {
		GUI.DrawTexture(rect, barTexture);

		// For example, min 0, max 100 and value 25 give 0.25, and values outside the range are
		// clamped. If max is not above min, the bar is empty.
		float fraction = (max > min) ? Mathf.Clamp01((value - min) / (max - min)) : 0.0f;
		Rect contentsRect = new Rect(rect.x + border.x, rect.y + border.y, (rect.width - border.x - border.z) * fraction, rect.height - border.y - border.w);
		if (contentsRect.width > 0)
			GUI.DrawTexture(contentsRect, contentsTexture);
	}
}
