using UnityEngine;

///<summary>Object that pops a dialog or some other action when clicked.</summary>

public class ScriptInteractiveObject : ScriptCondtionalEntityBase 
{
	///<summary>Textures that will be set.</summary>
	public ItemImage[] objImage;
	///<summary>Current image index in objImage.</summary>
	private int _curImg;
	///<summary>Animations that will be run.</summary>
	public AnimationPlayer[] animations;
	///<summary>Current animation index in animations.</summary>
	private int _curAnim;
	///<summary>Render priority of the object's collider.</summary>
	public int colliderPriority;
	///<summary>Objects that will run when clicked (if CONDITIONS ARE MET).</summary>
	public ScriptNextBase[] actions;
	///<summary>Collider.</summary>
	private BoxCollider _cld;
	///<summary>Determines whether the object should be visually disabled for the "duration" of a dialog.</summary>
	public bool hideOnDialog;
	///<summary>Determines whether the object is hidden (see HideOnDialog).</summary>	
	private bool _hidden;
	///<summary>What dialog is hiding the object.</summary>
	private ScriptDialogHolder _dlg;
	public bool hasNoMark;
	///<summary>Custom mark texture.</summary>
	public Texture2D customMark;
	///<summary>Mark texture area.</summary>
	private Rect _markArea;
	[HideInInspector]
	public bool _isCursorOnCollider;
	private bool _parentIsBG = true;

	protected override void Awake() 
	{
		base.Awake ();
		_isCursorOnCollider = false;
		Transform parentTrans = transform.parent;
		if (!parentTrans)
		{
			print ("Interactive object " + gameObject.name + " should have a Layer parent.");
			return; // no parent layer
		}
		if (parentTrans.GetComponent<ItemCloseUp>() != null)
		{
			_parentIsBG = false;
		}
		_cld = gameObject.GetComponent<BoxCollider>();
	}

