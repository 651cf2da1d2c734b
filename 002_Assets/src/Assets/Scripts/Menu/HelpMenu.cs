/*
 * Walks the player through help pages, one titled window per page showing that page's texture,
 * with a Next button that advances until the last page marks the menu done. Init must run before
 * Draw, since it caches the config and requires a texture on every page.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HelpMenu : MissionBaseMenu {
	
	public HelpMenuConfigScript helpMenuConfigScript ;

	private HelpMenuConfig helpMenuConfig ;

	/// <summary>
	/// Index of the current page; it goes one past the last descriptor after the final Next.
	/// </summary>
	private int helpMenuIndex = 0 ;

	public override void Init ()
	{
		base.Init();
		if (!helpMenuConfigScript) {
			throw new System.Exception("Please assign a helpMenuConfigScript!");
		}
		
		helpMenuConfig = helpMenuConfigScript.config ;
		
		HelpMenuDescriptor[] descriptors = helpMenuConfig.GetHelpMenuDescriptors();
		for (int i = 0; i < descriptors.Length; i++) {
			HelpMenuDescriptor descriptor = descriptors[i];
			if(!descriptor.texture){
				throw new System.Exception("Please assign texture in helpMenuDescriptor " + descriptor.title);
			}
		}
	}

	public override void Reset ()
	{
		base.Reset();	
		helpMenuIndex = 0 ;
	}

	public override void Draw ()
	{
		HelpMenuDescriptor[] helpMenuDescriptors = helpMenuConfig.GetHelpMenuDescriptors();
		
		// Past the last page, or with no pages at all, no window opens.
		if (helpMenuIndex >= helpMenuDescriptors.Length) {
			return ;
		}
		
		string title = Language.Get(helpMenuDescriptors[helpMenuIndex].title);

		GUI.Window( MainMenu.WINDOW_ID_HELP_MENU, helpMenuConfig.helpMenuRect, DrawWindow, title, helpMenuConfig.windowStyle) ;
		GUI.BringWindowToFront( MainMenu.WINDOW_ID_HELP_MENU );

	}
	
	// UNITY window functions receive exactly one argument which is the id of the window being drawn.
	private void DrawWindow(int windowId) {
		HelpMenuDescriptor[] helpMenuDescriptors = helpMenuConfig.GetHelpMenuDescriptors();
		// The index was checked in Draw before this window callback was passed in.
		Texture2D texture = helpMenuDescriptors[helpMenuIndex].texture ;
		GUI.DrawTexture( helpMenuConfig.helpMenuLabelRect, texture );
		
		if (SGUI.Button( helpMenuConfig.helpMenuButtonRect, Language.Get("MENU_NEXT"), GetButtonStyle() ) ) {
			helpMenuIndex++;
			// With three pages, the third click sets the index to 3 and sets isDone.
			if (helpMenuIndex >= helpMenuDescriptors.Length) {
				isDone = true ;
			}
			PlaySelectSound() ;
		}
		UpdateMouseOver();
	}
}
