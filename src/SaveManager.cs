/*
 * Persists one save slot per player number through PreviewLabs PlayerPrefs, with every key
 * prefixed by the number and an underscore, e.g. slot 2's game variables under "2_gv_" plus the
 * name. Save writes the accumulated play time, game variables, inventory quantities, camera
 * position, phone contacts and current location, then flushes. Load and NewGame record the player
 * and reload the core scene, and NewGame also clears a slot. LoadData reads a slot back into the
 * live objects and returns the location to resume. The remaining methods read or change single
 * values of a slot without loading it.
 */
using System;
using PreviewLabs;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

//Useful stuff
public static class SaveManager
{
    #region prefixes
    private const string GAMEVAR_PREFIX = "gv_";

    private const string CHAR_PREFIX = "ch_"; //depracated

    private const string DATE_PREFIX = "dt_"; //depracated

    private const string GAMESTATE_PREFIX = "gs_";

    private const string INVENTORY_PREFIX = "inv_";
    //+"item"+number/id ("hammer", or 0)

    private const string CAMPOS_PREFIX = "cp_";
    //+"x","y","z"

    private const string PHONE_PREFIX = "ph_";
    private const string SAVETIME = "lastSaveTime"; //specialPrefix
    private const string BROKENPHONE = "phoneBroken";

    public const string _episodeNumberVar = "Stage_number";
    #endregion

    /// <summary>
    /// Time.time at the last save or load; Save adds the time since then to oldTime.
    /// </summary>
    private static float _playStart;

    private static string _core = string.Empty;

    /// <summary>
    /// Play time accumulated up to the last save, as hh:mm:ss.
    /// </summary>
    public static string oldTime = "00:00:00";

    public static bool isLoading = false;

    public static bool needEpIntro = false; //for New episode intro

    private static int _player = 0;

    /// <summary>
    /// Camera position read by LoadData and handed out by GetLoadedPos.
    /// </summary>
    private static Vector3 _loadedPos = Vector3.zero;

    public static void SetCore(string name)
    {
        _core = name;
    }

    public static int GetPlayer()
    {
        return _player;
    }

