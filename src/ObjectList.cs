using System.Collections.Generic;

///<summary>The items that ScriptInventory holds.</summary>
[System.Serializable]
public class ObjectList
{
	public List<InventoryObject> list = new List<InventoryObject>();
}
