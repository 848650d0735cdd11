/*
 * Cross-fades from the current background scene to a new location. ApplyCondition starts the Apply
 * coroutine, which waits for LevelLoader to prepare the location, sets CUTSCENE, saves the new
 * scene's layer colours and enables it at alpha 0. Update then raises layer alpha linearly over
 * time seconds. When useNewLocSpawn is set, it also pans and zooms the main camera towards the
 * spawn point's required position and ortho size. At the end it snaps the camera to those values,
 * restores the layer colours, and disables and unloads the old scene.
 */
using UnityEngine;
using System.Collections;

public class LocationFadeIn : ScriptConditionModify
{
	public bool useNewLocSpawn = false;
	public int spawnPt = 0;
	public string location = string.Empty;
	public float time = 1.0f;
	private ScriptSceneController _oldBG = null;
	private ScriptSceneController _newBG = null;
	
	private Vector3 _newPos = Vector3.zero;
	private float _newOSize = 10.0f;
	
	private float _alpha = 0;
	private float _time = 0;
	
	private float _dx = 0.0f;
	private float _dy = 0.0f;
	private float _dz = 0.0f;
	
	private bool _preloadingLevel = false;
	private bool _started = false;
	
	public override void ApplyCondition()
	{
		// An empty location name turns the whole call into a no-op.
		if (location.Length == 0)
		{
		    return;
		}
		ObjectActivationUtils.SetActive( gameObject, true );
		SoundManager.Instance.AddAmbients(null);
		StartCoroutine( Apply() );
	}
	
	private IEnumerator Apply()
	{	
		yield return StartCoroutine(LevelLoader.Instance.PrepareForLoading(location));
		GameState.SetState(GameState.State.CUTSCENE);
		
		_oldBG = GameState.GetCurBG();
		
		_newBG = LevelLoader.Instance.GetBG(location);
		
		// Without a background for the location, _started stays false, so Update never runs the
		// fade.
		if (_newBG == null)
			yield break;
		
		if ( useNewLocSpawn )
		{
			GameState.SetCurSpawnPt(spawnPt);
			_newPos = _newBG.GetRequiredCamPosition(spawnPt);
			_newOSize = _newBG.GetRequiredOrthoSize();
			
			if ( time > 0 )
			{
				// These are rates per second: camera x 0 to target x 10 over time 2 gives _dx 5;
				// when time is 0 or less they are not computed, and Update snaps at once.
				_dx = (_newPos.x - Camera.main.transform.position.x) / time;
				_dy = (_newPos.y - Camera.main.transform.position.y) / time;
				_dz = (_newOSize - Camera.main.orthographicSize) / time;
			}
		}
		
		SaveColors();
		
		_alpha = 0;
		if (_newBG != null && _newBG.layers != null)
		{
			for( int i=0; i<_newBG.layers.Length; ++i )
				_newBG.layers[i].SetAlpha(_alpha);
		}
		_newBG.EnableElement( true );
		// At this point, new scene is enabled, but doesn't display anything until
		// such time as _newBG.layers[i].SetAlpha(...) is called
		
		_time = Time.time;
		_started = true;
	}
	
	void Update()
	{
		if (_preloadingLevel)
			return;
		
		if (!_started)
			return;
	  	if (Time.time - _time < time)
	  	{
	  		_alpha = (Time.time - _time) / time;
	  		if (_newBG != null && _newBG.layers != null)
			{
		  		for( int i=0; i<_newBG.layers.Length; ++i )
					_newBG.layers[i].SetAlpha(_alpha);
			}
			
			if ( useNewLocSpawn )
			{
				Camera.main.transform.Translate( _dx*Time.deltaTime, _dy*Time.deltaTime, 0 );
				Camera.main.orthographicSize += _dz*Time.deltaTime;
			}
	  	}
	  	else
	  	{
	  		_started = false;
	  		
			ObjectActivationUtils.SetActive( gameObject, false );
			if ( useNewLocSpawn )
			{
				// Translating by the remaining difference lands on the target for an unrotated
				// camera, removing the drift built up by per-frame steps, because Translate moves
				// in local space.
				Camera.main.transform.Translate( _newPos.x - Camera.main.transform.position.x,
											_newPos.y - Camera.main.transform.position.y, 0);
				Camera.main.orthographicSize = _newOSize;
			}
			LoadColors();
	  		
			if (_oldBG != null) 
			{
				_oldBG.EnableElement(false);
				LevelLoader.Instance.UnloadLevel(_oldBG.sceneName);
			}
	  	}
	}
	
	public void Preload()
	{
		ObjectActivationUtils.SetActive( gameObject, true );
		if (location.Length > 0)
			StartCoroutine( Preloader() );
	}
	
	IEnumerator Preloader()
	{
		yield break;
	}

	void SaveColors()
	{
		if (_newBG != null && _newBG.layers != null)	
			for( int i=0; i<_newBG.layers.Length; ++i )					
				_newBG.layers[i].SaveColors();
	}
	
	void LoadColors()
	{
		if (_newBG != null && _newBG.layers != null)	
			for( int i=0; i<_newBG.layers.Length; ++i )					
				_newBG.layers[i].RestoreColors();
	}
};
