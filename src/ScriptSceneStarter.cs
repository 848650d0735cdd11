using System;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

#if WP8_BUILD
#endif

public class ScriptSceneStarter : MonoBehaviour
{
    public int startingSpawn;

    public string startingLoc = string.Empty;
    
    public string startingLocForEpIntro = string.Empty;

    void OnPreRender()
    {
        Camera.main.enabled = false;
    }

	// Use this for initialization
	void Start () 
    {
        AudioListener.pause = true;

        DisableAll();
        AudioListener.pause = false;

        Camera.main.enabled = true;
        
        EnableRequired();

        if (SaveManager.isLoading)
        {
            string s = SaveManager.LoadData(GameState.GetPlayer());

            if (s.Length > 0)
            {
                StartCoroutine(SceneLoader(s));
                return;
            }

            SaveManager.isLoading = false;
        }

        if (SaveManager.needEpIntro && startingLocForEpIntro.Length > 0)
        {
            GameState.SetCurSpawnPt(startingSpawn);
            StartCoroutine(LevelLoader.Instance.LoadLevel(startingLocForEpIntro, true));

            SaveManager.needEpIntro = false;
        }
        else if (startingLoc.Length > 0)
        {
            GameState.SetCurSpawnPt(startingSpawn);
            StartCoroutine(LevelLoader.Instance.LoadLevel(startingLoc, true));
        }
	}


    IEnumerator SceneLoader(string s)
    {
        yield return StartCoroutine(LevelLoader.Instance.LoadLevel(s, true));
        SaveManager.isLoading = false;

    }

    void DisableAll()
    {
        //Dialogs can be disabled
        UnityEngine.Object[] allObjs = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        print("Scene start : " + GameState.GetCurBG() + " / " + GameState.GetActiveDialog() + " / " + GameState.GetActiveDialogFrame());

        for (int i = 0; i < allObjs.Length; i++)
        {
            GameObject g = allObjs[i] as GameObject;
            if (g == null)
                continue;

            if (g.tag != "GameConfig" &&
                g.tag != "StartingState" &&
                g.tag != "SoundCfg" &&
                g.tag != "Store" &&
                g.tag != "Light" &&
                g.tag != "MainCamera" &&
                g.tag != "GameConfig_stuff" &&
                g.tag != "SoomlaStore" &&
                g.name != "prime[31]" &&
                g.name != "StoreKitManager" &&
                g.name != "SteamObject")
            {
                Component[] comps = g.GetComponents<Component>();
                bool hasSwitchable = false;
                if (comps != null)
                {
                    for (int j = 0; j < comps.Length; j++)
                    {
                        ISwitchable sw = comps[j] as ISwitchable;
                        if (sw != null)
                        {
                            sw.EnableElement(false);
                            hasSwitchable = true;
                        }
                    }
                }

                if (!hasSwitchable)
                {
                    ObjectActivationUtils.SetActive(g, false);
                }
            }
        }

        InGameMenu.Instance.enabled = false;
        ScriptDialogSkipParams.Instance.EnableElement(false);
        NPCHelper.Instance.EnableElement(false);
    }

    void EnableRequired()
    {
        GameState.Instance.state = GameState.State.NEUTRAL;

        ObjectActivationUtils.SetActive(gameObject, true);
    }
}
