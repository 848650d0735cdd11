/*
 * Base of the elements whose activation their script owns. ObjectActivationUtils never sets such an
 * object active itself: it calls SwitchActiveExternal on each Switchable, and hands a plain child
 * switched on or off beneath one to its AddChild or RemoveChild. An element that is off but hosts
 * children that are on keeps its object active as a phantom; its own Update, OnGUI, Start and
 * OnEnable then do nothing (subclasses return early on PhantomActive).
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Switchable : MonoBehaviour, ISwitchable
{
	///<summary>Set by OnDisable and cleared when switched on, so an override's undo runs once.</summary>
	protected bool _onDisableWasAlreadyCalled;

	private bool _phantomActive;
	///<summary>Children switched on beneath this element, by ObjectActivationUtils or by their own Switchable.</summary>
	private List<GameObject> _children = new List<GameObject>();

	///<summary>The object is active only to host children that are on.</summary>
	public bool PhantomActive
	{
		get { return _phantomActive; }
	}

	public abstract bool EnableElement(bool bEnable);

	public void SwitchActiveExternal(bool active)
	{
		if (active)
		{
			_phantomActive = false;
			_onDisableWasAlreadyCalled = false;
			gameObject.SetActive(true);
			ActivateParents();
		}
		else if (gameObject.activeSelf && HostsActiveChildren())
		{
			_phantomActive = true;
		}
		else
		{
			Deactivate();
		}
	}

	///<summary>Runs OnDisable when switching off left the object active, as no OnDisable came from the engine then.</summary>
	public void ExternalDisable()
	{
		if (gameObject.activeInHierarchy && !_onDisableWasAlreadyCalled)
		{
			OnDisable();
		}
	}

	public void AddChild(GameObject child)
	{
		if (!_children.Contains(child))
		{
			_children.Add(child);
		}
		if (!gameObject.activeSelf)
		{
			_phantomActive = true;
			gameObject.SetActive(true);
		}
		ActivateParents();
	}

	///<returns>Whether this or an earlier Switchable (foundChild) held the child.</returns>
	public bool RemoveChild(GameObject child, bool foundChild)
	{
		bool held = _children.Remove(child);
		if (held && _phantomActive && !HostsActiveChildren())
		{
			Deactivate();
		}
		return foundChild || held;
	}

	public virtual void OnDisable()
	{
		_onDisableWasAlreadyCalled = true;
	}

	bool HostsActiveChildren()
	{
		_children.RemoveAll(c => c == null || !c.activeSelf || c.transform.parent != transform);
		return _children.Count > 0;
	}

	///<summary>Makes the parents active the way ObjectActivationUtils does for a plain object.</summary>
	void ActivateParents()
	{
		Transform parent = transform.parent;
		if (parent == null)
		{
			return;
		}
		Switchable[] switchables = parent.gameObject.GetComponents<Switchable>();
		if (switchables.Length == 0)
		{
			ObjectActivationUtils.SetActive(parent.gameObject, true);
			return;
		}
		for (int i = 0; i < switchables.Length; i++)
		{
			switchables[i].AddChild(gameObject);
		}
	}

	///<summary>Deactivates the object and leaves the Switchable parent that hosted it, as a plain child would.</summary>
	void Deactivate()
	{
		_phantomActive = false;
		gameObject.SetActive(false);
		Transform parent = transform.parent;
		if (parent == null)
		{
			return;
		}
		Switchable[] switchables = parent.gameObject.GetComponents<Switchable>();
		bool foundChild = false;
		for (int i = 0; i < switchables.Length; i++)
		{
			foundChild = switchables[i].RemoveChild(gameObject, foundChild);
		}
	}
}
