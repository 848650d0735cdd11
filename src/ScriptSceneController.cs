/*
 * A location's background. It sits on the child of the location's LocationParams root, tagged
 * "Background", with a BoxCollider the size of the background; its ScriptLayer children hold the
 * location's ScriptInteractiveObjects. Switched on, it becomes the current location: it places the
 * camera (outside a cutscene), shows its layers and the objects whose conditions pass, gives the
 * interface back unless it disables it, hands SoundManager its ambients and music, and has
 * LevelLoader preload the locations it lists (outside a cutscene). A click on the background goes
 * to the interactive object under the mouse.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class ScriptSceneController : Switchable
{
	///<summary>Scene the location was loaded from, set by LevelLoader.</summary>
	[HideInInspector]
	public string sceneName = string.Empty;
	///<summary>While on, the location keeps the inventory, hints, menu, NPC helper and phone off.</summary>
	public bool disablesInterface = false;
	///<summary>Where the camera enters the location, picked by GameState.GetCurSpawnPt().</summary>
	public Transform[] spawnPoints;
	///<summary>Orthographic size of the camera in this location.</summary>
	public float orthoSize = 10.0f;
	///<summary>Found among the children when left empty.</summary>
	public ScriptLayer[] layers;
	public AmbientWithAddons[] ambients;
	public SoundContainerRandom music;
	public bool musicFadeOnLoop = true;
	///<summary>Locations loaded in the background while this one is on.</summary>
	public PreloadList locationsToPreload;

	private BoxCollider _collider;
	///<summary>Interactive objects that are direct children of the layers.</summary>
	private List<ScriptInteractiveObject> _interactives;

	private void Awake()
	{
		_collider = GetComponent<BoxCollider>();

		if (layers == null || layers.Length == 0)
		{
			List<ScriptLayer> found = new List<ScriptLayer>();
			for (int i = 0; i < transform.childCount; ++i)
			{
				ScriptLayer layer = transform.GetChild(i).GetComponent<ScriptLayer>();
				if (layer != null)
				{
					found.Add(layer);
				}
			}
			layers = found.ToArray();
		}

		_interactives = new List<ScriptInteractiveObject>();
		for (int i = 0; i < layers.Length; ++i)
		{
			if (layers[i] == null)
			{
				continue;
			}
			for (int j = 0; j < layers[i].transform.childCount; ++j)
			{
				ScriptInteractiveObject io = layers[i].transform.GetChild(j).GetComponent<ScriptInteractiveObject>();
				if (io != null)
				{
					_interactives.Add(io);
				}
			}
		}
	}

	public override bool EnableElement(bool bEnable)
	{
		if (!bEnable)
		{
			if (_interactives != null)
			{
				for (int i = 0; i < _interactives.Count; ++i)
				{
					if (_interactives[i] != null && _interactives[i].gameObject.activeSelf)
					{
						_interactives[i].EnableElement(false);
					}
				}
			}
			EnableLayers(false);
			ObjectActivationUtils.SetActive(gameObject, false);
			return true;
		}

		ObjectActivationUtils.SetActive(gameObject, true);
		GameState.SetCurBG(this);
		// A LocationFadeIn switches its location on in a cutscene, moves the camera itself and keeps the
		// old location until its fade ends; the cutscene's end switches the location on again.
		bool inCutscene = GameState.Instance.state == GameState.State.CUTSCENE;
		if (!inCutscene)
		{
			PlaceCamera();
		}

		EnableLayers(true);
		for (int i = 0; i < _interactives.Count; ++i)
		{
			if (_interactives[i] != null)
			{
				_interactives[i].EnableElement(true);
			}
		}

		EnableInterface(!disablesInterface);

		SoundManager.Instance.AddAmbients((ambients != null && ambients.Length > 0) ? ambients : null);
		if (music != null && music.clips != null && music.clips.Length > 0)
		{
			SoundManager.Instance.AddBGTrack(music, musicFadeOnLoop);
		}

		if (!inCutscene && locationsToPreload != null && locationsToPreload.locs != null)
		{
			List<string> names = new List<string>();
			for (int i = 0; i < locationsToPreload.locs.Length; ++i)
			{
				LocationToPreload loc = locationsToPreload.locs[i];
				if (loc != null && !string.IsNullOrEmpty(loc.locationName) && (loc.condition == null || loc.condition.Check()))
				{
					names.Add(loc.locationName);
				}
			}
			LevelLoader.Instance.AddToPreload(names.ToArray(), this);
		}
		return true;
	}

	///<returns>Camera position for the spawn point, at the camera's depth; the background's centre for an unknown spawn point.</returns>
	public Vector3 GetRequiredCamPosition(int spawnPoint)
	{
		Vector3 pos = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
		Vector3 target = transform.position;
		if (spawnPoints != null && spawnPoint >= 0 && spawnPoint < spawnPoints.Length && spawnPoints[spawnPoint] != null)
		{
			target = spawnPoints[spawnPoint].position;
		}
		pos.x = target.x;
		pos.y = target.y;
		return pos;
	}

	public float GetRequiredOrthoSize()
	{
		return orthoSize;
	}

	public BoxCollider GetCollider()
	{
		return _collider;
	}

	private void Update()
	{
		if (PhantomActive) return;
		// Interactive objects switch themselves off when their conditions fail; show those whose
		// conditions have come to pass since.
		for (int i = 0; i < _interactives.Count; ++i)
		{
			if (_interactives[i] != null && !_interactives[i].gameObject.activeSelf && _interactives[i].ConditionsMet())
			{
				_interactives[i].EnableElement(true);
			}
		}
	}

	private void OnMouseUp()
	{
		if (PhantomActive) return;
		if (GameState.Instance.state != GameState.State.NEUTRAL) return;
		Camera cam = Camera.main;
		if (cam == null) return;

		Vector3 ms = Input.mousePosition;
		ms.z = transform.position.z - cam.transform.position.z;
		Ray ray = cam.ScreenPointToRay(ms);

		// Their colliders stay off, so that the background gets the click; each is on only for the test.
		ScriptInteractiveObject clicked = null;
		for (int i = 0; i < _interactives.Count; ++i)
		{
			ScriptInteractiveObject io = _interactives[i];
			if (io == null || !io.gameObject.activeInHierarchy || io.PhantomActive)
			{
				continue;
			}
			BoxCollider bc = io.GetCollider();
			if (bc)
			{
				bc.enabled = true;
				RaycastHit hit;
				if (bc.Raycast(ray, out hit, Mathf.Infinity))
				{
					if (clicked == null || io.IsCloserToCam(clicked) || clicked.colliderPriority < io.colliderPriority)
					{
						clicked = io;
					}
				}
				bc.enabled = false;
			}
		}
		if (clicked != null) clicked.SendMessage("OnMouseDown");
	}

	void EnableLayers(bool bEnable)
	{
		if (layers == null) return;
		for (int i = 0; i < layers.Length; ++i)
		{
			if (layers[i] != null)
			{
				layers[i].EnableElement(bEnable);
			}
		}
	}

	void PlaceCamera()
	{
		Camera cam = Camera.main;
		if (cam == null) return;
		Vector3 pos = SaveManager.isLoading ? SaveManager.GetLoadedPos() : GetRequiredCamPosition(GameState.GetCurSpawnPt());
		Vector3 camPos = cam.transform.position;
		camPos.x = pos.x;
		camPos.y = pos.y;
		cam.transform.position = camPos;
		cam.orthographicSize = GetRequiredOrthoSize();
	}

	///<summary>ScriptSceneStarter and location changes turn the interface off; it comes back with a location that allows it.</summary>
	void EnableInterface(bool bEnable)
	{
		if (ScriptInventory.Instance != null) ScriptInventory.Instance.enabled = bEnable;
		if (ObjectHint.Instance != null) ObjectHint.Instance.enabled = bEnable;
		if (InGameMenu.Instance != null) InGameMenu.Instance.enabled = bEnable;
		if (NPCHelper.Instance != null) NPCHelper.Instance.EnableElement(bEnable);
	}
}
