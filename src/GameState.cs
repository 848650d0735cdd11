/*
 * Keeps the current game mode and the objects the game is working with: the active dialog and its
 * frame, background, closeup, spawn point, last loaded location and player number. All access goes
 * through static setters and getters on one component attached to the main camera. GetFullState
 * writes the player, mode, current objects and game variable values into a slash-separated string.
 */
using UnityEngine;

public class GameState : MonoBehaviour
{
#region Public variables
    /// <summary>
    /// GetFullState saves the state as its integer, so inserting or reordering members changes what
    /// saved numbers mean.
    /// </summary>
    public enum State
    {
          NEUTRAL
        , DEAD
        , DIALOG
        , PHONE
        , PHONECALL
        , CUTSCENE
        , INVENTORY
        , DESC
        , CLOSEUP
        , CLOSEUPDLG
        , LOADING
    } ;

    public State state;
#endregion

#region Private variables
    private ScriptDialogBaseRootItem _curDialogFrame;
    private ScriptDialogHolder _curDialog;
    private ScriptSceneController _curBG;
    private ItemCloseUp _curCloseUp;
    private int _curSpawnPt;
    private string _lastLoadedLocName = string.Empty;
    private ScriptSceneController _lastLoadedLoc;
    private int _player;

    private static GameState _inst;

    private Rect _rc;
    private GUIStyle _style;
#endregion

#region Public interface

    public static GameState Instance
    {
        get
        {
            // Returns null while there is no main camera, and every static accessor below
            // dereferences Instance directly, so they need a main camera to exist.
            if (!_inst)
            {
                // No camera returned yet
                if (Camera.main == null)
                {
                    return null;
                }

                _inst = Camera.main.GetComponent<GameState>();
                if (!_inst)
                {
                    _inst = Camera.main.gameObject.AddComponent(typeof(GameState)) as GameState;
                }
            }
            return _inst;
        }
    }

    void Awake()
    {
        // Starts with the player number kept by SaveManager; SetPlayer can override it later.
        _player = SaveManager.GetPlayer();

        // Bottom-right quarter of the screen, measured once at Awake.
        _rc.width = 0.25f * Screen.width;
        _rc.height = 0.25f * Screen.height;
        _rc.x = 0.75f * Screen.width;
        _rc.y = 0.75f * Screen.height;

        // Copies the default text font and color at this moment, so later changes to the dialog
        // defaults are not picked up.
        _style = new GUIStyle();
        _style.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
        _style.wordWrap = true;
        _style.normal.textColor = BottomDialogBlueDefaultParams.Instance.defaultTextColor;
        _style.alignment = TextAnchor.LowerCenter;
    }

    void OnApplicationQuit()
    {
        BundleManager.UnloadAll();
    }

    public static void SetState(State s)
    {
        Instance.state = s;
        // Every state change is logged to the Unity console.
        print("State set to " + s.ToString());
    }

    public static void SetActiveDialog(ScriptDialogHolder dg)
    {
        Instance._curDialog = dg;
    }

    public static void SetActiveFrame(ScriptDialogBaseRootItem dg)
    {
        Instance._curDialogFrame = dg;
    }


    public static void SetCurBG(ScriptSceneController bg)
    {
        Instance._curBG = bg;
    }

    public static void SetCurCloseup(ItemCloseUp cl)
    {
        Instance._curCloseUp = cl;
    }

    public static void SetCurSpawnPt(int sp)
    {
        Instance._curSpawnPt = sp;
    }

    public static void SetLastLoadedLoc(ScriptSceneController bg)
    {
        Instance._lastLoadedLoc = bg;
    }


    public static void SetLastLoadedLocName(string name)
    {
        Instance._lastLoadedLocName = name;
    }

    public static void SetPlayer(int n)
    {
        Instance._player = n;
    }

    public static ScriptDialogHolder GetActiveDialog()
    {
        return Instance._curDialog;
    }

    public static ScriptDialogBaseRootItem GetActiveDialogFrame()
    {
        return Instance._curDialogFrame;
    }

    public static ScriptSceneController GetCurBG()
    {
        return Instance._curBG;
    }

    public static ItemCloseUp GetCurCloseup()
    {
        return Instance._curCloseUp;
    }

    public static int GetCurSpawnPt()
    {
        return Instance._curSpawnPt;
    }


    public static ScriptSceneController GetLastLoadedLoc()
    {
        return Instance._lastLoadedLoc;
    }


    public static string GetLastLoadedLocName()
    {
        return Instance._lastLoadedLocName;
    }

    public static int GetPlayer()
    {
        return Instance._player;
    }

    public static string GetFullState()
    {
        string save = string.Empty;

        save += "P" + Instance._player + "/";

        // Each object appears through its ToString, which for Unity objects is the name followed
        // by the type in parentheses. Null objects are left out entirely, so the fields after the
        // state shift depending on which ones are set.
        string loc = Instance._curBG != null ? Instance._curBG + "/" : string.Empty;
        string dlg = Instance._curDialog != null ? Instance._curDialog + "/" : string.Empty;
        string frame = Instance._curDialogFrame != null ? Instance._curDialogFrame + "/" : string.Empty;
        string cls = Instance._curCloseUp != null ? Instance._curCloseUp + "/" : string.Empty;

        // Example: player 2 in DIALOG with only a background named Park gives "P2/2/Park
        // (ScriptSceneController)/" followed by a line break and then the values.
        save += ((int)Instance.state) + "/" + loc + dlg + frame + cls + "\r\n";

        GameVariables gVars = GameVariables.Instance;

        // Values are written only when both arrays exist and have equal length; otherwise the
        // string ends after the line break. Each value is followed by a slash, so values 1, 0 and
        // 5 give "1/0/5/".
        if (gVars.values != null && gVars.variables != null && gVars.values.Length == gVars.variables.Length)
        {
            for (int i = 0; i < gVars.values.Length; ++i)
            {
                save += gVars.values[i] + "/";
            }
        }

        return save;
    }
#endregion
}
