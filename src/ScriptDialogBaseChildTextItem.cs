/*
 * Supplies a dialog item's text, which is either the raw Text field or a lookup that uses Text as
 * an ID. The text is computed once in Start unless PhantomActive is set.
 */
using UnityEngine;
using System.Security.Cryptography;

// this class joins a Script_Dialog_Base_ChildText and a Condition

public class ScriptDialogBaseChildTextItem : ScriptDialogBaseChildItem 
{
	public enum Source
	{
		RetrieveByID,
		UseRawText
	}

	public string Text;
	protected string outText;

	public Source TextSource;
	
	public bool useDefaultTextColor = true;
	public Color textColor = Color.black;
	
	protected virtual string TextByID(string ID)
	{
		// first checks the dialog holder
		
		ScriptDialogHolder d = null;
		
		// Walks up from this object, itself included, to the nearest ScriptDialogHolder; the loop
		// body is empty because the header does all the work.
		for(Transform t = transform; t != null && d == null; d = t.GetComponent<ScriptDialogHolder>(), t = t.parent) ;
		
		if(d != null && d.customXMLName != null && d.customXMLName.Length > 0)
		{
			return d.GetText(ID);
		}
		
		// then checks the loc manager
		LocationParams loc;
		loc = transform.root.gameObject.GetComponent<LocationParams>();
		
		if(loc != null && loc.locationTextName != null && loc.locationTextName.Length > 0)
		{
			return loc.GetLocText(ID);
		}
		
		// Falls back to the global dialog table, which returns the ID itself when no entry
		// matches.
		return TextManager.Instance.GetDlgText(ID);
	}
	
	protected string OutputText()
	{
		return (TextSource == Source.RetrieveByID)? (TextByID(Text)) : Text; 
	}
	
	protected virtual void Start()
	{
		if(PhantomActive)
			return;
		outText = OutputText();
	}
}
