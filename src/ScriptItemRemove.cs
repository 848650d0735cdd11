/*
 * Removes a quantity of an item from the inventory on the main camera. It has the same checks as
 * adding, but plays no sound and does not consult the single-use rule.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Remove Item")]
public class ScriptItemRemove : ScriptConditionModify
{
	public int item;
	public int quantity = 1;
	
	private ScriptInventory _inv;
	
	protected override void Awake()
	{
		base.Awake();
		_inv = Camera.main.GetComponent<ScriptInventory>();
	}
	
	public override void ApplyCondition()
	{
		if(!ConditionsMet())
		{
            print(gameObject.name + " : conditions not met");
            return;
			
		}
		if(quantity < 1)
		{
			print(gameObject.name + " : negative quantity is unacceptable!");
			return;
		}
		// The index must fall inside the item list, since the log line reads the item's name by
		// that index.
		if(item >= Items.Instance.itemList.Length || item < 0)
		{
			print(gameObject.name + " : item ID incorrect");
			return;
		}
		
		if(_inv == null)
		{
			return;
		}
		
		_inv.RemoveItem(item, quantity);
		print("Removed " + Items.Instance.itemList[item].name + " from inventory.");
	}
}
