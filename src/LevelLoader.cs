/*
 * Loads game locations additively into the running scene and tracks them in a name-to-Level
 * dictionary. An entry whose bg is null marks a load still in progress: PreAddLevel reserves it
 * and AddLevel completes it. LoadLevel is the foreground path; it switches GameState to LOADING so
 * OnGUI draws a progress bar fed by the loader operation, then restores the state it found.
 * LoadLevelAsync is the quiet background path used by Preloader, which drains a queue one location
 * at a time and waits out cutscenes and loading; AddToPreload fills that queue. AddToPreload and
 * UnloadLevel drop locations the current one no longer needs by destroying their root objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour {
	#region Singleton
	private static LevelLoader _inst;
	
	public static LevelLoader Instance {
		get {
			// Lazily finds the object tagged StartingState, creating it if absent, and reuses its
			// LevelLoader or adds one. On an active object AddComponent runs Awake at once, so the
			// queue and dictionary exist before any caller uses them.
			if (!_inst) {
				GameObject o = GameObject.FindGameObjectWithTag("StartingState");
				if (o == null) {
					o = new GameObject();
					o.tag = "StartingState";
				}
				_inst = o.GetComponent<LevelLoader>();
				if (_inst == null)
					_inst = o.AddComponent(typeof(LevelLoader)) as LevelLoader;
			}
			
			return _inst;
		}
	}
	#endregion

	//subclass that represents a loaded level
	public class Level
	{
		//-all locs exist in root of the scene
		//  -locs designed to be only "locked-in", top ones, have parents with colliders
		//  -locs not designed to be "locked-in" only have direct childs with renderers and scripts
		//  -locs that need to have no scripts executed (not reached yet) have the scene element disabled
		public ScriptSceneController bg;
		public ScriptSceneController parentBG;

		public Level()
		{
			bg = null;
			parentBG = null;
		}

		public Level(ScriptSceneController b, ScriptSceneController p)
		{
			bg = b;
			parentBG = p;
		}
	};

	//-preloader queue of locations to load
	Queue<string> _loadQueue = null;

	//-loaded scenes in memory
	Dictionary<string, Level> _loaded = null;

	//-loader frame
	ScriptSceneController _loadersBG = null;

	//-current loader
	Coroutine _currentLoader;
	bool _stopPreloader;
	bool _preloaderRunning;

	//FUNCTIONS
	public IEnumerator LoadLevel(string name, bool activateOnLoad) {
		// The state found here is restored on both exits below. When PrepareForLoading is the
		// caller, that state is already LOADING.
		GameState.State prevState = GameState.Instance.state;
		GameState.SetState(GameState.State.LOADING);

		//-disallow loading during fade!
		ScriptInventory inv = Camera.main.GetComponent<ScriptInventory>();
		if (inv != null)
			while (inv.IsLoadingItems())
				yield return null;

		if (name.Length == 0) {
			//manage quit from game menu
			GameState.SetState(prevState);
			yield break;
		}
		
		print ("LL : Started loading level " + name);

		// Reserving the name with a null bg marks the load as in progress for GetBG,
		// PrepareForLoading and AddToPreload. Dictionary.Add throws if the name is already
		// tracked, so one location is never loaded twice at once.
		PreAddLevel(name, _loadersBG);

		yield return null;

		// Kept in the loader field so OnGUI can show its progress while the state is LOADING; it
		// is cleared once the level is registered.
		loader = Application.LoadLevelAdditiveAsync(name);
		yield return loader;

		print ("LL : Loaded level " + name);
		yield return null;

		// AddLevel dereferences the controller GameState last recorded, so the new scene must have
		// registered one by this point.
		AddLevel(GameState.GetLastLoadedLoc(), name);

		loader = null;
		GameState.SetState(prevState);

		if (activateOnLoad) {
			print (GameState.GetLastLoadedLoc() + " / " + GameState.GetLastLoadedLocName());
			if (GameState.GetLastLoadedLoc() != null) {
				GameState.GetLastLoadedLoc().sceneName = name;
				GameState.GetLastLoadedLoc().EnableElement(true);
			} else {
				print ("Last loaded loc hasn't been registered yet");
			}
			yield break;
		}

		yield break;
	}

	/// <summary>
	/// Background variant with no state change and no loader field, so OnGUI shows no progress for
	/// it; the load time is logged instead.
	/// </summary>
	public IEnumerator LoadLevelAsync(string name) {
		//-disallow loading during fade!
		ScriptInventory inv = Camera.main.GetComponent<ScriptInventory>();
		if (inv != null)
			while (inv.IsLoadingItems())
				yield return null;

		if (name.Length == 0 || _loaded.ContainsKey(name)) {
			yield break;
		}

		PreAddLevel(name, _loadersBG);

		print ("LL : Started loading level in background " + name);

		float t = Time.time;
		yield return Application.LoadLevelAdditiveAsync(name);
		print ("LL : Loading of " + name + " took " + (Time.time - t) + " seconds");
		yield return null;

		AddLevel(GameState.GetLastLoadedLoc(), name);
		GameState.GetLastLoadedLoc().sceneName = name;
		yield break;
	}

	void PreAddLevel(string name, ScriptSceneController parent) {
		_loaded.Add(name, new Level(null, parent));
	}
	
	void AddLevel(ScriptSceneController sc, string name) {
		_loaded[name].bg = sc;
		sc.sceneName = name;
	}

	/// <summary>
	/// Prunes, then queues: every fully loaded location that is neither the caller's own scene nor listed
	/// in s is destroyed and forgotten. Example: with A as the caller, B and C loaded, D still
	/// loading and s = {B}, only C is removed. The keys are copied first because removing from a
	/// Dictionary while enumerating it throws. The listed locations not loaded, loading or queued
	/// yet are then queued, and Preloader is started unless it is already running.
	/// </summary>
	public void AddToPreload(string[] s, ScriptSceneController caller) {
		//-remove scenes that won't be needed when new system inserts theirs!
		List<string> ls = new List<string>(_loaded.Keys);
		foreach (string i in ls)
		{
			if (caller.sceneName == i) continue; //this is cur, created by player

			if (_loaded[i].bg == null) continue; //apparently player is still loading it

			int j; for (j = 0; j < s.Length; ++j)
			{
				if (s[j] == i) break;
			}

			if (j == s.Length)
			{
				print ("LL : Removing location " + i + " because the new location doesn't require it!");

				ScriptSceneController sc = _loaded[i].bg;
				if (sc != null) {
					Destroy(sc.transform.root.gameObject);
				}
				_loaded.Remove(i);
			}
		}

		for (int j = 0; j < s.Length; ++j)
		{
			if (!_loaded.ContainsKey(s[j]) && !_loadQueue.Contains(s[j])) _loadQueue.Enqueue(s[j]);
		}
		if (_loadQueue.Count > 0 && !_preloaderRunning)
		{
			_preloaderRunning = true;
			StartCoroutine(Preloader());
		}
	}

	/// <summary>
	/// Starts the next load only after the previous coroutine finishes, and exits when the queue is
	/// empty or _stopPreloader is set. The state is polled every 2 seconds while it is CUTSCENE or
	/// LOADING.
	/// </summary>
	IEnumerator Preloader() {
		print ("LL : Preloader activated.");

		//while _queue not empty sleep
		while (_loadQueue.Count > 0 && !_stopPreloader)
		{
			//-wait till cutscene ends
			//-make sure player doesn't experience lags during cutscene (quite the opposite)
			while (GameState.Instance.state == GameState.State.CUTSCENE
				|| GameState.Instance.state == GameState.State.LOADING)
			{
				print ("LL : Preloader is waiting for the cutscene to end.");
				yield return new WaitForSeconds(2);
			}

			print ("LL : Preloader processing " + _loadQueue.Peek());

			//process _queue
			yield return _currentLoader = StartCoroutine(LoadLevelAsync(_loadQueue.Dequeue()));
		}

		_preloaderRunning = false;
		print ("LL : Preloader finished working.");

		yield break;
	}

	//returns the BG of a desired locloaded in the backround
	public ScriptSceneController GetBG(string s)
	{
		if (_loaded.ContainsKey(s)) {
			return _loaded[s].bg;
		}
		return null;
	}

	/// <summary>
	/// Makes sure s is loaded without activating it. LOADING is set first and never restored here,
	/// because LoadLevel restores the LOADING state it finds, so the caller must move the state on
	/// afterwards.
	/// </summary>
	public IEnumerator PrepareForLoading(string s)
	{
		GameState.SetState(GameState.State.LOADING);

		if (_loaded.ContainsKey(s) && _loaded[s].bg != null) {
			print ("LL : The scene has been preloaded before.");
			yield break;
		}

		if (_loaded.ContainsKey(s) && _loaded[s].bg == null) {
			print ("LL : Loading process hasn't been finished. HOW COULD THAT HAPPEN?!");
			yield break;
		}

		if (!_loaded.ContainsKey(s)) {
			print ("LL : loading the scene from Preparer");

			yield return StartCoroutine(LoadLevel(s, false));
		}

		print ("LL : Location has been prepared for extraction!");

		yield break;
	}

	/// <summary>
	/// Returns without action when s is untracked or still loading, when the current location has no
	/// preload list, or when that list names s. Otherwise the root is destroyed and the entry removed.
	/// </summary>
	public void UnloadLevel(string s)
	{
		if (!_loaded.ContainsKey(s) || _loaded[s].bg == null)
			return;

		ScriptSceneController p = GameState.GetCurBG();
		if (p == null || p.locationsToPreload == null || p.locationsToPreload.locs == null)
			return;

		//-don't unload the scene we'll load/are loading now!
		for (int i = 0; i < p.locationsToPreload.locs.Length; ++i)
		{
			if (p.locationsToPreload.locs[i].locationName == s)
				return;
		}

		print ("LL : Removing location " + s + " after locFadeIn.");

		ScriptSceneController sc = _loaded[s].bg;
		if (sc != null) {
			Destroy(sc.transform.root.gameObject);
		}
		_loaded.Remove(s);
	}

	void Awake()
	{
		ObjectActivationUtils.SetActive(gameObject, true);

		Application.backgroundLoadingPriority = ThreadPriority.Low;
		//-init preload queue
		_loadQueue = new Queue<string>();
		_loaded = new Dictionary<string, Level>();
	}

	/// <summary>
	/// Set only by LoadLevel during its additive load; while it is null OnGUI draws zero progress.
	/// </summary>
	AsyncOperation loader = null;

	void OnGUI()
	{
		if (GameState.Instance.state == GameState.State.LOADING)
		{
			LoadingGUI.Instance.DrawLoadingIndicator((loader != null) ? loader.progress : 0.0f);
		}
	}
}
