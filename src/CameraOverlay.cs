/*
 * Draws one overlay image over the main camera view, either stretched to the full screen or fitted
 * to keep its aspect. SetOverlay stores a list of condition and image pairs. Each Update checks
 * them in order and keeps the image of the first item whose check is missing or passes, then
 * recomputes the draw rectangle. OnGUI draws that image.
 */
using UnityEngine;

public class CameraOverlay : MonoBehaviour
{
#region Private variables
    private OverlayParams _ovr;
    private Texture2D _img;
    private Rect _rc;
    private bool _saveAspect;

    private static CameraOverlay _inst;
#endregion

#region Public functions
    public static CameraOverlay Instance
    {
        get
        {
            // While no main camera exists this returns null and caches nothing, so a later access
            // tries again.
            if (!_inst)
            {
                // No camera returned yet
                if (Camera.main == null)
                {
                    return null;
                }

                _inst = Camera.main.GetComponent<CameraOverlay>();
                if (!_inst)
                {
                    _inst = Camera.main.gameObject.AddComponent(typeof(CameraOverlay)) as CameraOverlay;
                }
            }
            return _inst;
        }
    }
#endregion
    void Awake()
    {
        _rc.x = 0f;
        _rc.y = 0f;
        _rc.width = Screen.width;
        _rc.height = Screen.height;
    }

    void OnGUI()
    {
        // Unity draws lower GUI depths on top, so 300 places the overlay behind OnGUI code using
        // smaller depths.
        GUI.depth = 300;
        if (_img != null)
        {
            GUI.DrawTexture(_rc, _img);
        }
    }

    void Update()
    {
        if (_ovr != null && _ovr.overlayItems != null && _ovr.overlayItems.Length > 0)
        {
            bool searching = true;
            // Cleared every frame, so nothing is drawn when no item matches.
            _img = null;
            // Check all the cases.
            // The one that returns true FIRST gets drawn
            for (int i = 0 ; i < _ovr.overlayItems.Length && searching; ++i)
            {   // Here, we need to check if the return value is true
                // A null check counts as passing, so an item without a condition acts as a
                // fallback. A matching item with a null image still ends the search and shows
                // nothing.
                if (_ovr.overlayItems[i].check == null || _ovr.overlayItems[i].check.Check())
                {
                    _img = _ovr.overlayItems[i].image;
                    // If blank image passed, it's considered no overlay
                    if (_img != null)
                    {
                        if (!_saveAspect)
                        {
                            _rc.x = 0f;
                            _rc.y = 0f;
                            _rc.width = Screen.width;
                            _rc.height = Screen.height;
                        }
                        else
                        {
                            // Fits the image inside the screen and centers it. Example: a 1000x500
                            // image on an 800x600 screen has aspect 2, and 600*2 = 1200 > 800, so
                            // the rectangle is 800x400 at y 100.
                            float aspect = _img.width / (float)_img.height;

                            if (Screen.height * aspect > Screen.width)
                            {
                                _rc.width = Screen.width;
                                _rc.height = Screen.width / aspect;
                            }
                            else
                            {
                                _rc.width = Screen.height * aspect;
                                _rc.height = Screen.height;
                            }
                            _rc.x = (Screen.width - _rc.width)  * 0.5f;
                            _rc.y = (Screen.height - _rc.height) * 0.5f;
                        }
                    }
                    searching = false;
                }
            }
        }
        else
        {
            _img = null;
        }
    }

    /// <summary>
    /// Only stores the parameters; the image and rectangle change on the next Update.
    /// </summary>
    public void SetOverlay(OverlayParams ovr, bool saveAspect)
    {
        _ovr = ovr;
        _saveAspect = saveAspect;
    }
   
}
