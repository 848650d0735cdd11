/*
 * Adds a quantity of an item, chosen by its index in the item list, to the inventory on the main
 * camera, playing the pickup sound unless silent. The single-use rule is not consulted, so every
 * call that passes the checks adds again.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Add Item")]
public class ScriptItemAdd : ScriptConditionModify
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
		// A quantity below 1 is rejected with a log message, and nothing is added.
		if(quantity < 1)
		{
			print(gameObject.name + " : negative quantity is unacceptable!");
			return;
		}
		// Valid ids run from 0 to the item list length minus 1; the same index later picks the
		// name in the log.
		if(item >= Items.Instance.itemList.Length || item < 0)
		{
			print(gameObject.name + " : item ID incorrect");
			return;
		}
		
		if(_inv == null)
		{
			return;
		}
		
		_inv.AddItem(item, quantity);

        if (!silent)
        {
            SoundManager.Instance.PlayOneShot(SoundCfg.Instance.pickupSound);
        }
		
		print("Added " + Items.Instance.itemList[item].name + " to inventory.");
	}
}
