using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests : GameTest
{
	// Screen points of the example: the street's parcel (a key a click), the inventory button (its exit
	// too), the grid's cells, the description's Pick Up and Inspect.
	static void ClickParcel() { Engine.Click(51, 154); Engine.Run(0.5f); }
	static void ClickInventory() { Engine.Click(980, 30); Engine.Run(0.5f); }
	static void ClickCell(int n) { Engine.Click(140 + n * 160, 140); Engine.Run(1f); }
	static void ClickPickUp() { Engine.Click(700, 420); Engine.Run(1f); }
	static void ClickInspect() { Engine.Click(400, 420); Engine.Run(0.6f); }

	static Engine.DrawItem Cell(int n)
	{
		return Engine.Drawn.Where(d => d.kind == "button" && d.rect.width == d.rect.height && d.rect.width > 70).ElementAt(n);
	}

	/// <summary>From the start: a key from the parcel, the photo from its tag, the photo's description.</summary>
	static void OpenPhoto()
	{
		Start();
		ClickParcel();
		ClickInventory();
		ClickCell(0);
		ClickPickUp();
		ClickCell(1);
	}

	[Fact]
	public void TheInventoryOpensShowsItsItemsScrollsAndCloses()
	{
		Start();
		ClickParcel();
		ClickParcel();
		Assert.Equal(Scenes.KeyItem, Items.Instance.GetItem(0).transform.root.name);

		Engine.Click(980, 30);
		Assert.Equal(GameState.State.INVENTORY, State);
		Engine.Frame();
		Assert.True(Engine.Drawn.Single(d => d.kind == "texture" && d.rect.width == 1024).rect.y < 0);
		Engine.Run(0.5f);
		Assert.Equal(102.4f, Cell(0).rect.y, 1);
		Assert.Equal("2", Texts());

		// one big cell a row: more than the panel holds, so a drag up scrolls it
		ScriptInventory.Instance.itemWidth = 0.5f;
		Engine.TouchBegin(500, 400);
		Engine.TouchMove(500, 300);
		Engine.TouchEnd();
		Assert.Equal(2.4f, Cell(0).rect.y, 1);

		ClickInventory();
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnItemsDescriptionShowsItsTextsAndPickUpAppliesAndLeaves()
	{
		OpenPhoto();
		Assert.Equal(GameState.State.DESC, State);
		Assert.Equal("Photo|A faded photo of this street.|Inspect", Texts());
		Assert.Contains(Engine.Drawn, d => d.texture == Items.Instance.GetItem(1).inventoryIcon);
		Engine.Click(960, 50);
		Engine.Run(1f);
		Assert.Equal(GameState.State.INVENTORY, State);

		// the key's Pick Up took the photo from its tag: with the photo held it is gone
		ClickCell(0);
		Assert.Equal("Brass key|An old brass key. A photo is tucked behind its tag.", Texts());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CloseUpsOpenRunTheirObjectsAndCloseWithTheirExitActions()
	{
		OpenPhoto();
		ItemCloseUp front = Items.Instance.GetItem(1).closeup;
		Engine.Click(400, 420);
		Assert.Equal(GameState.State.CLOSEUP, State);
		Assert.Equal(new Vector3(0, 0, -9), front.transform.position);
		Assert.Equal(0f, front.GetComponent<Renderer>().sharedMaterial.color.a);
		Engine.Run(0.6f);
		Assert.Equal("photo", front.GetComponent<Renderer>().sharedMaterial.name);
		Assert.True(GameObject.Find("Face") && GameObject.Find("Corner"));

		Engine.Click(358, 338);
		Assert.Equal(1, Var("door_known"));
		Engine.Click(800, 190);
		Assert.Equal(GameState.State.DESC, State);
		Assert.Equal(2, Var("Stage_number"));
		Engine.Run(0.5f);

		// the corner turns the photo over: a plot close-up that closes once the coin is taken
		ClickInspect();
		Engine.Click(727, 545);
		Assert.Equal("PhotoBack", GameState.GetCurCloseup().name);
		Engine.Run(0.6f);
		Engine.Click(635, 384);
		Engine.Frame();
		Assert.Equal(GameState.State.DESC, State);
		Assert.Null(Items.Instance.GetItem(1));

		// its conditions passed: the plot close-up does not open again
		Engine.Run(0.5f);
		ClickInspect();
		Engine.Click(727, 545);
		Assert.Same(front, GameState.GetCurCloseup());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuantitiesAddUpAndRunOutAndBadItemsOrQuantitiesAreRefused()
	{
		Engine.RegisterScene(Scenes.PhotoItem, () => { }); // its load gives no item
		Start();
		ScriptInventory.Instance.AddItem(1);
		GameObject go = new GameObject("Rules");
		var add = go.AddComponent<ScriptItemAdd>();
		var remove = go.AddComponent<ScriptItemRemove>();
		var check = go.AddComponent<ScriptItemCheck>();
		System.Func<int, int, bool, bool> has = (item, q, dont) =>
		{
			check.item = item; check.quantity = q;
			check.HowToCheck = dont ? ScriptItemCheck.CheckType.DontHaveItem : ScriptItemCheck.CheckType.HaveItem;
			return check.Check();
		};
		add.quantity = 2;
		add.ApplyCondition();
		Engine.Run(0.5f);
		add.quantity = 3;
		add.ApplyCondition();
		Assert.True(has(0, 5, false));
		Assert.False(has(0, 6, false));
		Assert.True(has(0, 6, true));
		remove.quantity = 2;
		remove.ApplyCondition();
		Assert.True(has(0, 3, false) && !has(0, 4, false));

		add.quantity = remove.quantity = 0;
		add.ApplyCondition();
		remove.ApplyCondition();
		add.quantity = remove.quantity = 1;
		foreach (int bad in new[] { -1, 2 })
		{
			add.item = remove.item = bad;
			add.ApplyCondition();
			remove.ApplyCondition();
			Assert.False(has(bad, 0, false) || has(bad, 0, true));
		}
		Engine.Run(0.5f);
		Assert.True(has(0, 3, false) && !has(0, 4, false) && has(1, 1, true));

		// taken away entirely: unloaded once the inventory is closed
		ClickInventory();
		remove.item = 0;
		remove.quantity = 3;
		remove.ApplyCondition();
		Assert.True(has(0, 0, true));
		Engine.Frame();
		Assert.NotNull(GameObject.Find(Scenes.KeyItem));
		ClickInventory();
		Assert.Null(GameObject.Find(Scenes.KeyItem));
		Assert.Empty(Engine.Errors);
	}
}
