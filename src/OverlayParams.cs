/*
 * Serializable overlay descriptions, and a conditional entity whose ApplyCondition replaces
 * CameraOverlay's current list with its own.
 */
using UnityEngine;

[System.Serializable]
public class OverlayItem
{
    public ScriptConditionCheck check;
    public Texture2D image;
}

[System.Serializable]
public class OverlayParams
{
    public OverlayItem[] overlayItems;
}

public class SetOverlay : ScriptCondtionalEntityBase
{
    public OverlayParams ovr;
    public bool saveAspect;

    public void ApplyCondition()
    {
        CameraOverlay.Instance.SetOverlay(ovr, saveAspect);
    }
}
