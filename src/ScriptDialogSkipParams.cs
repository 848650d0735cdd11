/*
 * Draws a fast-forward button in the screen's top-left corner and turns a held touch on it into
 * skip requests for the active dialog or phone-call frame. Update tracks which finger started on
 * the button and acts on the press flag that OnGUI set on the frame before. An unfinished frame is
 * jumped to its end and, after a short wait, skipRequired is raised; a finished frame raises it at
 * once. The instance is looked up on the object tagged MainCamera and cached.
 */
using UnityEngine;

public class ScriptDialogSkipParams : Switchable
{
	private static ScriptDialogSkipParams _inst;
	public static ScriptDialogSkipParams Instance
	{
		get
		{ 
			if(!_inst)
			{
				GameObject obg = GameObject.FindGameObjectWithTag("MainCamera");
				
				if(obg)
				{              
					_inst =  obg.GetComponent<ScriptDialogSkipParams>();
				}
			}
			return _inst; 
		}
	}

	public const string EPISODE_COMPLETED_PREFIX = "ff_unlocked_";

	[HideInInspector] public bool skipRequired;
	[HideInInspector] public bool needWaiting;

    private Vector2 _clickPos = Vector2.zero;
    private int _touchID      = -1;

	public float timeToWait   = 0.2f;
	public Texture forwardButtonOn;
	public Texture forwardButtonOff;

	private Texture currentForwardButtonTexture;

	private bool needForSpeeeeeeeed;
	private bool keyPressed;
	private bool cursorOnButton;	

	private Rect _skipButtonArea;
	
	private void Awake()
	{
		// The button is a square one tenth of the screen width on a side, sized once at Awake.
		_skipButtonArea.width = Screen.width * 0.1f;
		_skipButtonArea.height = _skipButtonArea.width;
		_skipButtonArea.x = 0;
		_skipButtonArea.y = 0;	
		
		skipRequired = false;
		needWaiting = false;
		needForSpeeeeeeeed = false;
		keyPressed = false;
		cursorOnButton = false;
	    _touchID       = -1;
	}
	
	private void Update()
	{
		if(PhantomActive)
			return;

		keyPressed = Input.GetButton("Fire1");
		cursorOnButton = false;

        // USE TOUCH ONLY
	    for(int i = 0; i < Input.touchCount; i++)
        {
            Touch t      = Input.GetTouch(i);
            _clickPos.x  = t.position.x;
            // Touch positions start at the bottom left while GUI rects start at the top left, so y
            // is flipped before the hit test.
            _clickPos.y  = Screen.height - t.position.y;

            if( _skipButtonArea.Contains(_clickPos) )
            {
                 cursorOnButton = true;
                // Only a touch that begins on the button is tracked, and the loop stops at the
                // first touch inside it.
                if( Input.GetTouch(i).phase == TouchPhase.Began)
                    _touchID = Input.GetTouch(i).fingerId;
                break;
            }
        }

        // RESET TOUCH
	    if( _touchID >= 0 )
        {
            for (int i = 0; i < Input.touchCount; i++) 
            {
                if( Input.GetTouch(i).fingerId == _touchID && 
                    (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled ))
                {
                    _touchID = -1;
                }
            }
        }

	    // Fire1 counts only while a tracked finger is down, so a press without one does not
	    // trigger a skip.
	    keyPressed &= _touchID >= 0;
	    
		if(needForSpeeeeeeeed)
		{
			if(!needWaiting)
			{
				if(GameState.Instance.state == GameState.State.DIALOG || GameState.Instance.state == GameState.State.PHONECALL)
				{
					ScriptDialogBaseRootItem item = GameState.GetActiveDialogFrame(); 
					if(item != null)
					{
						if(!item.checkFrameFinished())
						{
							item.SkipFrameToEnd();
							needWaiting = true;
							// The wait restarts at 0.2 seconds, whatever timeToWait held, and
							// skipRequired is raised when it runs out.
							timeToWait = 0.2f;
						}
						else
						{
							skipRequired = true;
							timeToWait = 0.0f;
							needWaiting = false;                          
						}
						
					}
				}
			}
			else
			{
				timeToWait -= Time.deltaTime;
				if(timeToWait <= 0.0f)
				{
					timeToWait = 0;
					skipRequired = true;
					needWaiting = false;
				}
			}
		}
		else
		{
			timeToWait = 0.0f;
			skipRequired = false;
			needWaiting = false;
		}
	}
	
	private void OnGUI()
	{		
		if(PhantomActive)
			return;
		
		GUI.depth = 50;
		
		currentForwardButtonTexture = (keyPressed && cursorOnButton) ? forwardButtonOn : forwardButtonOff;
		
		GUI.DrawTexture(_skipButtonArea, currentForwardButtonTexture);
		
		// A raised skipRequired clears the press flag, so the next Update resets skipRequired and
		// the frame after sets the flag again if the button is still held; holding it repeats the
		// skip every few frames.
		if(!skipRequired && keyPressed && cursorOnButton)
			needForSpeeeeeeeed = true;
		else
			needForSpeeeeeeeed = false;
	}

    public override void OnDisable()
    {       
        base.OnDisable();
		keyPressed = false;
		needWaiting = false;
		needForSpeeeeeeeed = false;
		skipRequired = false;

        // Clears the id of whichever IMGUI control holds the input when the component is disabled.
        if (GUIUtility.hotControl != 0)
            GUIUtility.hotControl = 0;
    }

	public override bool EnableElement(bool bEnable){
		enabled = bEnable;
		return true;
	}

    public void ResetButton()
    {
        // Forgetting the tracked finger keeps keyPressed false until a new touch begins on the
        // button.
        _touchID = -1;
    }

}
