/*
 * Plays the street from the start through clicks and timed frames, checking that the game state
 * switches between neutral and dialog. It also checks that the door's and the stranger's dialogs
 * show their lines.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheStartLoadsTheLocationAndItsDialogsRunByClicks()
	{
		Start();
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Equal(Scenes.Street, GameState.GetCurBG().sceneName);
		Assert.Equal(3, Engine.Drawn.FindAll(d => d.kind == "button").Count);

		Engine.Click(281, 384);
		Assert.Equal(GameState.State.DIALOG, State);
		Engine.Run(3f);
		Engine.Click(500, 600);
		// One frame after the click is enough for the door's line to be on screen.
		Engine.Frame();
		Assert.Contains("The door is locked. |Someone| must have the key.", Texts());
		Engine.Run(0.5f);
		Engine.Click(500, 600);
		Engine.Run(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);

		Engine.Click(742, 384);
		Engine.Run(12f);
		Assert.Contains("The key to this door.|Nothing, thanks.", Texts());
		Engine.Click(800, 110);
		Engine.Run(15f);
		Assert.Contains("Suit yourself.", Texts());
		Assert.Empty(Engine.Errors);
	}
}