	public override bool EnableElement (bool bEnable)
	{
		if (bEnable && !ConditionsMet())
		{
			return false;
		}
		ObjectActivationUtils.SetActive(gameObject, bEnable);
		if (bEnable)
		{
			SetImage();
		}
		EnableImage(bEnable);
		if (bEnable)
		{
			SetAnim();
		}
		EnableAnim(bEnable);
		if (_cld)
		{
			_cld.enabled = false;
		}
		return true;
	}
	protected override void Update()
	{
		if (PhantomActive) return;
		if (!ConditionsMet())
		{
			EnableElement(false);
		}
		if (ObjectHint.Instance.marksAreOn)
		{
			if ((!_parentIsBG && GameState.Instance.state == GameState.State.CLOSEUP) || (_parentIsBG && GameState.Instance.state == GameState.State.NEUTRAL))
			{
				Vector3 markPos = GetComponent<Collider>().bounds.center;
				markPos.z -= Camera.main.transform.position.z;
				markPos = Camera.main.WorldToScreenPoint(markPos);
				float markSize = (Screen.width < Screen.height ? Screen.width : Screen.height) * ObjectHint.Instance.markSize;
				_markArea.x = markPos.x - markSize / 2.0f;
				_markArea.y = Screen.height - markPos.y - markSize / 2.0f;
				_markArea.width = markSize;
				_markArea.height = markSize;
			}
		}
		if (!_hidden && gameObject.activeInHierarchy && objImage != null && objImage.Length > 0 && _curImg >= 0 && _curImg < objImage.Length)
		{
			if (objImage[_curImg]!=null)
			{
				if (objImage[_curImg].ConditionsMet() && !objImage[_curImg].gameObject.activeInHierarchy && !_hidden)
				{
					EnableImage(true);
				}
				else if (!objImage[_curImg].ConditionsMet() && objImage[_curImg].gameObject.activeInHierarchy)
				{
					EnableImage(false);
					SetImage();
					EnableImage(true);
				}
				else if (!objImage[_curImg].gameObject.activeInHierarchy)
				{
					SetImage();
					EnableImage(true);
				}
			}
			else
			{
				SetImage();
			}
		}
		if (!_hidden && gameObject.activeInHierarchy && animations != null && animations.Length > 0 && _curAnim >= 0 && _curAnim < animations.Length)
		{
			if (animations[_curAnim] != null)
			{
				if (animations[_curAnim].ConditionsMet() && !animations[_curAnim].gameObject.activeInHierarchy)
				{
					EnableAnim(true);
				}
				else if (!animations[_curAnim].ConditionsMet() && animations[_curAnim].gameObject.activeInHierarchy)
				{
					EnableAnim(false);
					SetAnim();
					EnableAnim(true);
				}
				else if (!animations[_curAnim].gameObject.activeInHierarchy)
				{
					SetAnim();
					EnableAnim(true);
				}
			}
			else
			{
				SetAnim();
			}
		}
		if (hideOnDialog && !_hidden && GameState.Instance.state == GameState.State.DIALOG && _dlg != null && GameState.GetActiveDialog() == _dlg && _dlg.WasEnabled())
		{
			_hidden = true;
			EnableImage(false);
			EnableAnim(false);
		}
		if (_hidden && GameState.Instance.state == GameState.State.NEUTRAL)
		{
			_dlg = null;
			_hidden = false;
			EnableImage(true);
			EnableAnim(true);
		}
		if (animations != null)
		{
			if (_curAnim >= 0 && _curAnim < animations.Length && animations[_curAnim] != null && animations[_curAnim].gameObject.activeInHierarchy && !animations[_curAnim].ConditionsMet())
			{
				EnableAnim(false);
			}
			if (!_hidden)
			{
				int i = 0;
				for (; i < animations.Length; ++i)
				{
					if (animations[i] != null && animations[i].gameObject.activeInHierarchy)
					{
						break;
					}
				}
				if (i == animations.Length)
				{
					SetAnim();
				}
			}
		}
	}
	void OnGUI()
	{
		if (PhantomActive) return;
		if (ObjectHint.Instance.marksAreOn)
		{
			if ((!_parentIsBG && GameState.Instance.state == GameState.State.CLOSEUP) || _parentIsBG && GameState.Instance.state == GameState.State.NEUTRAL)
			{
				if (!hasNoMark)
				{
					ObjectHint.Instance.DrawMark(_markArea, customMark);
				}
			}
		}
	}
	void OnMouseDown()
	{
		if (PhantomActive) return;
		if (ConditionsMet() && actions != null)
		{
			for (int i = 0; i < actions.Length; ++i)
			{
				if (actions[i] != null && actions[i].ConditionsMet())
				{
					actions[i].ProcessNext(true);
					_dlg = GameState.GetActiveDialog();
					return;
				}
			}
		}
	}
	///<returns>bool, whether the instance is closer to the camera than o.</returns>
	public bool IsCloserToCam(ScriptInteractiveObject o)
	{
		return transform.position.z < o.gameObject.transform.position.z;
	}
	///<summary>Gets the box collider attached to the instance.</summary>
	public BoxCollider GetCollider()
	{
		return _cld;
	}
	///<summary>Performs the bottommost image action.</summary>
	public void SetImage()
	{
		if (objImage != null)
		{
			for (int i = 0; i < objImage.Length; ++i)
			{
				if (objImage[i] != null && objImage[i].ConditionsMet())
				{
					_curImg = i;
					break;
				}
			}
		}
	}
	///<summary>Enables the last image action if bEnable is false, else will enable/disable the entire child texture tree. For the entire array of images, use EnableElement.</summary>
	public void EnableImage(bool bEnable)
	{
		if (objImage != null && _curImg >= 0 && _curImg < objImage.Length && (objImage[_curImg] != null))
		{
			if (!bEnable || (bEnable && objImage[_curImg].ConditionsMet()))
			{
				objImage[_curImg].EnableElement(bEnable);
			}
		}
	}
	///<summary>Performs the bottommost animation action.</summary>
	public void SetAnim()
	{
		if (animations != null)
		{
			for (int i = 0; i < animations.Length; ++i)
			{
				if (animations[i] != null && animations[i].ConditionsMet())
				{
					_curAnim = i;
					break;
				}
			}
		}
	}
	///<summary>Enables the last animation action if bEnable is false, else will enable/disable said action. For the entire array of animations, use EnableElement.</summary>
	public void EnableAnim(bool bEnable)
	{
		if (animations != null && _curAnim >= 0 && _curAnim < animations.Length && animations[_curAnim] != null)
		{
			if (!bEnable || (bEnable && animations[_curAnim].ConditionsMet()))
			{
				animations[_curAnim].EnableElement(bEnable);
			}
		}
	}
}
