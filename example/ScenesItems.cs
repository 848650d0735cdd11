// The example's items: each lives in a scene of its own (Items.itemList[i].sceneName), loaded when it
// first enters the inventory: an InventoryObjectHolder at the root with its ScriptInventoryObject,
// the item's description, and its close-ups. On the street, a parcel hands out keys.
using UnityEngine;

public static partial class Scenes
{
	public const string KeyItem = "item_key";
	public const string PhotoItem = "item_photo";

	static void RegisterItems()
	{
		Engine.RegisterScene(KeyItem, BuildKey);
		Engine.RegisterScene(PhotoItem, BuildPhoto);
	}

	/// <summary>Where the item description's parts sit on its panel (the core scene's BottomDialogBlueDefaultParams).</summary>
	public static void DescriptionLayout(BottomDialogBlueDefaultParams p)
	{
		p.descExitArea = new Rect(0.9f, 0.05f, 0.08f, 0.12f);
		p.descNameArea = new Rect(0.3f, 0.05f, 0.4f, 0.1f);
		p.descTextArea = new Rect(0.3f, 0.2f, 0.6f, 0.5f);
		p.descIconArea = new Rect(0.05f, 0.2f, 0.2f, 0.4f);
		p.descInspectArea = new Rect(0.3f, 0.75f, 0, 0.15f);
		p.descTakeArea = new Rect(0.6f, 0.75f, 0, 0.15f);
		p.descInspectTextArea = p.descTakeTextArea = new Rect(0, 0, 1, 1);
	}

	/// <summary>On the street: each click on the parcel gives one more key.</summary>
	public static void Parcel(ScriptLayer layer)
	{
		ScriptInteractiveObject parcel = Interactive(layer, "Parcel", new Vector3(-6, 3, -1));
		parcel.GetComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
		ScriptNextDialogFrame give = Next(parcel.transform, "Give key");
		give.effect = Add<ScriptItemAdd>(give.gameObject, a => a.item = 0);
		parcel.actions = new ScriptNextBase[] { give };
	}

	// ---- item scenes ----

	/// <summary>An item's scene: the holder at the root, the item under it, its description text off until opened.</summary>
	static ScriptInventoryObject Item(string scene, int id, string textId)
	{
		GameObject root = Obj(scene);
		Add<InventoryObjectHolder>(root);
		var item = Add<ScriptInventoryObject>(Obj(textId, root.transform), i => i.id = id);
		GameObject text = Obj("Description", item.transform);
		Add<ScriptDescriptionTextBox>(text, t => { t.objectName = textId + "_name"; t.Text = textId + "_text"; t.TextSource = ScriptDialogBaseChildTextItem.Source.RetrieveByID; });
		text.SetActive(false);
		return item;
	}

	/// <summary>A close-up, off until shown. MeshCollider is hit-tested as the box of its transform, so a
	/// frame scaled to the picture's size stands for its mesh.</summary>
	static ItemCloseUp CloseUp(Transform parent, string name, string image)
	{
		GameObject frame = Obj(name + " Frame", parent);
		GameObject go = Obj(name, frame.transform);
		frame.transform.localScale = new Vector3(16, 12, 1);
		var cu = Add<ItemCloseUp>(go, c => c.image = new Material { name = image });
		go.SetActive(false);
		return cu;
	}

	/// <summary>An object of a close-up (local units: the close-up spans -0.5 to 0.5), off until the close-up has appeared.</summary>
	static ScriptInteractiveObject CloseUpObject(ItemCloseUp cu, string name, float x, float y, params ScriptNextBase[] actions)
	{
		GameObject go = Obj(name, cu.transform, null, new Vector3(x, y, 0));
		go.transform.localScale = Vector3.one;
		Add<BoxCollider>(go).size = new Vector3(0.3f, 0.3f, 0.1f);
		go.SetActive(false);
		return Add<ScriptInteractiveObject>(go, o => o.actions = actions);
	}

	/// <summary>A step that applies a modifier of its own.</summary>
	static ScriptNextDialogFrame Effect<T>(Transform parent, string name, System.Action<T> init) where T : ScriptConditionModify
	{
		ScriptNextDialogFrame step = Next(parent, name);
		step.effect = Add<T>(step.gameObject, init);
		return step;
	}

	/// <summary>The key: its Pick Up takes the photo from its tag while the photo is not held.</summary>
	public static void BuildKey()
	{
		ScriptInventoryObject key = Item(KeyItem, 0, "key");
		var take = Add<ScriptItemAdd>(Obj("Take photo", key.transform.parent), a => a.item = 1);
		Gate<ScriptItemCheck>(take.transform, c => { c.item = 1; c.quantity = 1; c.HowToCheck = ScriptItemCheck.CheckType.DontHaveItem; });
		key.actionOnPickup = take;
	}

	/// <summary>The photo: Inspect shows it close up, with a face and a corner; the corner turns it over
	/// (a plot close-up that closes once the coin behind it is taken, and throws the photo away).</summary>
	public static void BuildPhoto()
	{
		ScriptInventoryObject photo = Item(PhotoItem, 1, "photo");
		Transform root = photo.transform.parent;

		ItemCloseUp back = CloseUp(root, "PhotoBack", "photo_back");
		back.plotCloseUp = true;
		back.plotConditions = new ScriptConditionCheck[] { Gate<ScriptConditionCheckVariableDigit>(back.transform, c =>
		{
			c.VariableToCheck = "gold"; c.VariableComparedTo = 1; c.VariableCompareType = ScriptConditionCheckVariableDigit.CheckType.ValueGreaterOrEqual;
		}) };
		back.plotActionsOnExit = new[] { Effect<ScriptItemRemove>(back.transform, "Throw away", r => r.item = 1) };
		ScriptInteractiveObject coin = CloseUpObject(back, "Coin", 0.2f, 0);
		coin.actions = new ScriptNextBase[] { Effect<ScriptConditionSet>(coin.transform, "Take coin", s => { s.Variable = "gold"; s.Relative = true; s.Value = 1; }) };

		ItemCloseUp front = CloseUp(root, "PhotoCloseUp", "photo");
		photo.closeup = front;
		ScriptInteractiveObject face = CloseUpObject(front, "Face", -0.25f, 0.1f);
		face.actions = new ScriptNextBase[] { Effect<ScriptConditionSet>(face.transform, "Know janitor", s => { s.Variable = "door_known"; s.Value = 1; }) };
		ScriptInteractiveObject corner = CloseUpObject(front, "Corner", 0.35f, -0.35f);
		corner.actions = new ScriptNextBase[] { Next(corner.transform, "Turn over", n => n.itemToShow = back) };
		// Leaving: the next stage once the janitor is known, else the first.
		ScriptNextDialogFrame known = Effect<ScriptConditionSet>(front.transform, "Stage 2", s => { s.Variable = "Stage_number"; s.Value = 2; });
		Gate<ScriptConditionCheckVariableDigit>(known.transform, c => { c.VariableToCheck = "door_known"; c.VariableComparedTo = 1; });
		front.actionsOnExit = new[] { known, Effect<ScriptConditionSet>(front.transform, "Stage 1", s => { s.Variable = "Stage_number"; s.Value = 1; }) };
	}
}
