using UnityEngine;
using System.Collections.Generic;
using Variables;

public class GameDataManager
{
	public Dictionary<string, DialogTextManager> texts;

	public DialogTextManager GameTexts = new DialogTextManager();
	public DialogTextManager GameSMSTexts = new DialogTextManager();
	public DialogTextManager PhoneTexts = new DialogTextManager();
	public DialogTextManager QuestTexts = new DialogTextManager();
	public DialogTextManager NameTexts = new DialogTextManager();

	private GameDataManager()
	{
		texts = new Dictionary<string, DialogTextManager>();

		XMLVarReader readx = new XMLVarReader();
		Object textdata = Resources.Load("Texts/TextHolder");
		TextAsset ass = textdata == null ? null : textdata as TextAsset;
		
		if (!ass) return;
		string xmltext = ass.ToString().Remove(0,1);
		readx.PrepareXMLFromText(xmltext);
		readx.FillVaribales(GameTexts);

		textdata = Resources.Load("Texts/SMS");
		ass = textdata == null ? null : textdata as TextAsset;

		if (!ass) return;
		xmltext = ass.ToString().Remove(0,1);
		readx.PrepareXMLFromText(xmltext);
		readx.FillVaribales(GameSMSTexts);

		textdata = Resources.Load("Texts/Phone");
		ass = textdata == null ? null : textdata as TextAsset;
		
		if (!ass) return;
		xmltext = ass.ToString().Remove(0,1);
		readx.PrepareXMLFromText(xmltext);
		readx.FillVaribales(PhoneTexts);

		textdata = Resources.Load("Texts/Quests");
		ass = textdata == null ? null : textdata as TextAsset;
		
		if (!ass) return;
		xmltext = ass.ToString().Remove(0,1);
		readx.PrepareXMLFromText(xmltext);
		readx.FillVaribales(QuestTexts);

		textdata = Resources.Load("Texts/Names");
		ass = textdata == null ? null : textdata as TextAsset;
		
		if (!ass) return;
		xmltext = ass.ToString().Remove(0,1);
		readx.PrepareXMLFromText(xmltext);
		readx.FillVaribales(NameTexts);

		textdata = Resources.Load("Texts/Phase_1");
		ass = textdata == null ? null : textdata as TextAsset;
		
		if (!ass) return;
		xmltext = ass.ToString().Remove(0,1);
		readx.PrepareXMLFromText(xmltext);
		readx.FillVaribales(GameTexts);
	}

	public void DoConsoleLogTexts()
	{
		LogVars(GameTexts);
	}
	public void LogVars(VariablesManager What)
	{
		int tc = What.GetVariablesCount();
		Debug.Log(tc);
		string[] keys = new string[tc];
		string[] values = new string[tc];
		tc = What.FillVariables(ref keys, ref values);
		for (int i=0; i<tc; i++)
		{
			Debug.Log(keys[i] + " : " + values[i]);
		}
	}
}
