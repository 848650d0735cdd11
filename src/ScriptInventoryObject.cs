/*
 * An inventory object that carries a numeric id. On Awake it looks up a holder on its parent, and
 * when destroyed it unregisters from that holder first.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ScriptInventoryObject : ScriptObjectDescription
{
    public int id;
    private InventoryObjectHolder _holder;

    protected override void Awake()
    {
        base.Awake();
        _holder = transform.parent.GetComponent<InventoryObjectHolder>();
    }

    public void DestroyItem()
    {
        if (_holder != null)
        {
            _holder.UnregisterItem();
        }
        Destroy(gameObject);
    }
}
