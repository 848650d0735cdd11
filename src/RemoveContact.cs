/*
 * Marks one phone contact as unknown, found by its name. It runs only when its checks pass and its
 * single-use rule allows it.
 */
using UnityEngine;

public class RemoveContact : ScriptConditionModify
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
        // The modifier is used up even when no contact matches the name.
        _hasBeenApplied = true;
        PhoneContact[] contacts = ScriptPhoneItem.Instance.contacts;
        if (contacts != null)
        {
            for (int i = 0; i < contacts.Length; ++i)
            {
                // Exact, case-sensitive match; only the first contact with that name is changed,
                // and no contacts array means nothing happens.
                if (contact.Equals(contacts[i].contactName))
                {
                    print("Removed " + contact + " from phone");
                    contacts[i].isKnown = false;
                    return;
                }
            }
            print("Contact " + contact + " not found");
        }
    }
}
