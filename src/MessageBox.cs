/*
 * Modal message box on the main camera, used by InGameMenu. Show puts it up with a title, a text and
 * its buttons; while it is up DialogResult is Active, and a click on one of its buttons sets the
 * result, which the caller reads and then resets to None. parameters carries what the caller needs
 * back when the answer comes.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour
{
	public enum MessageBoxButons
	{
		OK,
		YesNo
	}

	public enum DialogResults
	{
		None,
		Active,
		Yes,
		No,
		OK
	}

	public DialogResults DialogResult = DialogResults.None;
	public object[] parameters;

	private string _title = string.Empty;
	private string _text = string.Empty;
	private MessageBoxButons _buttons = MessageBoxButons.OK;

	private Rect _screenArea;
	private Rect _boxArea;
	private Rect _titleArea;
	private Rect _textArea;
	private Rect _leftButtonArea;
	private Rect _rightButtonArea;
	private Rect _centerButtonArea;

	private GUIStyle _titleStyle;
	private GUIStyle _textStyle;

	private static MessageBox _inst;
	public static MessageBox Instance
	{
		get
		{
			if (!_inst)
			{
				if (Camera.main == null) return null;
				_inst = Camera.main.GetComponent<MessageBox>();
				if (!_inst)
					_inst = Camera.main.gameObject.AddComponent<MessageBox>();
			}
			return _inst;
		}
	}

	///<summary>Puts the box up; the answer comes in Instance.DialogResult.</summary>
	public static void Show(string title, string text, MessageBoxButons buttons)
	{
		MessageBox box = Instance;
		if (box == null)
		{
			print ("MessageBox : no main camera to show \"" + text + "\" on.");
			return;
		}
		box._title = title;
		box._text = text;
		box._buttons = buttons;
		box.parameters = null;
		box.DialogResult = DialogResults.Active;
	}

	private void Awake()
	{
		float width = Screen.width;
		float height = Screen.height;

		_screenArea = new Rect(0, 0, width, height);

		_boxArea.width = 0.5f * width;
		_boxArea.height = 0.4f * height;
		_boxArea.x = 0.5f * (width - _boxArea.width);
		_boxArea.y = 0.5f * (height - _boxArea.height);

		float pad = 0.05f * _boxArea.width;
		float buttonHeight = 0.2f * _boxArea.height;
		float buttonWidth = 0.3f * _boxArea.width;

		_titleArea = new Rect(_boxArea.x + pad, _boxArea.y + pad, _boxArea.width - 2 * pad, 0.15f * _boxArea.height);
		_textArea = new Rect(_titleArea.x, _titleArea.yMax + pad, _titleArea.width, _boxArea.yMax - buttonHeight - 2 * pad - _titleArea.yMax - pad);

		float buttonY = _boxArea.yMax - pad - buttonHeight;
		_leftButtonArea = new Rect(_boxArea.x + pad, buttonY, buttonWidth, buttonHeight);
		_rightButtonArea = new Rect(_boxArea.xMax - pad - buttonWidth, buttonY, buttonWidth, buttonHeight);
		_centerButtonArea = new Rect(_boxArea.x + 0.5f * (_boxArea.width - buttonWidth), buttonY, buttonWidth, buttonHeight);

		_titleStyle = new GUIStyle();
		_titleStyle.font = BottomDialogBlueDefaultParams.Instance.defaultHeaderFont;
		_titleStyle.alignment = TextAnchor.MiddleCenter;
		_titleStyle.normal.textColor = Color.white;

		_textStyle = new GUIStyle();
		_textStyle.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
		_textStyle.alignment = TextAnchor.MiddleCenter;
		_textStyle.wordWrap = true;
		_textStyle.normal.textColor = Color.white;
	}

	private void OnGUI()
	{
		if (DialogResult != DialogResults.Active)
			return;

		// In front of every other GUI, so that its buttons take the click first
		GUI.depth = -1;

		GUI.Box(_boxArea, GUIContent.none);
		GUI.Label(_titleArea, _title, _titleStyle);
		GUI.Label(_textArea, _text, _textStyle);

		if (_buttons == MessageBoxButons.YesNo)
		{
			if (GUI.Button(_leftButtonArea, TextManager.Instance.GetInterfaceText("Yes")))
			{
				DialogResult = DialogResults.Yes;
			}
			else if (GUI.Button(_rightButtonArea, TextManager.Instance.GetInterfaceText("No")))
			{
				DialogResult = DialogResults.No;
			}
		}
		else if (GUI.Button(_centerButtonArea, TextManager.Instance.GetInterfaceText("OK")))
		{
			DialogResult = DialogResults.OK;
		}

		// Modal: a click anywhere else is swallowed here
		GUI.Button(_screenArea, GUIContent.none, GUIStyle.none);
	}
}
