/*
 * Marks one phone contact as known, found by its name. It runs only when its checks pass and its
 * single-use rule allows it.
 */
using UnityEngine;

public class AddContact : ScriptConditionModify
{
    public string contact = string.Empty;
    public override void ApplyCondition()
    {
        if (!ConditionsMet())
            return;
        if (ShouldNotBeDone())
        {
            return;
        }
        // Marked as applied before the search, so a name that is not found still uses up a
        // single-time modifier.
        _hasBeenApplied = true;
        PhoneContact[] contacts = ScriptPhoneItem.Instance.contacts;
        if (contacts != null)
        {
            for (int i = 0; i < contacts.Length; ++i)
            {
                // The match is exact and case-sensitive, and only the first contact with that name
                // is changed.
                if (contact.Equals(contacts[i].contactName))
                {
                    print("Added " + contact + " to phone");
                    contacts[i].isKnown = true;
                    return;
                }
            }
            print("Contact " + contact + " not found");
        }
    }
}
