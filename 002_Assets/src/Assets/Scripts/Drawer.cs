using System;
using UnityEngine;

[System.Serializable]
public class Drawer
{
	/// <summary>
	/// Alignment codes form a three-by-three grid read row by row, top to bottom and left to right;
	/// Draw and DrawText compare them with ==, so any other value leaves the rectangle top-left
	/// anchored.
	/// </summary>
	public static int ALIGN_TOPLEFT		= 1;
	public static int ALIGN_TOPCENTER	= 2;
	public static int ALIGN_TOPRIGHT	= 3;
	public static int ALIGN_CENTERLEFT	= 4;
	public static int ALIGN_CENTER		= 5;
	public static int ALIGN_CENTERRIGHT	= 6;
	public static int ALIGN_BOTTOMLEFT	= 7;
	public static int ALIGN_BOTTOMCENTER = 8;
	public static int ALIGN_BOTTOMRIGHT	= 9;
	/// <summary>
	/// Flip values are bit flags, so FLIP_X | FLIP_Y (3) mirrors both axes.
	/// </summary>
	public static int FLIP_NONE = 0;
	public static int FLIP_X = 1;
	public static int FLIP_Y = 2;
	/// <summary>
	/// Multiplies every logical size and cursor move into screen pixels.
	/// </summary>
	public float scale;
	public Vector2 uvScale = new Vector2(1, 1);
	public Texture texture;
	public Vector2 cursor = Vector2.zero;
	public Rect lastRect = new Rect(0, 0, 0, 0);
	public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Color textColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	private static Vector2 digitUVSize = new Vector2(32, 32);
	private static string drawChars = "0123456789:+xbBdD/";
	public Drawer ( Texture texture )
	{
		SetTexture(texture);
	}
	public  void  SetColor ( Color color  )
	{
		this.color = color;
	}
	public  void  SetTextColor ( Color color  )
	{
		textColor = color;
	}
	public  Color  GetColor (   ) 
	{
		return this.color;
	}
	public  void  SetTexture ( Texture texture  )
	{
		this.texture = texture;
		// Scale follows the screen height at the time the texture is set, so it is recalculated
		// only through this call.
		scale = Screen.height / Persistent.magicScale;
	}
	public  void  SetCursor ( Vector2 v  )
	{
		// Unlike MoveCursor, the value is taken as screen pixels with no scaling.
		cursor = v;
	}
	public  void  MoveCursor ( Vector2 v  )
	{
		cursor += (scale * v);
	}
	public  void  Advance ( float width, float height  )
	{
		// Steps by fractions of the last drawn rectangle; after a 40-pixel-wide draw, Advance(1,
		// 0) moves 40 pixels right.
		this.cursor.x += (width * this.lastRect.width);
		this.cursor.y += (height * this.lastRect.height);
	}
	public  Vector2  GetCursor (   ) 
	{
		return cursor;
	}
	public  Rect  Draw ( Rect pixelRect, int alignMode  )
	{
		// The size defaults to the source region's own pixel size, which Draw then scales.
		return this.Draw(pixelRect, new Vector2(pixelRect.width, pixelRect.height), this.color, alignMode, FLIP_NONE);
	}
	public  Rect  Draw ( Rect pixelRect, Vector2 size, int alignMode  )
	{
		return this.Draw(pixelRect, size, this.color, alignMode, FLIP_NONE);
	}
	public  Rect  Draw ( Rect pixelRect, int alignMode, int flipMode  )
	{
		return this.Draw(pixelRect, new Vector2(pixelRect.width, pixelRect.height), this.color, alignMode, flipMode);
	}
	public  Rect  Draw ( Rect pixelRect, Vector2 size, int alignMode, int flipMode  )
	{
		return this.Draw(pixelRect, size, this.color, alignMode, flipMode);
	}
	public  Rect  Draw ( Rect pixelRect, Vector2 size, Color color, int alignMode, int flipMode  )
	{
		// The rectangle starts at the cursor, and the alignment shifts it so the cursor becomes
		// the chosen anchor point.
		Rect rect = new Rect(cursor.x, cursor.y, scale * size.x, scale * size.y);
		if ( alignMode == ALIGN_TOPLEFT ) {
		}
		else if ( alignMode == ALIGN_TOPCENTER ) {
			rect.x -= ( 0.5f * rect.width );
		}
		else if ( alignMode == ALIGN_TOPRIGHT ) {
			rect.x -= rect.width;
		}
		else if ( alignMode == ALIGN_CENTERLEFT ) {
			rect.y -= ( 0.5f * rect.height );
		}
		else if ( alignMode == ALIGN_CENTER ) {
			rect.x -= ( 0.5f * rect.width );
			rect.y -= ( 0.5f * rect.height );
		}
		else if ( alignMode == ALIGN_CENTERRIGHT ) {
			rect.x -= rect.width;
			rect.y -= ( 0.5f * rect.height );
		}
		else if ( alignMode == ALIGN_BOTTOMLEFT ) {
			rect.y -= rect.height;
		}
		else if ( alignMode == ALIGN_BOTTOMCENTER ) {
			rect.y -= rect.height;
			rect.x -= ( 0.5f * rect.width );
		}
		else if ( alignMode == ALIGN_BOTTOMRIGHT ) {
			rect.y -= rect.height;
			rect.x -= rect.width;
		}
		Rect uvRect = UVRect(pixelRect);
		// Mirroring moves the UV origin to the far edge and negates the extent, so the texture
		// samples backwards.
		if ( ( flipMode & FLIP_X ) != FLIP_NONE ) {
			uvRect.x += uvRect.width;
			uvRect.width *= -1;
		}
		if ( ( flipMode & FLIP_Y ) != FLIP_NONE ) {
			uvRect.y += uvRect.height;
			uvRect.height *= -1;
		}
		Graphics.DrawTexture(rect, texture, uvRect, 0, 0, 0, 0, color);
		// Stored so Advance can step by this rectangle's size.
		lastRect = rect;
		return rect;
	}
	public  Rect  UVRect ( Rect rect  )
	{
		rect.x *= uvScale.x;
		rect.y *= uvScale.y;
		rect.width *= uvScale.x;
		rect.height *= uvScale.y;
		float u = ( 1f / texture.width );
		float v = ( 1f / texture.height );
		// Texture pixel rows count down from the top, while UV v counts up from the bottom, hence
		// 1 minus the region's bottom edge; with height 512, y 395 and height 32, v is 1 -
		// 427/512.
		return new Rect(u * rect.x, 1 - v * (rect.y + rect.height), u * rect.width, v * rect.height);
	}
	public  void  DrawChar ( char c  )
	{
		// A space draws nothing, but DrawText still advances past it.
		if ( c == ' ' )
			return;
		Vector2 size = Persistent.digitSize;
		for ( int i = 0; (i < drawChars.Length); i++ )
			if ( drawChars[i] == c ) {
				// Character i sits at column i % 4, row i / 4 of a grid of digitUVSize cells; ':'
				// at index 10 gives column 2, row 2.
				this.Draw(
					new Rect(297 + ( i % 4 ) * digitUVSize.x, 395 + ( i / 4 ) * digitUVSize.y, digitUVSize.x, digitUVSize.y),
					size,
					textColor,
					ALIGN_TOPLEFT,
					FLIP_NONE
				);
				return;
			}
			// Reached only when no character in drawChars matched, so every other character
			// throws.
			throw new Exception("Character: '" + c + "' not found!");
	}
	public  void  DrawText ( string text, int alignMode  )
	{
		Vector2 size   	  = Persistent.digitSize;
		float fudgeWidth   = Persistent.digitSpacingFudge;
		Vector2 offset;
		offset = new Vector2();

		if ( alignMode == ALIGN_TOPLEFT )
			offset = new Vector2(0, 0);
		else if ( alignMode == ALIGN_TOPCENTER )
			offset = new Vector2(-0.5f, 0);
		else if ( alignMode == ALIGN_TOPRIGHT )
			offset = new Vector2(-1, 0);
		else if ( alignMode == ALIGN_CENTERLEFT )
			offset = new Vector2(0, -0.5f);
		else if ( alignMode == ALIGN_CENTER )
			offset = new Vector2(-0.5f, -0.5f);
		else if ( alignMode == ALIGN_CENTERRIGHT )
			offset = new Vector2(-1, -0.5f);
		else if ( alignMode == ALIGN_BOTTOMLEFT )
			offset = new Vector2(0, -1);
		else if ( alignMode == ALIGN_BOTTOMCENTER )
			offset = new Vector2(-0.5f, -1);
		else if ( alignMode == ALIGN_BOTTOMRIGHT )
			offset = new Vector2(-1, -1);


		// The fudge makes glyphs step closer than their drawn width.
		float charWidth = size.x - fudgeWidth;
		// The horizontal shift spans the whole string; right-aligning three characters of width 20
		// moves the cursor left by 60 before scaling.
		offset.x *= (text.Length * (charWidth));
		offset.y *= size.y;
		MoveCursor(offset);
		foreach (char c in text) {
			DrawChar(c);
			MoveCursor(new Vector2(charWidth, 0));
		}
		// Only the vertical shift is undone, so the cursor is left after the last character, which
		// for right alignment is back at the start point.
		MoveCursor(new Vector2(0, -offset.y));
	}
	public  void  Main (   ) 
	{
	}
}
