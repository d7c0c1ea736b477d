/*
 * Names four focus categories: camera movement, interactive object, inventory item and UI object.
 */
using UnityEngine;

public enum FocusPriority
{
	CameraMovement,
	InteractiveObject,
	InventoryItem,
	UIObject
}