    public static void Save(int player, bool newep = false)
    {
        //Get prefix for player data
        string thePlayerPre = player.ToString() + "_";

        //Just in case
        Debug.Log("SM : Saving data for player " + thePlayerPre);

        //prior to all calc time of gameplay
        int restTime = Mathf.FloorToInt(Time.time - _playStart);

        // The slot is wiped before it is rewritten, so keys this save no longer produces, such as
        // items not held, do not survive.
        PlayerPrefs.ClearWithPrefix(thePlayerPre);

        //calc time of gameplay
        int ind = SaveManager.oldTime.IndexOf(':');
        // oldTime must contain a colon, otherwise IndexOf returns -1 and Substring throws. Minutes
        // and seconds are read only when the string is long enough and stay 0 otherwise.
        int hr = 0, min = 0, sec = 0;

        //hours
        int.TryParse(SaveManager.oldTime.Substring(0, ind), out hr);

        //minutes
        if (SaveManager.oldTime.Length >= ind + 3)
        {
            int.TryParse(SaveManager.oldTime.Substring(ind + 1, 2), out min);
        }

        //seconds
        if (SaveManager.oldTime.Length >= ind + 6)
        {
            int.TryParse(SaveManager.oldTime.Substring(ind + 4, 2), out sec);
        }

        // Splits the elapsed seconds into parts, then adds them and carries. Example: oldTime
        // "01:59:50" and restTime 75 give elapsedSec 15, elapsedMin 1 and elapsedHr 0; the sums of
        // 65 s and 60 min carry to "02:01:05".
        int elapsedHr = 0, elapsedMin = 0, elapsedSec = 0;

        //get sec
        elapsedSec = restTime % 60;
        restTime -= elapsedSec;
        //get min
        elapsedMin = restTime / 60;
        elapsedHr = elapsedMin / 60;
        elapsedMin = elapsedMin % 60;

        //count sec
        sec += elapsedSec;
        min += elapsedMin;
        hr += elapsedHr;
        if (sec >= 60)
        {
            min += sec / 60;
            sec %= 60;
        }
        if (min >= 60)
        {
            hr += min / 60;
            min %= 60;
        }
        SaveManager.oldTime = hr.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");

        PlayerPrefs.SetString(thePlayerPre + SAVETIME, SaveManager.oldTime);

        Debug.Log("SAVETIME: Start at " + _playStart + "\nnow at " + Time.time + "\nh / m at : " + hr + " / " + min + " / " + sec + "\nSaveing lat " + SaveManager.oldTime);

        // Restarting the clock here keeps the next save from counting this interval twice.
        _playStart = Time.time;

        //Everything in the GameState is transitive, we don't need to remember it after loading

        //Save all game variables
        GameVariables gv = GameVariables.Instance;
        // gv.count bounds the loop, so variables and values must each hold at least count entries.
        if (gv.count != 0 && gv.variables != null && gv.values != null)
        {
            for (int i = 0; i < gv.count; ++i)
            {
                Debug.Log("Saving var : " + gv.variables[i] + " == " + gv.values[i]);
                PlayerPrefs.SetInt(thePlayerPre + GAMEVAR_PREFIX +
                                   gv.variables[i], gv.values[i]);
            }
        }

        //Save Inventory
        Camera cam = Camera.main;
        // Inventory and position are written only when a main camera exists; otherwise these keys
        // stay absent because the slot was cleared above.
        if (cam != null)
        {
            for (int i = 0; i < Items.Instance.itemList.Length; ++i)
            {
                string key = thePlayerPre + INVENTORY_PREFIX + "item" +
                             Items.Instance.itemList[i].name;

                int q = PlayerPrefs.GetInt(key, 0);

                if (q != 0)
                {
                    PlayerPrefs.SetInt(key, 0);
                }
            }

            ScriptInventory inv = cam.GetComponent<ScriptInventory>();
            if (inv != null)
            {
                for (int i = 0; i < inv.items.list.Count; ++i)
                {
                    // The item id indexes Items.Instance.itemList, so every held id must be a
                    // valid position in that array.
                    int id = inv.items.list[i].id;

                    string key = thePlayerPre + INVENTORY_PREFIX + "item" +
                                 Items.Instance.itemList[id].name;

                    Debug.Log("Saving " + key + " / " + inv.items.list[i].quantity);

                    PlayerPrefs.SetInt(key, inv.items.list[i].quantity);
                }
            }
            //Using code below we can spawn player in different places

            Vector3 v = cam.transform.position;

            PlayerPrefs.SetFloat(thePlayerPre + CAMPOS_PREFIX + "x", v.x);
            PlayerPrefs.SetFloat(thePlayerPre + CAMPOS_PREFIX + "y", v.y);
            PlayerPrefs.SetFloat(thePlayerPre + CAMPOS_PREFIX + "z", v.z);
        }

        //Save Phone Book
         for (int i = 0; i < ScriptPhoneItem.Instance.contacts.Length; ++i)
         {
             // Null contact slots are skipped. Flags are keyed by contactName, so two contacts
             // with the same name share one key.
             if (ScriptPhoneItem.Instance.contacts[i] != null)
             {
                 PlayerPrefs.SetBool(thePlayerPre + PHONE_PREFIX + ScriptPhoneItem.Instance.contacts[i].contactName, ScriptPhoneItem.Instance.contacts[i].isKnown);
             }
         }

        PlayerPrefs.SetBool(thePlayerPre + PHONE_PREFIX + BROKENPHONE, ScriptPhoneItem.broken);

        Debug.Log("Saving phone state: " + (ScriptPhoneItem.broken ? "broken" : "intact"));
        
        // A new-episode save stores an empty location in place of the current scene.
        if (!newep)
        {
            //Save current game state
            if (GameState.GetCurBG() != null)
            {
                Debug.Log("Saving scene : " + GameState.GetCurBG().sceneName);
                PlayerPrefs.SetString(thePlayerPre + GAMESTATE_PREFIX +
                                      "curLoc", GameState.GetCurBG().sceneName);
            }
            else
            {
                Debug.Log("SM : no current scene set wtf???");
            }
        }
        else
        {
            Debug.Log("New episode scene");
            PlayerPrefs.SetString(thePlayerPre + GAMESTATE_PREFIX +
                                  "curLoc", string.Empty);
        }

        PlayerPrefs.Flush(false);
 
    }

