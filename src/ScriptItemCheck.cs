/*
 * Passes when the inventory on the main camera does (HaveItem) or does not (DontHaveItem) hold the
 * given quantity of an item.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Check Presence of Item in the Inventory")]
public class ScriptItemCheck : ScriptConditionCheck
{
	public enum CheckType
	{
		HaveItem,
		DontHaveItem,
	}
	
	public int item;
	public int quantity;
	public CheckType HowToCheck;
	
	private ScriptInventory _inv;
	
	void Awake()
	{
		_inv = Camera.main.GetComponent<ScriptInventory>();
	}
	
	public override bool Check()
	{
		// Ids outside 0 to the list length minus 1, or a missing inventory, make the check fail in
		// both modes.
		if(item >= Items.Instance.itemList.Length || item < 0)
		{
			return false;
		}
		
		if(_inv == null)
		{
			return false;
		}
		
		return HowToCheck == CheckType.HaveItem ? _inv.HaveItem(item, quantity) : _inv.HaveItem(item, quantity) == false;
	}
}
