using UnityEngine;

///<summary>Sits on the root of an item's scene and registers its ScriptInventoryObject with Items once the scene is loaded.</summary>

public class InventoryObjectHolder : MonoBehaviour
{
	private void Awake()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			ScriptInventoryObject item = transform.GetChild(i).GetComponent<ScriptInventoryObject>();
			if (item != null)
			{
				Items.Instance.RegisterItem(item);
				return;
			}
		}
		print (name + " : Item holder has no ScriptInventoryObject child.");
	}

	///<summary>Called by ScriptInventoryObject.DestroyItem: the item's scene goes with it.</summary>
	public void UnregisterItem()
	{
		Destroy(gameObject);
	}
}
