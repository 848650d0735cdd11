using System.Xml.Serialization;
using UnityEngine;

public class ScriptInventoryObject : ScriptObjectDescription
{
    public int id;
    private InventoryObjectHolder _hld;

    protected override void Awake()
    {
        base.Awake();
        _hld = transform.parent.GetComponent<InventoryObjectHolder>();
    }

    public void DestroyItem()
    {
        if (_hld != null)
        {
            _hld.UnregisterItem();
        }
        Destroy(gameObject);
    }
}
