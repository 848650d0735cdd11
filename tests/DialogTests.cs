using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Dialogs, choices, centered text, fast-forward, texts and languages and the NPC helper, played in
// the dialogs' location (example/ScenesDialog.cs), where the core scene starts.
public class DialogTests : GameTest
{
	public DialogTests() { Scenes.RegisterDialogs(); }

	static string ActiveFrame { get { return GameState.GetActiveDialogFrame() ? GameState.GetActiveDialogFrame().name : null; } }

	/// <summary>A click that finishes the typing; returns what is shown then.</summary>
	static string Finish()
	{
		Engine.Click(500, 300);
		Engine.Frame();
		string shown = Texts();
		Engine.Run(0.4f);
		return shown;
	}

	/// <summary>A click on a finished line: the dialog moves on.</summary>
	static void Next() { Engine.Click(500, 300); Engine.Run(0.5f); }

	static bool Drawn(string texture) { return Engine.Drawn.Any(d => d.kind == "texture" && d.texture.name == texture); }

	static Rect Label(string text) { return Engine.Drawn.Single(d => d.kind == "label" && d.text == text).rect; }

	[Fact]
	public void ADialogTypesItsFramesAndMovesOnByClicks()
	{
		Start();
		Engine.Click(128, 384);
		Assert.Equal(GameState.State.DIALOG, State);
		Engine.Run(0.1f);
		Assert.True(Engine.Drawn.Single(d => d.kind == "texture" && d.rect.width > 1024).rect.x < 0); // the box slides in
		Engine.Run(1.2f);
		Assert.Equal("Guard|Ha", Texts());
		Assert.Equal(1, Var("door_known")); // START, when the frame opened
		Assert.Equal(0, Var("gold"));
		// The guard's own file: what lies outside its containers, or in foreign elements, is not read;
		// an empty element ends where it starts.
		Assert.Equal("Guard|Halt! |Nobody| passes.", Finish());
		Next();
		Assert.Equal("Warn", ActiveFrame);
		Assert.Equal(5, Var("gold")); // END, when it was left
		Assert.Equal("Guard|Go and see the |captain|.", Finish());
		Next();
		Assert.Equal("OrdersDialog", GameState.GetActiveDialog().name);
		Assert.Equal(2, Var("Stage_number")); // the step's effect
		Assert.Equal("Guard|Orders are orders.", Finish());
		Next();
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Null(GameState.GetActiveDialog());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ALineShowsWithoutTheNamePlatesArtAndADialogWithNoPassingFrameCloses()
	{
		Engine.RegisterScene(Scenes.Dialogs, () =>
		{
			BottomDialogBlueDefaultParams.Instance.defaultNameEdge = null;
			Scenes.BuildDialogs();
			GameObject.Find("ClerkDialog").GetComponent<ScriptDialogHolder>().startingFrame = new[] { GameObject.Find("Closed").GetComponent<ScriptDialogBaseRootItem>() };
		});
		Start();
		Engine.Click(320, 384);	// the clerk's only frame needs the guard met
		Engine.Run(1.5f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Null(GameState.GetActiveDialog());

		Engine.Click(128, 384);
		Engine.Run(1.2f);
		Assert.Equal("Guard|Ha", Texts());
		Assert.Equal("Guard|Halt! |Nobody| passes.", Finish());
		Next();
		Assert.Equal("Warn", ActiveFrame);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AChoiceShowsThePassingOptionsByPriority()
	{
		Start();
		Engine.Click(704, 384);
		Engine.Run(6f);
		Assert.True(Label("Goodbye.").y < Label("I will buy.").y);
		Assert.DoesNotContain("Guten", Texts());
		Engine.Click(900, 110);
		Engine.Run(1f);
		Assert.Equal("Buy", ActiveFrame);
		Finish();
		Next();
		Assert.Equal("Merchant|Sure?", Finish()); // a single option: no buttons, a click anywhere
		Engine.Click(100, 100);
		Engine.Run(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(1f, 1f)]
	[InlineData(0f, 4f)]	// no fade time: 4 s, from the first show
	public void ACenteredTextFadesAndMovesOnByItself(float fadeTime, float fade)
	{
		Engine.RegisterScene(Scenes.Dialogs, () =>
		{
			Scenes.BuildDialogs();
			GameObject.Find("Centered").GetComponentInChildren<CenteredFadingText>().fadeTime = fadeTime;
		});
		Start();
		Engine.Click(512, 384);
		Engine.Run(1f);
		Assert.Equal(GameState.State.CLOSEUP, State);
		Engine.Click(512, 384);
		Engine.Run(1f);
		Assert.Equal(GameState.State.DIALOG, State);
		Assert.Equal("Closed for lunch", Texts());
		Assert.InRange(Engine.Drawn.Single(d => d.kind == "label").color.a * fade, 0.9f, 1.01f);
		Engine.Run(2 * fade - 0.8f);
		Assert.Equal(GameState.State.CLOSEUP, State); // the state the dialog found
		Assert.Equal("", Texts());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HoldingFastForwardSkipsUntilLifted()
	{
		Start();
		Engine.Click(128, 384);
		Engine.Run(0.5f);
		Engine.TouchBegin(50, 50);
		Engine.Frame();
		Assert.Equal("Guard|Halt! |Nobody| passes.", Texts());
		Engine.Run(1f);
		Assert.Equal("Orders", ActiveFrame);
		Engine.TouchEnd();
		Engine.Run(2f);
		Assert.Equal("Orders", ActiveFrame);
		Assert.Equal("Guard|Orders are orders.", Texts());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TextsComeFromTheStoredLanguageFiles()
	{
		TextManager.SetLanguage((int)TextManager.LANG.RU);
		Assert.Equal(0, PlayerPrefs.GetInt(TextManager.languageVariable));
		TextManager.language = TextManager.LANG.EN; // as a new run finds them: the language is read back
		TextManager.langPrefix = "Texts/EN/";
		Start();
		Assert.True(Drawn("avatar_ru")); // LanguageCheck
		Engine.Click(128, 384);
		Engine.Run(1f);
		Assert.Equal("Охранник|Стой! |Никто| не пройдёт.", Finish());
		Next();
		Finish();
		Next();
		Assert.Equal("Охранник|Приказ есть приказ.", Finish());
		Next();
		Engine.Click(940, 690);
		Engine.Run(1f);
		Assert.Equal("Помощник|Сначала поговори с охранником.", Finish());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHelperStartsTheFirstPassingDialogOfTheFirstPassingNpc()
	{
		Start();
		Assert.True(Drawn("avatar"));
		Assert.False(Drawn("avatar_ru"));
		Engine.Click(940, 690);
		Engine.Run(1f);
		Assert.Equal("TipDialog", GameState.GetActiveDialog().name);
		Assert.Equal("Helper|Try the guard first.", Finish());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASingleTimeDialogRunsOnceAndQuickClicksAreIgnored()
	{
		Start();
		Engine.Click(128, 384);
		Engine.Run(1f);
		Engine.Click(500, 300);
		Engine.Frame();
		Engine.Click(500, 300); // within 0.3 s of the click that finished the typing
		Engine.Run(0.5f);
		Assert.Equal("Hello", ActiveFrame);
		for (int i = 0; i < 2; i++) { Next(); Finish(); }
		Next();
		Assert.Equal(GameState.State.NEUTRAL, State);
		Engine.Click(128, 384);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CuttingALineShortRunsTheInterrupts()
	{
		Start();
		Engine.Click(320, 384);
		Engine.Run(1.5f);
		Assert.Equal("Talk", ActiveFrame); // the first starting frame whose conditions pass
		Engine.Click(500, 300);
		Engine.Run(0.5f);
		Assert.Equal("Cut", ActiveFrame);
		Finish();
		Next();
		Engine.Run(1f);
		Engine.Click(320, 384);
		Engine.Run(20f);
		Engine.Click(500, 300);
		Engine.Run(0.5f);
		Assert.Equal("Calm", ActiveFrame);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnUnknownTextIdShowsTheId()
	{
		TextManager.SetLanguage((int)TextManager.LANG.DE); // no German files
		Start();
		Engine.Click(704, 384);
		Engine.Run(6f);
		Assert.Equal((int)TextManager.LANG.DE, PlayerPrefs.GetInt(TextManager.languageVariable));
		foreach (string id in new[] { "option_german", "option_leave", "merchant", "merchant_offer" })
			Assert.Contains(id, Texts().Split('|'));
		Assert.Empty(Engine.Errors);
	}
}
