/*
 * Runs a sequence of CutsceneEvent steps one after another. Enabling first checks conditions. It
 * then closes any active dialog frame, dialog, closeup and the inventory, detaches the object to
 * the scene root, sets the CUTSCENE state and plays event 0. Update polls the current event each
 * frame and advances when that event is null or finished; after the last event the cutscene
 * disables itself. Disabling returns to NEUTRAL, runs the follow-up actions, enables a changed
 * background, and reattaches or destroys the object.
 */
using System.Xml.Serialization;
using UnityEngine;

public class Cutscene : ScriptCondtionalEntityBase 
{
    #region public members

    /// <summary>
    /// Played in array order; a null entry counts as already finished and is skipped on the next
    /// Update.
    /// </summary>
    public CutsceneEvent[] events;

    /// <summary>
    /// Run when the cutscene ends, in order, until one returns nonzero from ProcessNext.
    /// </summary>
    public ScriptNextDialogFrame[] actions;

    #endregion

    #region private members 

    int _curEvent;

    /// <summary>
    /// The background that was current when the cutscene began, compared at the end to detect that
    /// an event switched it.
    /// </summary>
    ScriptSceneController _bg;

    /// <summary>
    /// Guards the restore work on disable, so disabling a cutscene that never started only hides it
    /// and turns off blur.
    /// </summary>
    bool _started;

    /// <summary>
    /// The parent before detaching; null means there was none, so the object is destroyed at the
    /// end instead of being reattached.
    /// </summary>
    Transform _parent;
    #endregion

    #region unity members
    protected override void Awake()
    {
        base.Awake();
        _started = false;
    }

    protected override void Update()
    {
        if (PhantomActive)
            return;

        if (events[_curEvent] == null || events[_curEvent].HasFinished())
        {
            NextEvent();
        }
    }
    #endregion

    #region private functions 
    void StartEvent()
    {
        if(events[_curEvent] != null)
            events[_curEvent].Play();
    }

    void NextEvent()
    {
        // With three events, index 2 is the last, so the cutscene ends instead of indexing past
        // the array.
        if( _curEvent == events.Length - 1 )
        {
            EnableElement( false );
        }
        else
        {
            _curEvent++;
            StartEvent();
        }
    }
    
    #endregion

    #region interface
    

    //parameter is used to mean this state should be enabled or disabled.

    override public bool EnableElement( bool bEnable )
    {
        if( bEnable )		//enabling? 
        {
            // A false result tells callers such as ScriptNextDialogFrame that the cutscene did not
            // start, so they do not add its flag.
            if(!ConditionsMet())
            {
                return false;
            }
            if (events == null || events.Length == 0)
            {
                print( gameObject.name + " : no events set.");
                return false;
            }

            print("Initiating CUTSCENE sequence!");

            _started = true;

            if(GameState.GetActiveDialogFrame() != null)
                GameState.GetActiveDialogFrame().EnableElement( false );

            if (GameState.GetActiveDialog() != null) 
            {
                GameState.GetActiveDialog().EnableElement( false );	//(de)activate dialogs
            }

            if(GameState.GetCurCloseup() != null)
                GameState.GetCurCloseup().EnableElement(false);

            Camera cam = Camera.main;
            if (cam != null)
            {
                ScriptInventory inv = cam.GetComponent<ScriptInventory>();
                if (inv != null)
                {
                    inv.CloseInventory(true, false);
                }
            }

            ObjectActivationUtils.SetActive(gameObject, true);
            _parent = transform.parent;
            // As a root object, its active state no longer depends on the former parent's.
            transform.parent = null;

            GameState.SetState(GameState.State.CUTSCENE);

            _curEvent = 0;
            _bg = GameState.GetCurBG();
            StartEvent();
        }
        else
        {
            print("Ending CUTSCENE sequence!");
            
            BlurEffect.Instance.enabled = false;
            ObjectActivationUtils.SetActive(gameObject, false);

            if (_started)
            {
               
                GameState.SetState(GameState.State.NEUTRAL);
                if (actions != null)
                {
                    int retValue = 0;
                    // With actions a, b and c, where a's conditions fail and b returns 2, c is
                    // never processed.
                    for (int i = 0; i < actions.Length && retValue == 0; i++)
                    {
                        ScriptNextDialogFrame act = actions[i];
                        if (act != null && act.ConditionsMet())
                        {
                            retValue = act.ProcessNext(true);
                        }
                    }
                }
                if (_bg != GameState.GetCurBG())
                {
                    GameState.GetCurBG().EnableElement(true);
                }

                

                if (_parent == null)
                {
                    Destroy( gameObject );
                }
                else
                {
                    transform.parent = _parent;
                }
            }
        }
        return true;
    }
    
    #endregion
}
