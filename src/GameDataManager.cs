/*
 * Loads the game's text tables from XML text assets under Resources into DialogTextManager
 * objects, in a fixed order: TextHolder, SMS, Phone, Quests, Names, and finally Phase_1. One
 * XMLVarReader is reused for every file. The first asset that is missing or not a TextAsset ends
 * loading, so every manager after it stays empty.
 */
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

		XMLVarReader reader = new XMLVarReader();
		Object textdata = Resources.Load("Texts/TextHolder");
		// The as cast gives null for a non-text asset, and the following check stops loading in
		// that case too.
		TextAsset asset = textdata == null ? null : textdata as TextAsset;
		
		if (!asset) return;
		// The first character of each file is dropped before parsing; an empty file would make
		// Remove throw ArgumentOutOfRangeException.
		string xmltext = asset.ToString().Remove(0,1);
		reader.PrepareXMLFromText(xmltext);
		reader.FillVaribales(GameTexts);

		textdata = Resources.Load("Texts/SMS");
		asset = textdata == null ? null : textdata as TextAsset;

		if (!asset) return;
		xmltext = asset.ToString().Remove(0,1);
		reader.PrepareXMLFromText(xmltext);
		reader.FillVaribales(GameSMSTexts);

		textdata = Resources.Load("Texts/Phone");
		asset = textdata == null ? null : textdata as TextAsset;
		
		if (!asset) return;
		xmltext = asset.ToString().Remove(0,1);
		reader.PrepareXMLFromText(xmltext);
		reader.FillVaribales(PhoneTexts);

		textdata = Resources.Load("Texts/Quests");
		asset = textdata == null ? null : textdata as TextAsset;
		
		if (!asset) return;
		xmltext = asset.ToString().Remove(0,1);
		reader.PrepareXMLFromText(xmltext);
		reader.FillVaribales(QuestTexts);

		textdata = Resources.Load("Texts/Names");
		asset = textdata == null ? null : textdata as TextAsset;
		
		if (!asset) return;
		xmltext = asset.ToString().Remove(0,1);
		reader.PrepareXMLFromText(xmltext);
		reader.FillVaribales(NameTexts);

		textdata = Resources.Load("Texts/Phase_1");
		asset = textdata == null ? null : textdata as TextAsset;
		
		if (!asset) return;
		xmltext = asset.ToString().Remove(0,1);
		reader.PrepareXMLFromText(xmltext);
		// Phase_1 goes into the same GameTexts manager that TextHolder already filled.
		reader.FillVaribales(GameTexts);
	}

	public void DoConsoleLogTexts()
	{
		LogVars(GameTexts);
	}
	/// <summary>
	/// Arrays are sized from the reported count, but the loop is bounded by the number
	/// FillVariables says it wrote.
	/// </summary>
	public void LogVars(VariablesManager What)
	{
		int count = What.GetVariablesCount();
		Debug.Log(count);
		string[] keys = new string[count];
		string[] values = new string[count];
		count = What.FillVariables(ref keys, ref values);
		for (int i=0; i<count; i++)
		{
			Debug.Log(keys[i] + " : " + values[i]);
		}
	}
}