    /// <summary>
    /// Falls back to the currently loaded scene as core when none was set. It restores the slot's
    /// play time, defaulting to "00:00:00", and reloads the core scene; the slot contents are read
    /// separately by LoadData.
    /// </summary>
    public static void Load(int player)
    {
        if (_core.Length == 0)
        {
            Debug.Log("SM : core scene not set!");
            _core = Application.loadedLevelName; //Well, why not? :D
        }
        _player = player;
        
        Debug.Log("Loading game...");
        
        isLoading = true;
        oldTime = PlayerPrefs.GetString(player.ToString() + "_" + SAVETIME, "00:00:00");
        Application.LoadLevel(_core);
        _playStart = Time.time;
    }

    /// <summary>
    /// Unlike Load, this does nothing when no core scene is set. It clears the player's slot, writes a
    /// save time there and resets the phone flag before reloading the core scene.
    /// </summary>
    public static void NewGame(int player)
    {
        if (_core.Length == 0)
        {
            Debug.Log("SM : core scene not set!");
            return;
        }
        
        _player = player;

        Debug.Log("Starting new game!");
        
        isLoading = false;
        oldTime = "00:00:00";
        string p = player.ToString() + "_";

        PlayerPrefs.ClearWithPrefix(p);

        PlayerPrefs.SetString(p + SAVETIME, "00:00");
        PlayerPrefs.Flush(false);
        ScriptPhoneItem.broken = false;
        Application.LoadLevel(_core);
        _playStart = Time.time;

        return;
    }

    /// <summary>
    /// Keys are built from GetPlayer(), the player recorded by Load or NewGame. A value missing
    /// from the slot leaves the live one unchanged, except the broken flag, which defaults to
    /// false, and the location, which defaults to empty.
    /// </summary>
    public static string LoadData(int player)
    {
        string thePlayerPre = GetPlayer().ToString() + "_";

        GameVariables gv = GameVariables.Instance;
        if (gv.count != 0 && gv.variables != null && gv.values != null)
        {
            for (int i = 0; i < gv.count; ++i)
            {
                string key = thePlayerPre + GAMEVAR_PREFIX + gv.variables[i];

                if (PlayerPrefs.HasKey(key))
                {
                    gv.values[i] = PlayerPrefs.GetInt(key);
                }

                Debug.Log("GameVar : " + gv.variables[i] + " = " + gv.values[i]);
            }
        }

        Camera cam = Camera.main;
        if (cam != null)
        {
            ScriptInventory inv = cam.GetComponent<ScriptInventory>();
            if (inv != null)
            {
                // Each stored positive quantity is added through AddItem with the item's index in
                // itemList; zero or missing entries add nothing.
                for (int i = 0; i < Items.Instance.itemList.Length; ++i)
                {
                    string key = thePlayerPre + INVENTORY_PREFIX + "item" +
                                 Items.Instance.itemList[i].name;

                    int q = 0;
                    if (PlayerPrefs.HasKey(key))
                    {
                        q = PlayerPrefs.GetInt(key);
                    }

                    if (q > 0)
                    {
                        Debug.Log("Items : " + key + " / " + q);

                        inv.AddItem(i, q);
                    }
                }
            }

            _loadedPos = Vector3.zero;

            // Missing coordinates read as 0, and _loadedPos is left untouched when there is no
            // main camera.
            _loadedPos.x = PlayerPrefs.GetFloat(thePlayerPre + CAMPOS_PREFIX + "x", 0);
            _loadedPos.y = PlayerPrefs.GetFloat(thePlayerPre + CAMPOS_PREFIX + "y", 0);
            _loadedPos.z = PlayerPrefs.GetFloat(thePlayerPre + CAMPOS_PREFIX + "z", 0);
        }

        for (int i = 0; i < ScriptPhoneItem.Instance.contacts.Length; ++i)
        {
            if (ScriptPhoneItem.Instance.contacts[i] != null && PlayerPrefs.HasKey(thePlayerPre + PHONE_PREFIX + ScriptPhoneItem.Instance.contacts[i].contactName))
            {
                ScriptPhoneItem.Instance.contacts[i].isKnown = PlayerPrefs.GetBool(thePlayerPre + PHONE_PREFIX + ScriptPhoneItem.Instance.contacts[i].contactName, false);
            }
        }

        ScriptPhoneItem.broken = PlayerPrefs.GetBool(thePlayerPre + PHONE_PREFIX + BROKENPHONE, false);
        
        Debug.Log("Loaded phone state: " + (ScriptPhoneItem.broken ? "broken" : "intact"));

        // An empty string comes back for a new-episode save or a slot with no stored location.
        string curLoc = PlayerPrefs.GetString(thePlayerPre + GAMESTATE_PREFIX + "curLoc",
                                              string.Empty);
        //disable game menu if opened
        InGameMenu.Instance.enabled = false;

        Debug.Log("Loading scene " + curLoc);

        return curLoc;
    }

