using UnityEngine;

///<summary>Deals with quest notifications and I guess there's nothing more to it.</summary>
[ExecuteInEditMode]
public sealed class QuestUIConfig : MonoBehaviour 
{
	private static QuestUIConfig _inst = null;
	///<summary>The most firequently used Instance!</summary>
	public static QuestUIConfig Instance
	{
		get
		{
			///We are just paranoid.
			if (_inst == null)
			{
				GameObject g = GameObject.Find("QuestBook");
				if (g == null)
				{
					g = new GameObject();
					g.name = "QuestBook";
				}
				_inst = g.GetComponent<QuestUIConfig>();
				if (_inst == null)
				{
					_inst = g.AddComponent<QuestUIConfig>();
				}
			}
			return _inst;
		}
	}
	
	///<summary>Where the quest updated thing will be at. Should be named popup, but w/ever.</summary>
	public Rect questPopupPosition;
	///<summary>Backround texture, should contain the text to be placed on it.</summary>
	public Texture2D questPopupBG;
	public Color questPopupTextColor = Color.black;
	///<summary>How many seconds will the popup stay on the screen...</summary>
	public float fadeTime = 4.0f;
}
