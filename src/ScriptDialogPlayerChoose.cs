/*
 * Draws one selectable dialog option as a button that slides in from the right, and on a click
 * runs the option's follow-up steps. Awake finds the parent frame selector and builds the slide
 * animator, OnEnable restarts the slide and Update advances it, while OnGUI shows only the sliding
 * plate until the slide ends. A click plays a sound and calls GoOn, which marks the option busy so
 * it stops drawing and reports its conditions as unmet. A coroutine then stops the dialog when no
 * next step opens another frame, runs the next steps and deactivates the object.
 * PlayerOptionComparer orders options by descending priority.
 */
using UnityEngine;
using System.Collections;

public class PlayerOptionComparer: System.Collections.Generic.IComparer<ScriptDialogPlayerChoose> {

	public int Compare(ScriptDialogPlayerChoose a, ScriptDialogPlayerChoose b) {
		// A null counts as greater than any option, so nulls sort to the end; two nulls compare
		// equal.
		if(a==null) {
			if(b==null)
				return 0;
			else
				return 1;
		}
		if(b==null)
			return -1;

		// reverse order
		return - a.priority.CompareTo(b.priority);
	}

}

[AddComponentMenu("DialogScripts/Component Select Option")]
public class ScriptDialogPlayerChoose : ScriptDialogBaseChildTextItem {
	public int priority;

	/// <summary>
	/// Frame selector on the parent object; null when there is no parent or the parent lacks one,
	/// which the coroutine checks before stopping the dialog.
	/// </summary>
	private ScriptDialogFrameSelect	_selector;
	public ScriptNextBase[] 		nexts;
	public Rect						ChooseButtArea;

    private InterfaceToggler _toggler;

	private Rect _texCoords;
	public Texture2D ChoosePlate;
	private Rect _textArea;
	
	private GUIStyle _style;
	private bool _goingOn;

	protected override void Awake()
	{
		base.Awake();

		if(transform.parent != null)
			_selector = transform.parent.gameObject.GetComponent<ScriptDialogFrameSelect>();

		// Normalized coordinates of the option plate's region inside the shared interface atlas,
		// used for both the sliding and the resting plate.
		_texCoords.x = 0.176f;
		_texCoords.y = 0.856f;
		_texCoords.width = 0.824f;
		_texCoords.height = 0.144f;

        // The animator is built from ChooseButtArea as it is at Awake; OnEnable resets it with the
        // area it holds then.
        _toggler = new InterfaceToggler(ChooseButtArea, BottomDialogBlueDefaultParams.Instance.interfaceToggleTime, InterfaceToggler.Direction.RIGHT_TO_LEFT);
	}

	/// <summary>
	/// Fills rc with a solid colour by making a new 1x1 texture of that colour the box background
	/// on every call.
	/// </summary>
	void DrawBox(Rect rc, Color clr)
	{
		GUIStyle style = new GUIStyle();
		Texture2D tex = new Texture2D(1, 1);

		tex.SetPixel(0, 0, clr);
		tex.Apply();

		style.normal.background = tex;

		GUI.Box(rc, GUIContent.none, style);
	}

	protected override void Start()
	{
		if(PhantomActive)
			return;

		base.Start();

		_style = new GUIStyle();
		_style.normal.textColor = BottomDialogBlueDefaultParams.Instance.defaultTextColor;
		_style.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
		_style.alignment = TextAnchor.MiddleCenter;
		_style.wordWrap = false;
	}

