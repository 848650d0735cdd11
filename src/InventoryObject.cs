using UnityEngine;

///<summary>One entry of the inventory: an item, how many of it are held and the style of its button.</summary>
public class InventoryObject
{
	public int quantity;
	///<summary>Index of the item in Items.itemList.</summary>
	public int id;
	public ScriptInventoryObject obj;
	public GUIStyle style;
}
