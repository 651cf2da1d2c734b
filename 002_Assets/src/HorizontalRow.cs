/*
 * Draws a horizontally scrolling row of items with Unity's immediate-mode GUI, between previous
 * and next buttons that shift the view one item at a time. Draw runs on every GUI pass and reports
 * clicks. Scroll state lives in firstItemIndex. Selection is stored on the items themselves, so
 * the selection methods scan the whole list. Callbacks are optional and fire only once set.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HorizontalRow {
	public static int buttonWidth = 16;
	public static int buttonHeight = 32;
	public static string EMPTY_CELL_NAME = "empty";
	/// <summary>
	/// Every loop casts each element to CompoundTextureWithDescription.
	/// </summary>
	private UnityScript.Lang.Array items;
	private int visibleItems;
	private GUIStyle previousButtonStyle;
	private GUIStyle nextButtonStyle;
	private GUIStyle previousButtonStyleDisabled;
	private GUIStyle nextButtonStyleDisabled;
	private string clickedItem = string.Empty;
	/// <summary>
	/// Index of the leftmost visible item; the next button stops at items.length - visibleItems.
	/// </summary>
	private int firstItemIndex = 0;
	private ICallable clickedCallback = null;
	private ICallable selectedCallback = null;

	public HorizontalRow(UnityScript.Lang.Array items, int visibleItems, GUIStyle previousButtonStyle, GUIStyle nextButtonStyle, GUIStyle previousButtonStyleDisabled, GUIStyle nextButtonStyleDisabled) {
		this.items = items;
		this.visibleItems = visibleItems;
		this.previousButtonStyle = previousButtonStyle;
		this.nextButtonStyle = nextButtonStyle;
		this.previousButtonStyleDisabled = previousButtonStyleDisabled;
		this.nextButtonStyleDisabled = nextButtonStyleDisabled;
		// If there is only a single visible item, we need to mark it as selected to display
		// any related description since it won't be hovered.
		if (visibleItems == 1) {
			// No selected callback can be set yet, so none fires for this initial selection.
			SetItemSelected(0);
		};
	}

	public void SetClickedCallback(object clickedCallback) {
		// Boo's runtime coercion turns the passed callable into an ICallable for later Call
		// invocations.
		this.clickedCallback = (ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(clickedCallback, typeof(ICallable));
	}

	public void SetSelectedCallback(object selectedCallback) {
		this.selectedCallback = (ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(selectedCallback, typeof(ICallable));
	}

	public int GetScrollPosition() {
		return firstItemIndex;
	}

	public void SetScrollPosition(int scrollPos) {
		// Stored as given; with one visible item, the item at this index also becomes selected.
		firstItemIndex = scrollPos;
		if (visibleItems == 1) {
			SetItemSelected(firstItemIndex);
		};
	}

	public void SetScrollPosition(string itemId) {
		int itemIndex = 0;
		// Scrolls to the first matching id; if nothing matches, the position is unchanged.
		foreach (CompoundTextureWithDescription item in items) {
			if (item.GetId() == itemId) {
				SetScrollPosition(itemIndex);
				break;
			};
			++itemIndex;
		};
	}

	public void SetItemSelected(string itemId) {
		CompoundTextureWithDescription selectedItem = null;
		// Every item is visited so the others are cleared; the callback gets the last match and
		// fires only if one exists.
		foreach (CompoundTextureWithDescription item in items) {
			if (item.GetId() == itemId) {
				item.SetSelected(true);
				selectedItem = item;
			}
			else {
				item.SetSelected(false);
			};
		};
		if (selectedItem != null && selectedCallback != null) {
			selectedCallback.Call(new object[] { selectedItem });
		};
	}

	public string GetSelectedItem() {
		foreach (CompoundTextureWithDescription item in items) {
			if (item.IsSelected()) {
				return item.GetId();
			};
		};
		return string.Empty;
	}

	private void SetItemSelected(int itemIndex) {
		CompoundTextureWithDescription item = (CompoundTextureWithDescription)items[itemIndex];
		SetItemSelected(item.GetId());
	}

	public UnityScript.Lang.Array GetItems() {
		return items;
	}

	public virtual void Draw(Rect rect, Vector2 textureSize, Rect descriptionRect) {
		clickedItem = string.Empty;
		// Centers the arrow buttons vertically; the width left after both buttons is shared by the
		// items.
		float posY = ((rect.height - buttonHeight) / 2) + rect.y;
		float remainingWidth = rect.width - (2 * buttonWidth);
		int itemWidth = 0;
		int itemHeight = 0;
		int itemPadding = 0;
		if (items.length > 0) {
			CompoundTextureWithDescription firstItem = (CompoundTextureWithDescription)items[0];
			itemWidth = firstItem.GetWidth();
			itemHeight = firstItem.GetHeight();
			// Splits the leftover width into visibleItems + 1 equal gaps. Example: width 200
			// leaves 168; three 40-wide items give (168 - 120) / 4 = 12.
			itemPadding = (int)((remainingWidth - (itemWidth * visibleItems)) / (visibleItems + 1));
			if (itemPadding < 0) {
				itemPadding = 1;
			};
		};
		Rect previousButtonRect = new Rect(rect.x, posY, buttonWidth, buttonHeight);
		if (firstItemIndex > 0) {
			// The tooltip text is attached only while the select sound is not playing.
			if (GUI.Button(previousButtonRect, Sounds.PlayerIsPlaying(MenuSounds.instance.select) ? new GUIContent(string.Empty) : new GUIContent(string.Empty, "HorizontalRowPreviousButton"), previousButtonStyle)) {
				if (firstItemIndex > 0) {
					firstItemIndex--;
					PlaySelectSound();
					// If there is only a single visible item, we need to mark it as selected to display
					// any related description since it won't be hovered.
					if (visibleItems == 1) {
						SetItemSelected(firstItemIndex);
					};
				};
			};
		}
		else {
			GUI.Button(previousButtonRect, string.Empty, previousButtonStyleDisabled);
		};
		int itemIndex = 0;
		foreach (CompoundTextureWithDescription item in items) {
			// Each item is placed at its unscrolled slot, then shifted left one slot (itemWidth +
			// itemPadding) per scrolled item. With width 40 and padding 12, item 3 lands at rect.x
			// + 184; at firstItemIndex 1 it moves to rect.x + 132.
			Rect individualRect = new Rect(rect.x + buttonWidth + itemPadding * (itemIndex + 1) + itemWidth * itemIndex, rect.y + ((rect.height - itemHeight) / 2), itemWidth, itemHeight);
			individualRect.x -= firstItemIndex * (itemWidth + itemPadding);
			Rect textureRect = new Rect(individualRect.x + ((itemWidth - textureSize.x) / 2), individualRect.y + ((itemHeight - textureSize.y) / 2), textureSize.x, textureSize.y);
			// Only items whose left edge lies within the row and before rect.xMax - itemWidth are
			// drawn and clickable.
			if (!(individualRect.x < rect.x) && !(individualRect.x >= rect.xMax - itemWidth)) {
				Rect localDescriptionRect = descriptionRect;
				localDescriptionRect.x += textureRect.x;
				localDescriptionRect.y += textureRect.y;
				item.Draw(individualRect, textureRect, localDescriptionRect);
				if (item.WasClicked()) {
					// Only the first item clicked in a pass is recorded and reported.
					if (clickedItem == string.Empty) {
						clickedItem = item.GetId();
						if (clickedCallback != null) {
							clickedCallback.Call(new object[] { item });
						};
					};
				};
			};
			++itemIndex;
		};
		Rect nextButtonRect = new Rect(rect.xMax - buttonWidth, posY, buttonWidth, buttonHeight);
		// With five items and three visible, next becomes disabled once firstItemIndex reaches 2.
		if (firstItemIndex < items.length - visibleItems) {
			if (GUI.Button(nextButtonRect, Sounds.PlayerIsPlaying(MenuSounds.instance.select) ? new GUIContent(string.Empty) : new GUIContent(string.Empty, "HorizontalRowNextButton"), nextButtonStyle)) {
				if (firstItemIndex < (items.length - visibleItems)) {
					firstItemIndex++;
					PlaySelectSound();
					// If there is only a single visible item, we need to mark it as selected to display
					// any related description since it won't be hovered.
					if (visibleItems == 1) {
						SetItemSelected(firstItemIndex);
					};
				};
			};
		}
		else {
			GUI.Button(nextButtonRect, string.Empty, nextButtonStyleDisabled);
		};
	}

	public void PlaySelectSound() {
		Sounds.PlayerPlay(MenuSounds.instance.select);
	}
}
