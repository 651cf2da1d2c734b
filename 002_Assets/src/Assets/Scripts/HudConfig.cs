/*
 * Inspector-set HUD settings: blend and text colors, two screen rectangles, and the town hall
 * transform.
 */
using System;
using UnityEngine;

[Serializable()]
public class HudConfig
{
    public Color hudBlendColor = new Color(0.796875F,0.6640625F,0.484375F,0.5F);
    
    public Color hudTextColor = new Color(0.5F,0.5F,0.5F,0.5F);
    
    public Rect civiliansLeftRect = new Rect(269,11,325,177);
    
    public Rect townhallBlipRect = new Rect(273,262,69,56);
    
    public Transform townHallTransform;
}
