/*
 * Draws a centred message with up to three social link buttons below it and an exit button in the
 * top-right corner that loads the core scene. Awake resolves the text and computes every rectangle
 * once from the screen size, and OnGUI only draws them, so later screen size changes move nothing.
 */
using UnityEngine;

public class TBCScreen : MonoBehaviour
{
	public Texture2D facebookIcon;
	public Texture2D vkIcon;
	public Texture2D twitterIcon;
	
	public string textID = string.Empty;
	private string _text = string.Empty;
	
	private LocationParams _loc;
	
	private Rect _textRect;

	private GUIStyle _textStyle;
	
	private Rect _fbArea, _vkArea, _twArea;
	private Rect _exitArea;
	
	void Awake()
	{
		Transform parent = transform.parent;
		if (parent != null)
		{
			_loc = parent.gameObject.GetComponent<LocationParams>();
		}
		
		// Without a LocationParams on the parent, textID itself is shown instead of a looked-up
		// text.
		if (_loc != null)
		{
			_text = _loc.GetLocText(textID);
		}
		else
		{
			_text = textID;
		}
		
		_textStyle = new GUIStyle();
		
		_textStyle.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
		_textStyle.normal.textColor = Color.black;
		_textStyle.alignment = TextAnchor.MiddleCenter;
		_textStyle.wordWrap = true;
		
		Vector2 size = _textStyle.CalcSize(new GUIContent(_text));
		
		float w = size.x;
		
		// Height is estimated from the single-line width. For example, 2500 px of text on a 1024
		// px screen gives 3 lines, a full-width rect and three line heights.
		int lines = Mathf.CeilToInt(w / Screen.width);			
		float h = size.y * lines;
		
		if (lines > 1)
		{
			w = Screen.width;
		}
		
		_textRect.x = Screen.width / 2.0f - w / 2.0f;
		_textRect.y = Screen.height / 2.0f - h / 2.0f;
		
		_textRect.width = w;
		_textRect.height = h;
		
		float socialBtnRatio = 0.1f;
		
		float socialBtnSize = Screen.width * socialBtnRatio;
		
		float socialBtnHeight = socialBtnSize;
		float socialBtnWidth = socialBtnSize;
		
		float socialBtnOffset = socialBtnSize;
		
		// Buttons are squares of 10% of the screen width with one button-width gaps. On a 1000 px
		// screen they start at x 250, 450 and 650, one button-size below the text.
		_fbArea.x = Screen.width / 2 - 3.0f * socialBtnWidth / 2.0f - socialBtnOffset;
		_fbArea.y = _textRect.y + h + socialBtnOffset;
		_fbArea.width = socialBtnWidth;
		_fbArea.height = socialBtnHeight;
		
		_vkArea.x = Screen.width / 2 - socialBtnWidth / 2.0f;
		_vkArea.y = _textRect.y + h + socialBtnOffset;
		_vkArea.width = socialBtnWidth;
		_vkArea.height = socialBtnHeight;
		
		_twArea.x = Screen.width / 2 + socialBtnWidth / 2.0f + socialBtnOffset;
		_twArea.y = _textRect.y + h + socialBtnOffset;
		_twArea.width = socialBtnWidth;
		_twArea.height = socialBtnHeight;
		
		_exitArea.x = Screen.width - socialBtnWidth;
		_exitArea.y = 0;
		_exitArea.width = socialBtnWidth;
		_exitArea.height = socialBtnWidth;
	}
	
	void OnGUI()
	{
		GUI.Label(_textRect, _text, _textStyle);
		
		// Each link button is drawn only when its icon is assigned.
		if (facebookIcon != null)
		{
			if (GUI.Button(_fbArea, facebookIcon, GUIStyle.none))
			{
				Application.OpenURL("https://www.facebook.com/examplestudiogame");
			}
		}
		
		if (vkIcon != null)
		{
			if (GUI.Button(_vkArea, vkIcon, GUIStyle.none))
			{
				Application.OpenURL("http://vk.com/examplestudiogame");
			}
		}
		
		if (twitterIcon != null)
		{
			if (GUI.Button(_twArea, twitterIcon, GUIStyle.none))
			{
				Application.OpenURL("https://twitter.com/ExampleStudioGames");
			}
		}
		
		if (BottomDialogBlueDefaultParams.Instance.closeupExitTexture != null)
		{
			if (GUI.Button(_exitArea, BottomDialogBlueDefaultParams.Instance.closeupExitTexture, GUIStyle.none))
			{
				Application.LoadLevel("core");			
			}
		}
	}
}
