/*
 * Shows one line of dialog in a box with a speaker name plate, typing the text out at a set rate
 * and running attached text effects. Awake resolves the speaker name, computes every screen rect
 * once from the screen size and default parameters, and sets up the typing drawer. EnableElement
 * restarts typing and the START effects, and Update advances typing and fires the END effects once
 * it completes. A screen click can jump the text to its end. The item counts as finished only when
 * typing and all effects are done.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Component TextBox")]
public class ScriptDialogTextBoxed : ScriptDialogBaseChildTextItem
{	
	public bool 				unskippable;
	public Texture2D 			BackPlate;
	public Rect 				AreaOnScreen;
	public string 				Name;
	public bool 				useDefaultBackPlate = true;
	public bool 				useDefaultDialogArea = true;

	private string 				outName = string.Empty;
	
	public Color 				nameColor = Color.black;
	
	public Rect 				TextArea;
	public bool 				useDefaultTextArea = true;
	public float 				charactersPerSecond;
	public bool 				useDefaultCharactersPerSecond = true;

	public SoundCfg.TypeType 	typeSound = SoundCfg.TypeType.TALK_MALE;

	// private members
	private Rect 				_area;
	private GUIStyle 			_boxStyle;

	private Rect 				_nameArea;
	private Rect 				_nameLeftEdge;
	private Rect[] 				_tileAreas;
	private Rect 				_nameRightEdge;
	private Rect 				_edgeTexCoords;
	private Vector2 			_nameSize = Vector2.zero;
	private GUIStyle 			_nameStyle;
	
	private Rect 				_textArea;
	private GUIStyle 			_textStyle;

	private Rect _dlgTexCoords;
	private float _ew;
	private float _tw;
	private int _numOfTiles;

	private int _length;

	private bool _startedEndEffects;

	public TextEffect[]			textEffects;
	
	protected TextGuiDrawer 	TextFlusher;

	protected override void Awake()
	{
		base.Awake();

		outName = TextManager.Instance.GetName(Name);
		CalculateAreas();
		
		if(TextFlusher == null)
			TextFlusher = new TextGuiDrawer();

		// Zero charactersPerSecond makes OnGUI show the whole text at once and stops clicks from
		// skipping.
		charactersPerSecond = useDefaultCharactersPerSecond ? BottomDialogBlueDefaultParams.Instance.defaultCharactersPerSecond : charactersPerSecond;
		TextFlusher.Text = OutputText();
		TextFlusher.cps = charactersPerSecond;

		TextFlusher.typeSound = typeSound;

		string plainText = OutputText();
		// Markup tags, a '#' followed by one of !, n, x, i or by eight letters or digits, are
		// stripped so _length counts only visible characters; '#abcd1234Hi#n' becomes 'Hi', length
		// 2.
		string pat = @"#([!nxi]|[0-9a-zA-Z]{8})";
		System.Text.RegularExpressions.Regex rg = new System.Text.RegularExpressions.Regex(pat);
		plainText = rg.Replace(plainText, string.Empty);
		_length = plainText.Length;
		_startedEndEffects = false;
		
	}

	public override bool NeedScreenClick()
	{ 
		// A click is wanted only while text is still typing.
		return !TextFlusher.IsFinished();
	}
	
	public override bool Finished()
	{
		return TextFlusher.IsFinished() && TextEffectsHaveFinished();
	}

	public override bool HandleScreenClick ()
	{
		// Skipping is refused at zero rate, when the text is already finished, when the inherited
		// _efFinished flag is false, or when unskippable is set; otherwise the text jumps to its
		// end.
		if(charactersPerSecond == 0f || TextFlusher.IsFinished() || !_efFinished || unskippable)
			return false;

		TextFlusher.End();

		// _startedEndEffects is shared with Update, so the END effects start once per enable,
		// whichever path completes the text first.
		if(!_startedEndEffects) {
			StartEffects(TextEffect.StartType.END);
			_startedEndEffects = true;
		}
		return true;
	}
	
	public override bool EnableElement(bool bEnable)
	{
		// Enabling restarts typing from the start and fires the START effects; without a drawer
		// the item turns itself back off.
		bool res = base.EnableElement(bEnable);
		
		if(res && bEnable)
		{
			if(TextFlusher != null)
			{
				TextFlusher.Start();
				_startedEndEffects = false;
				StartEffects(TextEffect.StartType.START);
			}
			else 
				EnableElement(false);
		}
		else if(!bEnable && textEffects != null)
		{
			// its effects go off with it, or they would keep it on as a phantom
			for(int i = 0; i < textEffects.Length; i++)
				if(textEffects[i] != null)
					textEffects[i].EnableElement(false);
		}

		// Returns true whatever the base call returned.
		return true;
	}

	private void StartEffects(TextEffect.StartType startType)
	{
		if(textEffects != null && textEffects.Length > 0) {
			for(int i = 0; i < textEffects.Length; i++) {
				if(textEffects[i] != null && textEffects[i].startType == startType) {
					textEffects[i].EnableElement(true);					
				}
			}
		}
	}

	private bool TextEffectsHaveFinished()
	{
		if(textEffects != null && textEffects.Length > 0) {
			for(int i = 0; i < textEffects.Length; i++) {
				// Null entries count as finished, and a missing or empty array means the effects
				// are done.
				if(textEffects[i] != null && !textEffects[i].HasFinished())
					return false;
				
			}
		}
		return true;
	}

	protected override void Update()
    {
		if(PhantomActive)
			return;
		
		if(!enabled)
			return;

		TextFlusher.UpdateText();

		if(TextFlusher.IsFinished() && !_startedEndEffects) {
			_startedEndEffects = true;
			StartEffects(TextEffect.StartType.END);
		}
	}
	
	private void CalculateAreas()
	{
		float width = Screen.width;
		float height = Screen.height;
		
		_boxStyle = new GUIStyle();
		_boxStyle.alignment = TextAnchor.MiddleCenter;
		if(!useDefaultBackPlate)
			_boxStyle.normal.background = BackPlate;		
		
		//bottom area
		_dlgTexCoords.x = 0;
		_dlgTexCoords.y = 0;
		_dlgTexCoords.width = 1;
		// Only the ratio of this rect is used: 1 / 0.136 is about 7.35, so the box is about 7.35
		// times as wide as it is high.
		_dlgTexCoords.height = 0.136f;
		float ratio = _dlgTexCoords.width / _dlgTexCoords.height;
		
		if(useDefaultDialogArea)
		{
			// Positions and height are fractions of the screen; on a 1280x720 screen a height of
			// 0.2 gives a 144-pixel box about 1059 pixels wide.
			_area.height = BottomDialogBlueDefaultParams.Instance.defaultTextureHeight * height;
			_area.y = BottomDialogBlueDefaultParams.Instance.defaultTextureY * height;
			_area.x = BottomDialogBlueDefaultParams.Instance.defaultTextureX * width;
			_area.width = _area.height * ratio;
		}
		else
		{
			_area.height = AreaOnScreen.height * height;
			_area.y = AreaOnScreen.y * height;
			_area.x = AreaOnScreen.x * width;
			_area.width = _area.height * ratio;
            // A custom area with zero or negative size falls back to one pixel on that side.
            if (Mathf.Approximately(_area.width, 0) || _area.width < 0)
                _area.width = 1;
            if (Mathf.Approximately(_area.height, 0) || _area.height < 0)
                _area.height = 1;
		}
		
		float curWidth = _area.width;        
		float curHeight = _area.height;
		
		
		//name area

		_edgeTexCoords.x = 0;
		_edgeTexCoords.y = 0;
		_edgeTexCoords.width = 1;
		_edgeTexCoords.height = 1;
		
		_nameStyle = new GUIStyle();
		_nameStyle.alignment = TextAnchor.MiddleCenter;
		_nameStyle.font = BottomDialogBlueDefaultParams.Instance.defaultHeaderFont;
		// Black means unset and selects the default name colour; the text style uses the same
		// choice.
		_nameStyle.normal.textColor = nameColor == Color.black ? BottomDialogBlueDefaultParams.Instance.defaultNameColor : nameColor;

		_textStyle = new GUIStyle();
		_textStyle.alignment = TextAnchor.UpperLeft;
		_textStyle.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
		_textStyle.normal.textColor = nameColor == Color.black ? BottomDialogBlueDefaultParams.Instance.defaultNameColor : nameColor;
		
		Texture2D tEdge = BottomDialogBlueDefaultParams.Instance.defaultNameEdge;
		Texture2D tCenter = BottomDialogBlueDefaultParams.Instance.defaultNameCenter;
		// OnGUI draws no name plate without them; the built-in white texture then only sizes it
		if(tEdge == null) tEdge = Texture2D.whiteTexture;
		if(tCenter == null) tCenter = Texture2D.whiteTexture;
		
		_nameSize = _nameStyle.CalcSize(new GUIContent(outName));
		
		// Edges and tiles are scaled to twice the name's text height. For example, a 100x20 name
		// with a 30x40 edge and a 10x40 centre gives _ew 30 and _tw 10.
		float curSqueeze = _nameSize.y * 2 / tEdge.height;
		_ew = tEdge.width * curSqueeze;
		curSqueeze = _nameSize.y * 2 / tCenter.height;
		_tw = tCenter.width * curSqueeze;
		
		// With those numbers there are ceil((100 - 20) / 10) + 1 = 9 tiles, and the name area is 8
		// * 10 + 20 = 100 wide; Max keeps the count from going negative.
		_numOfTiles = Mathf.Max(Mathf.CeilToInt((_nameSize.x - _ew * 2 / 3) / _tw) + 1, 0);
		
		_nameArea.width = (_numOfTiles - 1) * _tw + (_ew * 2 / 3);
		_nameArea.height = _nameSize.y;
		_nameArea.x = _area.x + 0.2f * _area.width;
		// The plate sits above the box and overlaps it by 6.5% of the box height.
		_nameArea.y = _area.y - _nameArea.height + (_area.height * 0.065f);
		
		_nameLeftEdge.x = _nameArea.x + _ew / 3;
		_nameLeftEdge.y = _nameArea.y - _nameSize.y / 2;
		// The negative width makes the left edge rect extend leftwards from a point a third of the
		// edge width inside the name area.
		_nameLeftEdge.width = -_ew;
		_nameLeftEdge.height = _nameSize.y * 2;

		if(_numOfTiles > 0)
		{
			_tileAreas = new Rect[_numOfTiles];
			for(int i = 0; i < _numOfTiles; ++i)
			{
				_tileAreas[i].x = _nameArea.x + _ew / 3 + i * _tw;
				_tileAreas[i].y = _nameArea.y - _nameSize.y / 2;
				_tileAreas[i].width = _tw;
				_tileAreas[i].height = _nameSize.y * 2;
			}
		}
		
		// The right edge starts at the last tile's left side, so it covers that tile; in the
		// example it spans x + 90 to x + 120.
		_nameRightEdge.x = _nameArea.x + (_ew / 3) + ((_numOfTiles - 1) * _tw);
		_nameRightEdge.y = _nameArea.y - _nameSize.y / 2;
		_nameRightEdge.width = _ew;
		_nameRightEdge.height = _nameSize.y * 2;	
		
		// The label is moved down by a third of its height only after the plate rects are set, so
		// the plate stays in place.
		_nameArea.y = _nameArea.y + _nameArea.height / 3;
		
		//text area
		
		if(useDefaultTextArea)
		{
			_textArea.x = BottomDialogBlueDefaultParams.Instance.defaultTextXInTexture * curWidth;
			_textArea.y = BottomDialogBlueDefaultParams.Instance.defaultTextYInTexture * curHeight;
			// Text rects are fractions of the box size, then offset by the box position; the width
			// cap uses the box-relative x, before that offset.
			_textArea.width = Mathf.Min(BottomDialogBlueDefaultParams.Instance.defaultTextWidthInTexture * curWidth, Screen.width - _textArea.x);
			_textArea.height = BottomDialogBlueDefaultParams.Instance.defaultTextHeightInTexture * curHeight;
		}
		else
		{
			_textArea.x = TextArea.x * curWidth;
			_textArea.y = TextArea.y * curHeight;
			_textArea.width = Mathf.Min(TextArea.width * curWidth, Screen.width - _textArea.x);
			_textArea.height = TextArea.height * curHeight;
		}
		_textArea.x = _textArea.x + _area.x;
		_textArea.y = _textArea.y + _area.y;          
	}
    private void OnGUI()
    {
		if(PhantomActive)
			return;
		
		if(!enabled)
			return;
                
		// Lower GUI depth draws in front, so during a fade the box is raised to depth 39.
		if(FadeInOut._activeFade == null)
			GUI.depth = 50;
		else
			GUI.depth = 39;

		// Only the name plate textures take the flash-driven alpha; the original alpha is restored
		// before the name label and text are drawn.
		float alpha = 1f - Flash.GetCurAlpha();
		Color clrTmp = GUI.color;
		float oldAlpha = clrTmp.a;
		clrTmp.a = alpha;
		GUI.color = clrTmp;

		//name area
		if(outName.Length > 0 && BottomDialogBlueDefaultParams.Instance.defaultNameEdge != null && BottomDialogBlueDefaultParams.Instance.defaultNameCenter != null)
		{
			GUI.DrawTextureWithTexCoords(_nameLeftEdge, BottomDialogBlueDefaultParams.Instance.defaultNameEdge, _edgeTexCoords);
			
			for(int i = 0; i < _numOfTiles; ++i)
				GUI.DrawTexture(_tileAreas[i], BottomDialogBlueDefaultParams.Instance.defaultNameCenter);
			
			GUI.DrawTexture(_nameRightEdge, BottomDialogBlueDefaultParams.Instance.defaultNameEdge);
		}
		clrTmp.a = oldAlpha;
		GUI.color = clrTmp;
		
		if(outName.Length > 0)
			GUI.Label(_nameArea, outName, _nameStyle);

		Font fontType = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
		Font fontTypeBold = BottomDialogBlueDefaultParams.Instance.defaultBoldFont;
		Font fontTypeItalic = BottomDialogBlueDefaultParams.Instance.defaultItalicFont;
		Color textClr = useDefaultTextColor ? BottomDialogBlueDefaultParams.Instance.defaultTextColor : textColor;

		// The leading space and newline push the text down a line; at zero rate the full text is
		// drawn instead of the typed part.
		if(Mathf.Approximately(charactersPerSecond, 0))
			Label.FancyLabel(_textArea, " \n" + outText, fontType, fontTypeBold, fontTypeItalic, TextAlignment.Left, textClr);
		else
			Label.FancyLabel(_textArea, " \n" + TextFlusher.GetCurrentText(), fontType, fontTypeBold, fontTypeItalic, TextAlignment.Left, textClr);
	}

	public float GetDuration()
	{
		// For example, 120 visible characters at 30 per second give 4 seconds; at zero rate the
		// float division gives infinity, or NaN for empty text.
		return _length / charactersPerSecond;
	}
}
