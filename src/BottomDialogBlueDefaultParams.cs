/*
 * Holds shared dialog UI settings (textures, layout fractions, colors, fonts, description-panel
 * rectangles and labels) on one component reached through Instance. On Awake it picks the font
 * family whose reference size is closest to the screen's shorter side. It then copies that
 * family's header, text and, if present, small font into the default font fields. Other code reads
 * these defaults, for example GameState when it builds its text style.
 */
using UnityEngine;

public class BottomDialogBlueDefaultParams : MonoBehaviour
{
    public float interfaceToggleTime = 0.25f;
    public GUISkin skin;
    public Texture2D interfaceAtlas;
    public Texture2D invPhoneCall;
    public Texture2D phoneWindows;
    public Texture2D phoneGlow;
    public Texture2D brokenPhoneGlow;
    public Material closeupTexture;
    public Material phoneLineTexture;
    public Texture2D exitTexture;
    public Texture2D closeupExitTexture;
    public Texture2D blackTexture;
    public Texture2D defaultNameEdge;
    public Texture2D defaultNameCenter;
    public float defaultTextureX;
    public float defaultTextureY = 0.7f;
    public float defaultTextureWidth = 1f;
    public float defaultTextureHeight = 0.3f;

    public float defaultTextXInTexture = 0.05f;
    public float defaultTextYInTexture = 0.3f;
    public float defaultTextWidthInTexture = 1f;
    public float defaultTextHeightInTexture = 0.7f;

    public Color defaultNameColor = Color.white;
    public Color defaultTextColor = Color.black;

    /// <summary>
    /// Reference screen sizes, one per font family. The winning index also indexes headerFonts and
    /// textFonts without a bounds check, so those arrays need an entry at that index, while
    /// smallFonts is optional.
    /// </summary>
    private readonly int[] _fontRes = { 320, 640, 768, 1536 };
    public Font[] headerFonts;
    public Font[] textFonts;
    public Font[] smallFonts;
    public Font defaultHeaderFont;
    public Font defaultTextFont;
    public Font defaultSmallFont;
    public Font defaultDynamicHeaderFont;
    public Font defaultDynamicTextFont;

    public Font defaultBoldFont;
    public Font defaultItalicFont;
	
    public float defaultCharactersPerSecond = 3f;

    public Texture2D descButtons;
    public Rect descArea;
    public Rect descExitArea;
    public Rect descNameArea;
    public Rect descTextArea;
    public Rect descInspectArea;
    public Rect descInspectTextArea;
    public Rect descTakeArea;
    public Rect descTakeTextArea;
    public Rect descIconArea;

    public string descInspectText = "Inspect";
    public string descTakeText = "Pick Up";

    void Awake()
    {
        // Uses the shorter screen side, so portrait and landscape on the same screen pick the same
        // family.
        int res = Screen.height;
        if (Screen.width < res)
        {
            res = Screen.width;
        }

        // Pick up the family from the available list
        int fam = 0;
        int diff = Mathf.Abs(res - _fontRes[fam]);
        // On a tie the earlier entry is kept, since only a strictly smaller distance replaces it.
        // Example: a 700-pixel side gives distances 380, 60, 68 and 836, so family 1 (640) wins.
        for (int i = 1; i < _fontRes.Length; ++i)
        {
            if (diff > Mathf.Abs(res - _fontRes[i]))
            {
                diff = Mathf.Abs(res - _fontRes[i]);
                fam = i;
            }
        }

        // Writes through Instance rather than this, so the fonts go to whichever component
        // Instance resolves on the tagged object.
        Instance.defaultHeaderFont = headerFonts[fam];
        Instance.defaultTextFont = textFonts[fam];
        if (smallFonts != null && fam < smallFonts.Length)
        {
            Instance.defaultSmallFont = smallFonts[fam];
        }
    }

#region Private variables

    private static BottomDialogBlueDefaultParams _inst;

#endregion

#region Public interface

    public static BottomDialogBlueDefaultParams Instance
    {
        get
        {
            // Unity's overloaded bool test also treats a destroyed component as missing, so a
            // destroyed instance is looked up again.
            if (!_inst)
            {
                // Reuses the first object with this tag. If there is none, it creates and tags an
                // empty object, and it adds the component if the object lacks one.
                GameObject obj = GameObject.FindGameObjectWithTag("GameConfig_stuff");
                if (!obj)
                {
                    obj = new GameObject();
                    obj.tag = "GameConfig_stuff";
                }
                _inst = obj.GetComponent<BottomDialogBlueDefaultParams>();
                if (!_inst)
                {
                    _inst = obj.AddComponent(typeof(BottomDialogBlueDefaultParams)) as BottomDialogBlueDefaultParams;
                }
            }
            return _inst;
        }
    }

#endregion
}
