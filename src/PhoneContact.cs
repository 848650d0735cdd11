using UnityEngine;
using System.Collections;

///<summary>Represents a contact, basically an avatar, a name and some phonecalls.</summary>

public class PhoneContact : Switchable 
{
	///<summary>Avatar that will be displayed.</summary>
	public Texture2D avatar;
	///<summary>Name yielded to display in the contacts app.</summary>
	public string contactName = string.Empty;
	///<summary>Output name value for the name field.</summary>
	private string outName = string.Empty;
	///<summary>All of the calls related (or not) to this character.</summary>
	public PhoneCall[] calls;
	///<summary>Contact is known, it is set to true once a phonecall has been made.</summary>
	public bool isKnown;

	private void Awake()
	{
		if (calls != null)
		{
			for (int i = 0; i < calls.Length; ++i)
			{
				if (calls[i] != null)
				{
					calls[i].contact = this;
				}
				else
				{
					print ("Contact " + name + " has a null PhoneCall.");
				}
			}
		}
		outName = TextManager.Instance.GetName(contactName);
	}

	public override bool EnableElement (bool bEnable)
	{
		ObjectActivationUtils.SetActive(gameObject, bEnable);
		return true;
	}
	///<summary>Gets the name of this contact.</summary>
	public string GetName()
	{
		return outName;
	}
}
///<summary>Sorts the contacts by their name.</summary>
public class PhoneContactComparer : System.Collections.Generic.IComparer<PhoneContact>
{
	public int Compare(PhoneContact a, PhoneContact b)
	{
		if (a == null)
		{
			if (b == null)
			{
				return 0;
			}
			return -1;
		}
		if (b == null)
		{
			return 1;
		}
		return a.contactName.CompareTo(b.contactName);
	}
}
