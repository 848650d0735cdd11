using System.Collections;
using System.Xml.Serialization; 
using UnityEngine;

#if WP8_BUILD
#endif

[AddComponentMenu("DialogScripts/Change Dialog Frame")]
public class ScriptNextDialogFrame : ScriptNextBase
{

    #region public members

    public ScriptDialogBaseRootItem nextFrame;

    public ScriptSceneController nextBG;

    public ScriptDialogHolder nextDialog;

    public ScriptConditionModify effect;

    public string movie = string.Empty;

    public string location = string.Empty;

    public ItemCloseUp itemToShow;

    public Cutscene cutscene;

    public int phoneContact = -1;

    public int phoneCall = -1;

    public bool mainMenu;

    public bool quit;

    public int nextEpisode;

    public int spawnPoint = 0;

    public bool loadCheckpoint;

    #endregion

    #region accessors
    static bool _loading = false;

    #endregion

    #region privates

    private bool _movieHasPlayed;

    bool _loadNextEp;

    Transform thisParent;
 
    #endregion



    #region unity members
    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region interface

    override public bool HasNextFrame()
    {
        return nextFrame != null && !(nextFrame is ScriptObjectDescription);
    }


    override public bool HasNextNotFrame()
    {
        return (nextFrame != null && nextFrame is ScriptObjectDescription) || (nextDialog != null || effect != null) || (phoneContact >= 0 && phoneCall >= 0) || (itemToShow != null || cutscene != null || quit || mainMenu || location.Length > 0 || loadCheckpoint || HasMovie()) || (nextEpisode > 0);
    }
    
    bool HasMovie()
    {
        return movie.Length > 0 && !_movieHasPlayed;
    }

    //parameter is used to mean this state should be enabled or disabled.
    //return values:
    // 0 means success
    // 1 means enabling frame failed
    // 2 means enabling dialog failed
    // 4 means applying condition modifier failed
    // 8 means activating call
    // 16 means activating frame closeup
    // 32 means activating cutscene

    override public int ProcessNext( bool bEnable )
    {
        if( !ConditionsMet() )	//conditions not met? 
        {
            return 0;
        }
       
        int retVal = 0;
        if( nextFrame == null && nextDialog == null && effect == null && phoneCall == -1 && phoneContact == -1 &&
            location == string.Empty && itemToShow == null && cutscene == null && !loadCheckpoint 
            && !HasMovie() && !mainMenu && !quit && nextEpisode == 0 )
        {
            ConditionsSet(); 
            EnableElement( false );

            if (_movieHasPlayed)
                _movieHasPlayed = false;

            return 0;
        }
        else
        {
            if (location.Length > 0 && !_loading)
            {
                _loading = true;

                EnableElement(true);

                GameState.SetCurSpawnPt(spawnPoint);
                ScriptSceneController bg = GameState.GetCurBG();
                if (bg == null)
                {
                    _loading = false;
                    return 0;
                }
                if(GameState.GetCurCloseup() != null)
                    GameState.GetCurCloseup().EnableElement(false);

                if (GameState.GetActiveDialog() != null) 
                {
                    GameState.GetActiveDialog().EnableElement( false );	//(de)activate scenes    
                }

                if (GameState.GetActiveDialogFrame() != null)
                {
                    GameState.GetActiveDialogFrame().EnableElement(false);
                }

                Camera cam = Camera.main;
                if (cam != null)
                {
                    ScriptInventory inv = cam.GetComponent<ScriptInventory>();
                    if (inv != null)
                    {
                        inv.CloseInventory(true, true);
                    }
                }

                print( "Changing location through NextDialogFrame to " + location );
                GameState.SetState(GameState.State.LOADING);
                StartCoroutine(LoadLocation());
                return 0;
            }
            else if (HasMovie())
            {
                print("Playing a movie!");
                EnableElement(true);
                StartCoroutine(PlayMovie());

                return 57;
            }
            else
            {

                if (effect)
                {
                    retVal += 4;
                    effect.ApplyCondition();
                }
                if (nextDialog)
                {
                    if (nextDialog.EnableElement(true))
                    {
                        retVal += 2;
                    }
                }
                else if (nextFrame)
                {
                    if (nextFrame.EnableElement(true))
                    {
                        retVal += 1;
                    }
                }
                else if (phoneContact >= 0 && phoneCall >= 0)
                {
                    ScriptPhoneItem.Instance.ActivateCall(phoneContact, phoneCall);
                    retVal += 8;
                }
                else if (itemToShow)
                {
                    if (itemToShow.EnableElement(true))
                    {
                        retVal += 16;
                    }
                }
                else if (cutscene)
                {
                    if (cutscene.EnableElement(true))
                    {
                        retVal += 32;
                    }
                }
                else if(quit)
                {
                    Application.Quit();
                }
                else if (mainMenu)
                {
                    GameState.SetState(GameState.State.LOADING);
                    Application.LoadLevel("core");
                }
                else if (loadCheckpoint)
                {
                    SaveManager.Load(1);
                }
                else if (nextEpisode > 0)
                {
                    ConditionsSet();
                    bool hasBundle = false;
                    EpisodeBundle[] eps = EpisodeLocker.bundles;
                    int id = EpisodeLocker.EpisodeNumber2BundleId(nextEpisode);
                    if(eps != null && eps.Length > 0 )
                    {
                        if(id >= eps.Length || id < 0 || nextEpisode > EpisodeLocker.LAST_EPISODE)
                        {
                            Debug.Log( "Episode with number " + nextEpisode + " does not exist." );
                            return 0;
                        }

                        try
                        {
                            hasBundle = Cryptoshield.DecodeString(PlayerPrefs.GetString(eps[id].lockingVariable, Cryptoshield.EncodeString("0", false)), false) == "1";
                        }
                        catch
                        {
                            hasBundle = false;
                            PlayerPrefs.SetString(eps[id].lockingVariable, Cryptoshield.EncodeString("0", false));
                        }
                    }

                    SaveManager.SetStageNumber(nextEpisode);
                    SaveManager.Save(1, true);

                    if (hasBundle)
                    {
                        EnableElement(true);
                        _loadNextEp = true;
                        StartCoroutine(LoadNextEpisode(id));

                        if (_movieHasPlayed)
                            _movieHasPlayed = false;

                        return retVal;
                    }
                    else
                    {
                        location = "Shop_iOS";
                        return ProcessNext(true);
                    }
                }
            }
        }
        
         if (_movieHasPlayed)
            _movieHasPlayed = false;

        ConditionsSet();

        EnableElement(false);
        return retVal;
    }

