/*
 * Player reply option whose text is looked up by ID in the phone text table.
 */
using UnityEngine;

public class PhoneDialogChoose : ScriptDialogPlayerChoose {
	protected override string TextByID(string ID) {
		return TextManager.Instance.GetPhoneText(ID);
	}
}