    public static Vector3 GetLoadedPos()
    {
        return _loadedPos;
    }

    /// <summary>
    /// Reads the saved episode variable straight from the slot, giving 0 when it is absent.
    /// </summary>
    public static int GetEpisodeNumber(int player)
    {
        string thePlayerPre = player.ToString() + "_";

        return PlayerPrefs.GetInt(thePlayerPre +
                                  GAMEVAR_PREFIX + _episodeNumberVar, 0);
    }

    public static string GetSaveTime(int player)
    {
        string thePlayerPre = player.ToString() + "_";

        return PlayerPrefs.GetString(thePlayerPre + SAVETIME, "00:00:00");
    }

    public static int GetVariable(int player, string name)
    {
        string thePlayerPre = player.ToString() + "_";

        return PlayerPrefs.GetInt(thePlayerPre + GAMEVAR_PREFIX + name, 0);
    }

    /// <summary>
    /// A slot counts as saved when its save-time key exists; both Save and NewGame write that key.
    /// </summary>
    public static bool PlayerHasSave(int player)
    {
        string thePlayerPre = player.ToString() + "_";

        return PlayerPrefs.HasKey(thePlayerPre + SAVETIME);
    }

    /// <summary>
    /// Changes only the live variable, for players 1 to 3 and only if _episodeNumberVar is among
    /// gv.variables; nothing reaches the slot until the next Save.
    /// </summary>
    public static void SetStageNumber(int stage)
    {
        if (_player >= 1 && _player <= 3)
        {
            GameVariables gv = GameVariables.Instance;
            int i = 0;
            for (i = 0; i < gv.variables.Length && gv.variables[i] != _episodeNumberVar; ++i)
            {
            }

            if (i < gv.variables.Length)
            {
                gv.values[i] = stage;
            }

        }
    }

    /// <summary>
    /// Edits a slot's stored Gold quantity directly and flushes it, without touching the live
    /// inventory; a missing key starts from 0.
    /// </summary>
    public static void AddGold(int plr, int cnt)
    {
        string thePlayerPre = plr.ToString() + "_";

        string key = thePlayerPre + INVENTORY_PREFIX + "itemGold";
        int gold = PlayerPrefs.GetInt(key, 0);
        gold += cnt;
        PlayerPrefs.SetInt(key, gold);
        PlayerPrefs.Flush(false);
    }
}
