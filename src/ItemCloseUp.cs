/*
 * Shows a full-screen close-up of an item and manages it while the game is in the CLOSEUP state.
 * Enabling it centres and scales it in front of the main camera, saves the current game state and
 * fades in a shared material, then swaps to its own image and turns on its child interactives and
 * animation. Each frame, Update keeps the collider, the animation and each child's active state in
 * line with the game state and the child's conditions. A plot close-up closes itself once its plot
 * conditions pass; any other close-up closes through the exit button drawn in OnGUI. Clicks on the
 * close-up are passed to the nearest or highest-priority child.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class ItemCloseUp : Switchable
{
	public float		size = 20.0f;
	public Material		image;
	public Material		mobileImage;
	public bool			plotCloseUp = false;
	public ScriptConditionCheck[] plotConditions;
	public ScriptNextDialogFrame[] plotActionsOnExit;
	public ScriptNextDialogFrame[] actionsOnExit;
	/// <summary>
	/// Direct children that carry ScriptInteractiveObject, collected in Awake.
	/// </summary>
	ScriptInteractiveObject[]		_interactives;
	/// <summary>
	/// Game state saved when the close-up opens and restored when it closes.
	/// </summary>
	GameState.State		_prevState;

	Vector3				_finalPosition = Vector3.zero;
	Color				_matColor = Color.white;
	/// <summary>
	/// Zero means no fade is running; otherwise it holds the Time.time at which the fade started.
	/// </summary>
	float				_appearTime = 0.0f;//indicator of what phase of appearance we're in
	public AnimationPlayer anim = null;

	public SoundContainerRandom soundOpen;
	public SoundContainerRandom soundClose;

	private Rect		_exitRect;
	private GUIStyle	_exitStyle;


	void Awake()
	{

		// The first pass counts matching direct children so the array can be sized exactly, and
		// the second pass fills it; grandchildren are not searched.
		int count = 0;
		for(int i=0; i<transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			ScriptInteractiveObject interactive = child.gameObject.GetComponent<ScriptInteractiveObject>();
			if(interactive != null)
			{
				count++;
			}
		}
		
		_interactives = new ScriptInteractiveObject[count];


		count = 0;
		for(int i=0; i<transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			ScriptInteractiveObject interactive = child.gameObject.GetComponent<ScriptInteractiveObject>();
			if(interactive != null)
			{
				_interactives[count++] = interactive;
			}
		}

		// Starts without a collider so the hidden close-up cannot catch clicks until EnableElement
		// turns it on.
		gameObject.GetComponent<Collider>().enabled = false;
		
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		if( mr != null )
			mr.sharedMaterial = mobileImage;

		_exitStyle = new GUIStyle();
		if(BottomDialogBlueDefaultParams.Instance.closeupExitTexture != null)
		{
			_exitStyle.normal.background = BottomDialogBlueDefaultParams.Instance.closeupExitTexture;
		}
	}
	
	void OnGUI()
	{
		if(PhantomActive) return;
		// No exit button is drawn while the fade-in is still running.
		if(!Mathf.Approximately(_appearTime, 0.0f)) return;
		if(GameState.Instance.state == GameState.State.CLOSEUP && !plotCloseUp)
		{
			if(GUI.Button(_exitRect, GUIContent.none, _exitStyle))
			{
				EnableElement(false);

				if(actionsOnExit != null)
				{
					// Actions are tried in order until one returns non-zero from ProcessNext. Null
					// actions, actions whose conditions fail and actions that return 0 all pass on
					// to the next one.
					int res = 0;
					int i = 0;
					while(i < actionsOnExit.Length && res == 0)
					{//take first action that can be done
						if(actionsOnExit[i] != null && actionsOnExit[i].ConditionsMet())
						{
							res = actionsOnExit[i].ProcessNext(true);
						}
						i++;
					}
				}
			}
		}
	}

	void Update()
	{
		if( PhantomActive )
			return;

		if( !Mathf.Approximately( _appearTime, 0.0f ) )
		{
			// With interfaceToggleTime T, alpha rises from 0 to 1 during [0, T), the image holds
			// between T and 2T, and at 2T the real image appears. For example, with T = 0.5, alpha
			// is 0.5 at 0.25 s after opening.
			if(Time.time -_appearTime < BottomDialogBlueDefaultParams.Instance.interfaceToggleTime)
			{//appearing
				Color clr = GetComponent<Renderer>().sharedMaterial.color;
				clr.a = (Time.time - _appearTime) / BottomDialogBlueDefaultParams.Instance.interfaceToggleTime;
				GetComponent<Renderer>().sharedMaterial.color = clr;
			}
			else if(Time.time -_appearTime >= 2*BottomDialogBlueDefaultParams.Instance.interfaceToggleTime)
			{//appear finished, swap material
				// The original colour is put back before the swap, because the alpha change was
				// made on the shared material and so affects every renderer that uses it.
				GetComponent<Renderer>().sharedMaterial.color = _matColor;
				_appearTime = 0.0f;
				GetComponent<Renderer>().sharedMaterial = image;
				EnableAnimsAndIOs(true);
			}
		}
		else
		{
			// The animation is kept active only while the game is in CLOSEUP.
			if( (anim != null) && (GameState.Instance.state != GameState.State.CLOSEUP) &&
				(anim.gameObject.activeInHierarchy) )
			{
				anim.EnableElement( false );
			}
			else if( (anim != null) && (GameState.Instance.state == GameState.State.CLOSEUP) &&
				     (!anim.gameObject.activeInHierarchy))
			{
				anim.EnableElement( true );
			}
			
			if(GetComponent<Collider>() != null)
			{
				if(GameState.Instance.state == GameState.State.CLOSEUP && !GetComponent<Collider>().enabled)
				{
					GetComponent<Collider>().enabled = true;
				}
				else if(GameState.Instance.state != GameState.State.CLOSEUP && GetComponent<Collider>().enabled)
				{
					GetComponent<Collider>().enabled = false;
				}
			}
			// Each child's active state follows its ConditionsMet every frame, so children appear
			// and vanish as conditions change.
			for(int i=0; i<_interactives.Length; i++)
			{
				if( _interactives[i].gameObject.activeInHierarchy && !_interactives[i].ConditionsMet())
				{
					_interactives[i].EnableElement(false);
				}
				else if( !_interactives[i].gameObject.activeInHierarchy && _interactives[i].ConditionsMet() )
				{
					_interactives[i].EnableElement(true);
				}
			}

			
			// A plot close-up closes by itself once all non-null plot conditions pass, then runs
			// the plot exit actions with the same first-success rule as the exit button.
			if( GameState.Instance.state == GameState.State.CLOSEUP && plotCloseUp && plotConditions != null && CheckPlotConditions())
			{
				EnableElement( false );
				if(plotActionsOnExit != null)
				{
					int res = 0;
					int i = 0;
					while(i < plotActionsOnExit.Length && res == 0)
					{//take first action that can be done
						if(plotActionsOnExit[i] != null && plotActionsOnExit[i].ConditionsMet())
						{
							res = plotActionsOnExit[i].ProcessNext(true);
						}
						i++;
					}
				}
			}
		}
	}
	
	void OnMouseUp()
	{
		if(PhantomActive) return;
		if(_interactives == null) return;
		int activeZoomIO = -1;
		Vector3 ms = Input.mousePosition;
		ms.z = transform.position.z - Camera.main.transform.position.z;
		Ray ray = Camera.main.ScreenPointToRay (ms);  

		// Each child box collider is switched on only for its own raycast and switched off again,
		// so child colliders stay off and cannot take clicks directly.
		for(int i=0; i<_interactives.Length; i++)
		{
			if(_interactives[i] != null)
			{
				BoxCollider bc = _interactives[i].GetCollider();
				if(bc)
				{
					bc.enabled = true;
					RaycastHit hit;
					if( bc.Raycast(ray, out hit, 100) )
					{
						// A hit replaces the current pick if it is the first hit, is closer to the
						// camera, or has a higher colliderPriority. Either test alone is enough,
						// so a closer hit wins even when its priority is lower.
						if( activeZoomIO == -1 || _interactives[i].IsCloserToCam(_interactives[activeZoomIO]) || (_interactives[activeZoomIO].colliderPriority < _interactives[i].colliderPriority) )
						{
							activeZoomIO = i;
						}
					}

					bc.enabled = false;
				}
			}
		}
		// The chosen child's GameObject receives OnMouseDown as a message, as if it had been
		// clicked itself.
		if( activeZoomIO >= 0 )_interactives[activeZoomIO].SendMessage("OnMouseDown");
	}

	public override bool EnableElement(bool bEnable)
	{
		if(bEnable)
		{//Only when not in plot closeup
			// Opening is refused, returning false, for a plot close-up whose conditions already
			// pass.
			if(plotCloseUp && CheckPlotConditions())
			{
				return false;
			}
		}

		ObjectActivationUtils.SetActive( gameObject, bEnable );

		gameObject.GetComponent<Collider>().enabled = bEnable;
		if(bEnable)
		{
			// The other close-up is closed first, which restores its saved state, so the
			// _prevState read next is the state from before that close-up opened.
			if(GameState.GetCurCloseup() != null && GameState.GetCurCloseup() != this)
			{//disable closeup we're returning from
				GameState.GetCurCloseup().EnableElement(false);
			}
			_prevState = GameState.Instance.state;
			GameState.SetState(GameState.State.CLOSEUP);
			GameState.SetCurCloseup(this);

			// The screen corners (0,0) and (width,height) are converted to world space at the
			// object's depth, and their midpoint is the screen centre.
			Vector3 vsBL = Vector3.zero;
			vsBL.z = transform.position.z - Camera.main.transform.position.z;
			Vector3 vsTR = vsBL;
			vsTR.x = Screen.width;
			vsTR.y = Screen.height;

			vsBL = Camera.main.ScreenToWorldPoint(vsBL);
			vsTR = Camera.main.ScreenToWorldPoint(vsTR);

			_finalPosition.x = (vsTR.x + vsBL.x) / 2;//middle of the screen by X
			_finalPosition.y = (vsTR.y + vsBL.y) / 2;//middle of the screen by Y
			// Placed 1 unit in front of the camera; for a camera at z = -10 this gives z = -9.
			_finalPosition.z = 1.0f + Camera.main.transform.position.z;

			transform.position = _finalPosition;

			Vector3 vsize = Vector3.one;
			// Scale follows the orthographic size, so orthographicSize 5 gives 0.5 on x and y; z
			// keeps scale 1.
			vsize.x = Camera.main.orthographicSize / 10f;
			vsize.y = Camera.main.orthographicSize / 10f;
			transform.localScale = vsize;
			
			// Must run after positioning and scaling, because CalcGUI reads the collider's bounds.
			CalcGUI();

			gameObject.GetComponent<Collider>().enabled = true;
			GetComponent<Renderer>().sharedMaterial = BottomDialogBlueDefaultParams.Instance.closeupTexture;

			// The material's colour is saved before its alpha is set to 0, so Update can restore
			// it when the fade ends.
			_appearTime = Time.time;
			_matColor = GetComponent<Renderer>().sharedMaterial.color;
			Color clr = GetComponent<Renderer>().sharedMaterial.color;
			clr.a = 0;
			GetComponent<Renderer>().sharedMaterial.color = clr;

			// The item's own sound is used only if it has at least one clip; otherwise the default
			// close-up sound plays.
			if(soundOpen != null && soundOpen.clips != null && soundOpen.clips.Length > 0)
				SoundManager.Instance.PlayOneShot( soundOpen );
			else
				SoundManager.Instance.PlayOneShot( SoundCfg.Instance.closeupOpen );
		}
		else
		{
			// The close sound plays only if the game is still in CLOSEUP.
			if(GameState.Instance.state == GameState.State.CLOSEUP)
			{
				if(soundClose != null && soundClose.clips != null && soundClose.clips.Length > 0)
					SoundManager.Instance.PlayOneShot( soundClose );
				else
					SoundManager.Instance.PlayOneShot( SoundCfg.Instance.closeupClose );
			}
			GameState.SetState(_prevState);
			if(GameState.GetCurCloseup() == this)
			{
				GameState.SetCurCloseup(null);
			}
			EnableAnimsAndIOs(false);
		}
		return true;
	}

	void CalcGUI()
	{
		Vector3 screenPosition = new Vector3(GetComponent<Collider>().bounds.center.x, 
		                                     GetComponent<Collider>().bounds.center.y, 
		                                     GetComponent<Collider>().bounds.center.z - Camera.main.transform.position.z);
		screenPosition = Camera.main.WorldToScreenPoint(screenPosition);

		float height = Screen.height;
		float width = Screen.width;

		_exitRect.x = screenPosition.x + 0.25f*width;
		_exitRect.y = screenPosition.y - 0.3f*height;
		// The exit button is a square 10% of the screen height on a side, so a 1080-pixel-high
		// screen gives 108 px.
		_exitRect.width = 0.1f*height;
		_exitRect.height = 0.1f*height;
	}

	void EnableAnimsAndIOs(bool bEnable)
	{
		for(int i=0; i<_interactives.Length; i++)
		{
			if(_interactives[i] != null)
			{
				_interactives[i].EnableElement( bEnable );
			}
		}
		if(anim != null)
		{
			anim.EnableElement(bEnable);
		}
	}

	bool CheckPlotConditions()
	{
		// Null entries are skipped, and an empty array counts as passing.
		for(int i=0; i<plotConditions.Length; i++)
		{
			if(plotConditions[i] != null && !plotConditions[i].Check())
			{
				return false;
			}
		}
		return true;
	}
}