	private void OnGUI()
	{
		if(PhantomActive)
			return;
		
		// Once chosen, the option draws nothing, so it cannot be clicked again while its coroutine
		// runs.
		if(_goingOn)
			return;

        // While the slide runs only the plate is drawn at the animated rect; no label or button
        // exists yet, so clicks are ignored.
        if (_toggler != null && !_toggler.HasFinished())
        {
	        if(BottomDialogBlueDefaultParams.Instance.interfaceAtlas!=null)
                GUI.DrawTextureWithTexCoords(_toggler.GetCurRect(), BottomDialogBlueDefaultParams.Instance.interfaceAtlas , _texCoords);
            return;
        }  
        
		if(BottomDialogBlueDefaultParams.Instance.interfaceAtlas!=null)
			GUI.DrawTextureWithTexCoords(ChooseButtArea, BottomDialogBlueDefaultParams.Instance.interfaceAtlas , _texCoords);
        GUI.Label(_textArea, OutputText(), _style);
        if (GUI.Button(ChooseButtArea, GUIContent.none, GUIStyle.none))
        {
            SoundManager.Instance.PlayOneShot(SoundCfg.Instance.dialogOptionChooseSound);
			GoOn();
        }
	}

	protected override void Update()
	{
		if(PhantomActive)
			return;
		
		base.Update();

        if (_toggler != null && !_toggler.HasFinished())
            _toggler.Update();
	}

	public void GoOn()
	{
		ObjectActivationUtils.SetActive(gameObject, true);
		_goingOn = true;
		StartCoroutine(GoOn_internal());
	}

	public override bool ConditionsMet()
	{
		// A chosen option reports its conditions as unmet until its coroutine ends.
		return _goingOn ? false : base.ConditionsMet();
	}

	IEnumerator GoOn_internal()
	{
		ConditionsSet();

		if(_selector)
			_selector.EnableElement(false);

		// res becomes 1 at the first met next step that has a next frame, or 2 at the first that
		// has a non-frame step; a met step with neither leaves res at 0 and the scan goes on.
		int res = 0;
		for(int i = 0; i < nexts.Length && res == 0; ++i)
		{
			if (nexts [i] != null) {	
				if (nexts [i].ConditionsMet ()) {
					if (nexts [i].HasNextFrame ()) {
						res = 1;
					} else if (nexts [i].HasNextNotFrame ()) {
						res = 2;
					}
				}
			}
		}
		
		// When no step opens another frame (res 0 or 2), the current dialog is stopped first and
		// the coroutine yields each frame until the game state leaves DIALOG.
		if(res != 1)
		{
			if(!_selector || !_selector.transform.parent)
				print("DialogFrameSelect needs a DialogHolder parent.");
			else
			{
				_selector.StopDialog();

				while(GameState.Instance.state == GameState.State.DIALOG)
					yield return null;
			}
		}
		
		res = 0;
		// Met steps are processed in order until one ProcessNext returns nonzero; the steps after
		// it are not run.
		for(int i = 0; i < nexts.Length && res == 0; ++i)
		{
			if (nexts [i] != null) {
				if (nexts [i].ConditionsMet ()) {
					res = nexts [i].ProcessNext (true);
				}
			}
		}

		_goingOn = false;
		ObjectActivationUtils.SetActive(gameObject, false);
	}

    public void UpdateTextArea()
    {
        // The text sits inside the button: 95% of its width, moved right by 1% of that narrowed
        // width, and 80% of its height, moved down by 15% of the original height. A 400x50 area at
        // (100,200) gives x 103.8, y 207.5 and a 380x40 rect.
        _textArea = ChooseButtArea;
        _textArea.width *= 0.95f;
        _textArea.x += 0.01f * _textArea.width;
        _textArea.y += 0.15f * _textArea.height;
        _textArea.height *= 0.8f;
    }


    private void OnEnable()
    {
		if(PhantomActive)
			return;

        if (_toggler != null)
        {
            // The slide restarts only when the button area is not all zero.
            if (!Mathf.Approximately(ChooseButtArea.x, 0) || !Mathf.Approximately(ChooseButtArea.y, 0) || !Mathf.Approximately(ChooseButtArea.width, 0) || !Mathf.Approximately(ChooseButtArea.height, 0))
            {
                _toggler.Reset(ChooseButtArea, BottomDialogBlueDefaultParams.Instance.interfaceToggleTime, InterfaceToggler.Direction.RIGHT_TO_LEFT);
                _toggler.Start(true);
            }
        }
    }

    public void SetNumber(int num)
    {
    }
}
