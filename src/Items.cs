/*
 * Maps item ids to their loaded inventory objects. LoadItem additively loads the scene listed in
 * itemList for an id, and RegisterItem records an object under its id. UnloadItem removes an id at
 * once but queues its object, and Update destroys queued objects only while the game state is
 * NEUTRAL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Items : MonoBehaviour
{
	[System.Serializable]
	public class Item
	{
		public string name;
		public string sceneName;
	}
	
	public Item[] itemList;
    /// <summary>
    /// Both collections are created in Awake. RegisterItem and UnloadItem use them without a null
    /// check, so those calls need Awake to have run first.
    /// </summary>
    private Dictionary<int, ScriptInventoryObject> _itemObjs;
    private Queue<ScriptInventoryObject> _destroyer;

	// Singleton service
    private static Items _inst = null;
    public static Items Instance
    {
        get
        {
            if (null == _inst)
            {
                GameObject go = GameObject.FindGameObjectWithTag("GameConfig");
                if (null == go)
                {
                    go = new GameObject();
                    go.tag = "GameConfig";
                }
                _inst = go.GetComponent<Items>();
                if (null == _inst) { _inst = go.AddComponent<Items>(); }
            }
            return _inst;
        }
    }

    void Awake()
    {
        _itemObjs = new Dictionary<int, ScriptInventoryObject>();
        _destroyer = new Queue<ScriptInventoryObject>();
    }

    // Simple getter
    public ScriptInventoryObject GetItem(int id)
    {
        if (_itemObjs != null && _itemObjs.ContainsKey(id))
        {
            return _itemObjs[id];
        }
        return null;
    }

#region Manager

    /// <summary>
    /// Coroutine that yields until the scene load completes; an id outside itemList ends without
    /// loading anything.
    /// </summary>
    public IEnumerator LoadItem(int id)
    {
        if (id >= 0 && id < itemList.Length)
        {
            yield return Application.LoadLevelAdditiveAsync(itemList[id].sceneName);
        }
    }

    public void RegisterItem(ScriptInventoryObject obj)
    {
        if (obj != null)
        {
            // Registering an id already in use destroys the previous object, if it still exists,
            // before storing the new one.
            if (_itemObjs.ContainsKey(obj.id))
            {
                if (_itemObjs[obj.id] != null)
                {
                    _itemObjs[obj.id].DestroyItem();
                }
                _itemObjs[obj.id] = obj;
            }
            else
            {
                _itemObjs.Add(obj.id, obj);
            }

            Debug.Log("IT : registered " + obj.id);
        }
    }

    public void UnloadItem(int id)
    {
        if (_itemObjs.ContainsKey(id))
        {
            if (_itemObjs[id] != null)
            {
                _destroyer.Enqueue(_itemObjs[id]);
            }
            // Will be destroyed later when all interface stuff is hidden
            _itemObjs.Remove(id);
        }
    }

    void Update()
    {
        // Waits for the NEUTRAL state, then empties the whole queue in a single frame.
        if (_destroyer.Count > 0 && GameState.Instance.state == GameState.State.NEUTRAL)
        {
            while (_destroyer.Count > 0)
            {
                _destroyer.Dequeue().DestroyItem();
            }
        }
    }
#endregion
}
