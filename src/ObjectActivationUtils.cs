/*
 * Turns scene objects on and off while letting Switchable components take over. An object carrying
 * any Switchable is handled only through them and never through GameObject.SetActive.
 * SetActiveRecursively instead sets every object in a subtree directly.
 */
using UnityEngine;

public static class ObjectActivationUtils
{
    public static void SetActive(GameObject gameObject, bool active)
    { 
		Switchable[] switchables = gameObject.GetComponents<Switchable>();
        for (int i = 0; i < switchables.Length; i++)
        {
			switchables[i].SwitchActiveExternal(active);
            if (!active)
            {
                switchables[i].ExternalDisable();
            }
        }

        if (switchables.Length > 0)
        {
            return;
        }

        gameObject.SetActive(active);
        if (gameObject.transform.parent != null)
        {
            // A plain object under a Switchable parent is registered with it or removed from it as
            // a child, and each RemoveChild result is passed into the next call.
            switchables = gameObject.transform.parent.gameObject.GetComponents<Switchable>();
            if (switchables.Length > 0)
            {
                bool foundChild = false;
                for (int i = 0; i < switchables.Length; i++)
                {
                    if (active)
                    {
                        switchables[i].AddChild(gameObject);
                    }
                    else
                    {
                        foundChild = switchables[i].RemoveChild(gameObject, foundChild);
                    }
                }
            }
            else if (active)
            {
                // Activating under a parent with no Switchable also activates that parent,
                // climbing until it reaches a Switchable or the root. Deactivation never climbs.
                SetActive(gameObject.transform.parent.gameObject, true);
            }
        }
    }

    public static void SetActiveRecursively(GameObject gameObject, bool active)
    {
        gameObject.SetActive(active);
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            SetActiveRecursively(gameObject.transform.GetChild(i).gameObject, active);
        }
    }
}
