/*
 * Boxed dialog text whose strings are resolved by ID through the phone text table.
 */
using UnityEngine;

public class PhoneDialogText : ScriptDialogTextBoxed {
	protected override string TextByID(string ID) {
		return TextManager.Instance.GetPhoneText(ID);
	}
}
