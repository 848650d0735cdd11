using UnityEngine;

/*
 * Global dynamic variables
*/ 

// These are global variables which manage the mechanics of the game
// Animal fury uses different characters for different player states.
// These states are defined by a number of variables, not by a single flag.
// These variables are stored in the string array below
[ExecuteInEditMode]
public sealed class GameVariables : MonoBehaviour
{
    // Character names 
    public int characterCount;
    public string[] characterNames;
    public Texture2D[] characterIcons;
    public int[] reputation;

    // The number of game variables
    public int count;

    // The names of game variables
    public string[] variables;
    // Current values of game variables
    public int[] values;
    
    // Static singleton property
    private static GameVariables _inst = null;

    // Public properties
    // Instance - reference to self
    public static GameVariables Instance
    {
        get
        {
            if (null == _inst)
            {
                GameObject go = GameObject.FindGameObjectWithTag("GameConfig");
                if (null == go)
                {
                    go = new GameObject();
                    go.tag = "GameConfig";
                }
                _inst = go.GetComponent<GameVariables>();
                if (null == _inst) { _inst = go.AddComponent<GameVariables>(); }
            }
            return _inst;
        }
    }
}