    #endregion

    #region coroutines

    System.Collections.IEnumerator PlayMovie()
    {
        SoundManager.Instance.PauseAll();
        string path = "Video/mp4/" + movie + ".mp4";
        Debug.Log( "NDF : playing " + path );
        Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);

        yield return new WaitForSeconds(0.5f);

        ScriptDialogSkipParams.Instance.ResetButton();

        _movieHasPlayed = true;

        SoundManager.Instance.UnpauseAll();
        if (location.Length == 0)
        {
            ProcessNext(true);
        }
    }

    IEnumerator PrepareLocation()
    {
        yield return StartCoroutine( LevelLoader.Instance.PrepareForLoading( location ) );
    }
    
    IEnumerator LoadLocation()
    {
        thisParent = transform.parent;

        transform.parent = null;

        yield return StartCoroutine(PrepareLocation());

        ScriptSceneController newbg = LevelLoader.Instance.GetBG(location);

        if( newbg == null )
        {
            transform.parent = thisParent;
            GameState.SetState(GameState.State.NEUTRAL);
            if (_loading)
                _loading = false;

            yield break;
        }

        GameState.SetState(GameState.State.NEUTRAL);
        ScriptSceneController sc = GameState.GetCurBG();

        sc.EnableElement( false );
        ScriptInventory.Instance.enabled = false;
        ObjectHint.Instance.enabled = false;

        if (HasMovie())
        {
            yield return null;
        }

        if (HasMovie())
        {
            yield return StartCoroutine(PlayMovie());
        }

        if (_movieHasPlayed)
            _movieHasPlayed = false;

        if (!thisParent)
        {
            Destroy(gameObject);
        }
        else
        {
            transform.parent = thisParent;
        }
        GameState.SetState(GameState.State.NEUTRAL);
        EnableElement(false);
        ConditionsSet();

        newbg.EnableElement( true );


        if(_loading)
            _loading = false;
    }

    IEnumerator LoadNextEpisode(int id )
    {
        EpisodeBundle[] eb = EpisodeLocker.bundles;
        if(eb == null || id < 0 || id >= eb.Length)
        {
            Debug.Log( "NDF : Loading bundle : episodeBundleNames / id is incorrect" );
            yield break;
        }

        SaveManager.SetCore( eb[id].coreSceneName );

        Debug.Log( "NDF : Loaded bundle with core scene " + eb[id].coreSceneName );

        EnableElement(false);

        SaveManager.needEpIntro = true;
        SaveManager.Load( 1 );

        _loadNextEp = false;
    }

    #endregion

    #region unity functions
    void OnGUI()
    {
        if (PhantomActive)
            return;

        if (_loadNextEp)
            LoadingGUI.Instance.DrawLoadingIndicator(0);
    }

    #endregion
}
