/*
 * Draws one frame of an image sequence as a loading indicator in the top-left corner.
 * DrawLoadingIndicator turns progress into a frame index; it uses GUI drawing, so it must be
 * called from OnGUI.
 */
using UnityEngine;

public class LoadingGUI : MonoBehaviour
{
    public Texture2D[] imgs;
    Rect _rc;
    static LoadingGUI _inst;

    void Awake()
    {
        _rc.x = 0f;
        _rc.y = 0f;
        if (imgs != null && imgs.Length > 0 && imgs[0] != null)
        {
            // The indicator is square, a fifth of the screen width, and has zero size when the
            // first image is missing.
            _rc.width = Screen.width * 0.2f;
        }
        else
        {
            _rc.width = 0f;
        }
        _rc.height = _rc.width;
    }

    public void DrawLoadingIndicator(float progress = 0f)
    {
        if (imgs != null && imgs.Length > 0)
        {
            // Values above 1 are read as percentages. Example: with 8 images, 50 becomes 0.5 and
            // rounds to frame 4, while 1.0 gives 8, which is clamped to frame 7.
            if (progress > 1f)
            {
                progress /= 100f;
            }

            int frame = Mathf.Clamp(Mathf.RoundToInt(Mathf.Clamp01(progress) * imgs.Length),
                0, imgs.Length - 1);

            if (imgs[frame] != null)
            {
                GUI.DrawTexture(_rc, imgs[frame]);
            }
        }
    }

#region Public interface
    public static LoadingGUI Instance
    {
        get
        {
            if (!_inst)
            {
                _inst = Camera.main.GetComponent<LoadingGUI>();
                if (_inst == null)
                {
                    _inst = Camera.main.gameObject.AddComponent(typeof(LoadingGUI)) as LoadingGUI;
                }
            }
            return _inst;
        }
    }
#endregion
}
