using System.Runtime;
using System.Security;
using UnityEngine;
using System.Collections.Generic;
using Variables;

public class TextManager : MonoBehaviour 
{
	public string defaultTextFile = string.Empty;
	public string nameTextFile = string.Empty;
	public string phoneTextFile = string.Empty;
	public string itemTextFile = string.Empty;
	public string interfaceTextFile = string.Empty;
	public const string languageVariable = "__language";
	
	private Dictionary<string, string> _defTextDict;
	private Dictionary<string, string> _nameText;
	private Dictionary<string, string> _phoneText;
	private Dictionary<string, string> _itemText;
	private Dictionary<string, string> _interfaceText;

	public enum LANG
	{
		RU = 0,
		EN = 1,
		DE = 2
		
	}
	
	static public string langPrefix = "Texts/EN/";
	private const string textPrefix = "Texts/";
	
	public static LANG language = LANG.EN;

	void Awake()
	{
		//read language from PlayerPrefs
		SetLanguage(PlayerPrefs.GetInt(languageVariable, (int)language));
		
		//load default texts
		LoadTexts();
	}
			
	public void LoadTexts()
	{	
		PopulateTextDictionary(ref _defTextDict, defaultTextFile);
		PopulateTextDictionary(ref _nameText, nameTextFile);
		PopulateTextDictionary(ref _phoneText, phoneTextFile);
		PopulateTextDictionary(ref _itemText, itemTextFile);
		PopulateTextDictionary(ref _interfaceText, interfaceTextFile);
	}
	
	
	//if dictionary doesn't exist, it creates a new one and checks no flags
	
	//otherwise, if clearIfExists is set, it clears textDictionary before reading new data
	
	//otherwise, if appendIfExists is set, it adds new data without clearing the old;
	//if neither flag is set, it does nothing
	
	internal static void PopulateTextDictionary(ref Dictionary<string, string> textDictionary, string textFileName, bool clearIfExists = true, bool appendIfExists = false)
	{
		if(textDictionary == null)		//no dictionary present: create a new one
		{
			textDictionary = new Dictionary<string, string>();
		}
		else if(clearIfExists)			// dictionary present and clear flag set -> clear old data
		{
			textDictionary.Clear();
		}
		else if(!appendIfExists)			// dictionary present but no clear flag and no add flag, it does nothing
		{
			return;
		}
		//else: no clearing, append to old dictionary
		
		
		
		//If we got here, we need to fill the dictionary
		if(textFileName.Length <= 0)
			return;

		
		XMLVarReader xmlReader = new XMLVarReader();
		
		TextAsset asset = Resources.Load( langPrefix + textFileName ) as TextAsset;
		if (asset ==  null)
		{
			return;
		}
		
		xmlReader.PrepareXMLFromText(asset.ToString());
		xmlReader.FillDictionary(textDictionary);
	}
	
	public string GetDlgText(string id)
	{
		return _defTextDict.ContainsKey(id) ? _defTextDict[id] : id;
	}
	public string GetName(string id) 
	{
		return _nameText.ContainsKey(id) ? _nameText[id] : id;
    }
	public string GetPhoneText(string id) 
	{
		return _phoneText.ContainsKey(id) ? _phoneText[id] : id;
    }
	public string GetItemText(string id) 
	{
		return _itemText.ContainsKey(id) ? _itemText[id] : id;
    }
	public string GetInterfaceText(string id) 
	{
		return (_interfaceText==null)? id : (_interfaceText.ContainsKey(id)? _interfaceText[id] : id);
    }
	
	
	public static void SetLanguage(int lang)
	{
		language = (LANG)lang;
		switch(language)
		{
			case LANG.EN:
				langPrefix = "Texts/EN/";
				Debug.Log("Language: EN");
				PlayerPrefs.SetInt(languageVariable, lang);
				break;
			case LANG.RU:
				langPrefix = "Texts/RU/";
				Debug.Log("Language: RU");
				PlayerPrefs.SetInt(languageVariable, lang);
				break;
			case LANG.DE:
				langPrefix = "Texts/DE/";
				Debug.Log("Language: DE");
				PlayerPrefs.SetInt(languageVariable, lang);
				break;
			default:
				langPrefix = textPrefix;
				Debug.Log("Language: none");
				break;
		}
	}
	
	public static LANG GetLanguage()
	{
		
		return language;
	}



	

	
	// Ctrl+C & Ctrl+V this part everywhere you need to use it
	private static TextManager _inst;
		
	public static TextManager Instance 
	{
		get {
			if(!_inst) 
			{
				// check if there is one object defined in the editor...
				GameObject inst = GameObject.FindGameObjectWithTag("GameConfig_stuff");
				// if not, set one up
				if(!inst) 
				{
					inst = new GameObject();
					inst.tag = "GameConfig_stuff";
				}
				// local reference
				_inst = inst.GetComponent<TextManager>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(TextManager)) as TextManager;
				}
			}
			return _inst;
		}
	}
}
