/*
 * Mixes the game's audio from one component on the main camera: a small pool of one-shot sources,
 * two music sources that crossfade, sets of ambient players swapped old-for-new, and two single
 * looping ambient sources for phone and frame sounds. Public methods only set clips, target
 * volumes and per-second deltas. Update applies those deltas each frame and, when a fade reaches
 * its end, stops, releases, promotes or restarts the source. Awake must run before any public
 * method, because the methods use the sources Awake creates. PauseAll sets a flag that makes
 * Update do nothing until UnpauseAll clears it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class SoundManager : MonoBehaviour {

	public enum SoundEventType
	{
		ONESHOT,
		AMBIENT,
		AMBIENTADDON,
		MUSIC,
	}
	/// <summary>
	/// Indexed by (int)SoundEventType, so the order must match the enum: ONESHOT gets 3 and MUSIC
	/// gets 0, which is Unity's most important AudioSource priority.
	/// </summary>
	public static readonly int[] SoundPriorities = {3, 2, 1, 0}; 

	#region consts
	public const float minVolume = (0.0f);
	public const float maxVolume = (1.0f);
	/// <summary>
	/// Seconds for every fade; deltas are volume per second, so a target of 0.8 fades in at 0.8 / 2
	/// = 0.4 per second.
	/// </summary>
	public const float fadeTime = (2.0f);
	/// <summary>
	/// Size of the one-shot pool; when all slots are busy, PlayOneShot with player -1 reuses slot
	/// 0.
	/// </summary>
	private const int ONESHOT_CNT = 3;
	#endregion

	private System.Random _rnd = null;

	#region one-shot

	/// <summary>
	/// While true, Update returns at once, so no fade, swap or loop logic advances.
	/// </summary>
	private bool _allPaused;

	private AudioSource[] _oneshots;

	#region save for musics
	private AudioSource _mainMusic;

	private AudioSource _secondMusic;
	
	/// <summary>
	/// True: main music fades out near the clip end and fades back in after the delay. False: the
	/// clip plays to its end, then restarts at once or after a delay.
	/// </summary>
	private bool _fadeOnLoop = true;

	private SoundDelay _bgDelay;

	/// <summary>
	/// Time.time when a background delay began; 0 means no delay is pending, and the code tests it
	/// with Mathf.Approximately.
	/// </summary>
	private float _bgDelayStart;

	#endregion

	#region save for BG

	#region fade
	
	/// <summary>
	/// Volume change per second applied to _mainMusic in Update; 0 means no fade, and the sign
	/// gives the direction.
	/// </summary>
	private float _mainDelta;

	private float _secondDelta;

	/// <summary>
	/// Target fraction of maxVolume for the main source: container volume times track volume.
	/// </summary>
	private float _mainVolume = 1.0f;
	
	private float _secondVolume = 1.0f;

	/// <summary>
	/// Set while main music fades out for good; at silence the source is stopped, or the second
	/// source is promoted through PopBGTrack.
	/// </summary>
	private bool _fadeMain;

	private bool _fadeSecond;

	#endregion fade
	#endregion
	#region save for ambient
	
	/// <summary>
	/// Players fading in while _mainAmbient fades out; MoveNewToMain promotes them once every main
	/// player is silent.
	/// </summary>
	private AmbientPlayer[] _newAmbient;

	private AmbientPlayer[] _mainAmbient;

	/// <summary>
	/// True while the main ambients are faded out because music is playing; cleared once both music
	/// clips are empty.
	/// </summary>
	private bool _ambientFade;

	#endregion
	#region save for phone
	
	private AudioSource _phoneAmbient;

	private float _phoneDelta;

	private float _phoneVolume = 1.0f;
	
	#endregion
	#region save for frame

	/// <summary>
	/// Track queued to replace the frame clip once the current one fades to silence; null means
	/// that fade ends in a stop.
	/// </summary>
	private AudioTrack _frameClip;
	
	private AudioSource _frameAmbient;

	private float _frameDelta;

	/// <summary>
	/// Container volume stored alongside _frameClip and multiplied with the track volume when the
	/// switch happens.
	/// </summary>
	private float _frameClipVol = 1.0f;

	private float _frameVolume = 1.0f;

	#endregion
	#endregion ONE SHOT

	#region SINGLETON
	public static SoundManager Instance {
		get {
			// Destroyed Unity objects compare as false, so a destroyed instance is rebuilt.
			// Without a camera, a new object tagged MainCamera hosts it, and RequireComponent adds
			// the AudioListener.
			if( !_inst ) {
				var cam = Camera.main;
				var parent = cam ? cam.gameObject : null;
				if( !parent ) {
					parent = new GameObject();
					parent.tag = "MainCamera";
				}
				
				_inst = parent.GetComponent<SoundManager>();
				if( !_inst )
					_inst = parent.AddComponent<SoundManager>();
			}
			
			return _inst;
		}
	}
	
	private static SoundManager _inst;
	#endregion

	#region Unity events
	private void Awake() {
		_rnd = new System.Random();
		// Every source lives on this object and is fully 3D. The music sources do not loop,
		// because Update handles looping together with fades and delays.
		_oneshots = new AudioSource[ONESHOT_CNT];
		for( int i = 0; i < ONESHOT_CNT; i++ ) {
			_oneshots[i] = gameObject.AddComponent<AudioSource>();
			_oneshots[i].clip = null;
			_oneshots[i].dopplerLevel = 0.0f;
			_oneshots[i].loop = false;
			_oneshots[i].spatialBlend = 1.0f;
			_oneshots[i].playOnAwake = false;
			_oneshots[i].priority = SoundPriorities[(int)SoundEventType.ONESHOT];
		}
		_mainMusic = gameObject.AddComponent<AudioSource>();
		_mainMusic.clip = null;
		_mainMusic.dopplerLevel = 0.0f;
		_mainMusic.loop = false;
		_mainMusic.spatialBlend = 1.0f;
		_mainMusic.playOnAwake = false;
		_mainMusic.priority = SoundPriorities[(int)SoundEventType.MUSIC];
		_mainMusic.rolloffMode = AudioRolloffMode.Linear;
		_mainMusic.spread = 0.0f;
		
		_secondMusic = gameObject.AddComponent<AudioSource>();
		_secondMusic.clip = null;
		_secondMusic.dopplerLevel = 0.0f;
		_secondMusic.loop = false;
		_secondMusic.spatialBlend = 1.0f;
		_secondMusic.playOnAwake = false;
		_secondMusic.priority = SoundPriorities[(int)SoundEventType.MUSIC];
		_secondMusic.rolloffMode = AudioRolloffMode.Linear;
		_secondMusic.spread = 0.0f;
		
		_phoneAmbient = gameObject.AddComponent<AudioSource>();
		_phoneAmbient.clip = null;
		_phoneAmbient.dopplerLevel = 0.0f;
		// The phone and frame sources loop on their own; only their volumes are faded.
		_phoneAmbient.loop = true;
		_phoneAmbient.spatialBlend = 1.0f;
		_phoneAmbient.playOnAwake = false;
		_phoneAmbient.priority = SoundPriorities[(int)SoundEventType.AMBIENT];
		_phoneAmbient.rolloffMode = AudioRolloffMode.Linear;
		_phoneAmbient.spread = 0.0f;
		
		_frameAmbient = gameObject.AddComponent<AudioSource>();
		_frameAmbient.clip = null;
		_frameAmbient.dopplerLevel = 0.0f;
		_frameAmbient.loop = true;
		_frameAmbient.spatialBlend = 1.0f;
		_frameAmbient.playOnAwake = false;
		_frameAmbient.priority = SoundPriorities[(int)SoundEventType.AMBIENT];
		_frameAmbient.rolloffMode = AudioRolloffMode.Linear;
		_frameAmbient.spread = 0.0f;
	}
	
	private void Update() {
		if( _allPaused ) {
			return;
		}
		
		// Clears the clips of finished one-shots, so the free-slot search in PlayOneShot treats
		// those slots as available again.
		for( int i = 0; i < ONESHOT_CNT; i++ ) {
			if( _oneshots[i].clip != null && !_oneshots[i].isPlaying )
				_oneshots[i].clip = null;
		}

		if (_newAmbient != null)
		{
			for (int i = 0; i < _newAmbient.Length; i++)
				_newAmbient[i].Update();
		}

		if (_mainAmbient !=null)
		{
			for (int i = 0; i < _mainAmbient.Length; i++)
				_mainAmbient[i].Update();

			// True only when every main player reports silent; an empty main array also counts as
			// silent.
			bool go_to_new = true;
			for (int i = 0; i < _mainAmbient.Length && go_to_new; i++)
				go_to_new =  _mainAmbient[i].IsSilent();

			if (go_to_new)
			{
				// Swaps in waiting new players. With none waiting, silent main players are
				// discarded and _mainAmbient becomes null, unless they were silenced for music and
				// may return.
				if (_newAmbient != null || !_ambientFade)
				{
					MoveNewToMain();
				}
			}
		}
		// Runs only with a single active ambient set. Playing music fades all ambients out once;
		// with no music clips at all, each player is re-checked every frame.
		if (_newAmbient == null && _mainAmbient != null)
		{
			//Main--music and addon off
			if ((_mainMusic.clip != null && _mainMusic.isPlaying) 
				|| (_secondMusic.clip != null && _secondMusic.isPlaying))
			{
				//MUSIC is on, at least one AMbientPlayer playing/fading
				if (!_ambientFade)
				{
					_ambientFade = true;
					for (int i = 0; i < _mainAmbient.Length; i++)
					{
						_mainAmbient[i].FadeOut(fadeTime, false);
					}
				}
			}
			else 
			{
				//no music
				if (_mainMusic.clip == null && _secondMusic.clip == null)
				{
					if (_ambientFade)
					{
						_ambientFade = false;
					}
					for (int i = 0; i < _mainAmbient.Length; i++)
					{
						// Players whose conditions hold and that are SOLID get an instant FadeIn;
						// players whose conditions fail and that are not already fading out get an
						// instant FadeOut.
						if (_mainAmbient[i].ConditionsMet() && 
							_mainAmbient[i].GetState() == PlayerState.SOLID &&
							_mainAmbient[i].GetVolume() != 2)
						{
							_mainAmbient[i].FadeIn(0.0f);
						}
						else if (!_mainAmbient[i].ConditionsMet() && 
							_mainAmbient[i].GetState() != PlayerState.FADEOUT &&
							_mainAmbient[i].GetState() != PlayerState.FADEOUT_KILL
							)
						{
							_mainAmbient[i].FadeOut(0.0f, false);
						}

					}
				}
			}
		}

		#region fade
		// During a final fade, forces a falling delta so a stalled or rising fade still ends; at
		// -0.1 per second a full-volume track takes 10 seconds.
		if (_fadeMain && (_mainDelta >= 0))
			_mainDelta = -0.1f;
		
		if( !Mathf.Approximately( _mainDelta, 0.0f ) ) {
			_mainMusic.volume += ( _mainDelta * Time.deltaTime );
			// At silence, a final fade stops the source or promotes the second track; otherwise a
			// loop fade-out has just ended, and the delay timer starts.
			if( (_mainMusic.volume < minVolume) || Mathf.Approximately( _mainMusic.volume, minVolume) ) {
				_mainDelta = 0.0f;
				if( _fadeMain ) {
					_fadeMain = false;
					if( _secondMusic.clip == null ) {
						_mainMusic.Stop();
						_mainMusic.clip = null;
					}
					else {
						PopBGTrack();
					}
				}
				else {
					_bgDelayStart = Time.time;
					_bgDelay.GenerateTime();
					print(string.Format("SM : generaed time {0} for bg", _bgDelay.GetGeneratedTime()));
				}
			}
			else {
				// A fade-in stops once volume reaches the target fraction of maxVolume.
				if( (_mainMusic.volume > (maxVolume * _mainVolume)) || Mathf.Approximately( _mainMusic.volume, maxVolume * _mainVolume)) {
					_mainDelta = 0.0f;
				}
			}
		}
		if( !_fadeMain && (_mainMusic.clip != null) ) {
			// Starts the loop fade-out when the remaining time is at most fadeTime. Example: a 60
			// s clip at 58.5 s and volume 0.6 gives a delta of -0.3 per second.
			if( _mainMusic.isPlaying && _fadeOnLoop && ((_mainMusic.clip.length - _mainMusic.time) <= fadeTime) && Mathf.Approximately( _mainDelta, 0.0f ) ) {
				_mainDelta = -_mainMusic.volume / fadeTime;
			}
			else if( Mathf.Approximately( _bgDelayStart, 0.0f ) && !_fadeOnLoop && !_mainMusic.isPlaying ) {
				if( !Mathf.Approximately( _bgDelay.core, 0.0f ) || !Mathf.Approximately( _bgDelay.delta, 0.0f ) ) {
					_mainMusic.Stop();
					_bgDelayStart = Time.time;
					_bgDelay.GenerateTime();
					print(string.Format("SM : generaed time {0} for bg", _bgDelay.GetGeneratedTime()));
				}
				else {
					print("SM : nodelay loop");
					_mainMusic.Play();
					_mainMusic.time = 0.0f;
				}
			}
			// When the delay has elapsed, the main track restarts and either fades up to its
			// target or jumps straight to it.
			if( !Mathf.Approximately( _bgDelayStart, 0.0f ) && (Time.time - _bgDelayStart) > _bgDelay.GetGeneratedTime() ) {
				_bgDelayStart = 0.0f;
				_mainMusic.Play();
				if( _fadeOnLoop && (_mainDelta <= 0) ) {
					_mainDelta = (maxVolume * _mainVolume) / fadeTime;
				}
				if( !_fadeOnLoop ) {
					_mainMusic.volume = maxVolume * _mainVolume;
				}
			}
		}
		// The second source only ramps; if it reaches silence during a final fade, it is stopped
		// and its clip released.
		if( !Mathf.Approximately( _secondDelta, 0.0f ) ) {
			_secondMusic.volume += _secondDelta * Time.deltaTime;
			if( (_secondMusic.volume < minVolume) || Mathf.Approximately( _secondMusic.volume, minVolume) ) {
				_secondDelta = 0.0f;
				if( _fadeSecond ) {
					_secondMusic.Stop();
					_secondMusic.clip = null;
					_fadeSecond = false;
				}
			}
			else {
				if( (_secondMusic.volume > (maxVolume * _secondVolume)) || Mathf.Approximately( _secondMusic.volume, maxVolume * _secondVolume) ) {
					_secondDelta = 0.0f;
				}
			}
		}
		if( !Mathf.Approximately( _phoneDelta, 0.0f ) ) {
			_phoneAmbient.volume += _phoneDelta * Time.deltaTime;
			if( (_phoneAmbient.volume < minVolume) || Mathf.Approximately( _phoneAmbient.volume, minVolume) ) {
				_phoneDelta = 0.0f;
				_phoneAmbient.Stop();
			}
			else {
				if( (_phoneAmbient.volume > (maxVolume * _phoneVolume)) || Mathf.Approximately(_phoneAmbient.volume, maxVolume * _phoneVolume) ) {
					_phoneDelta = 0.0f;
				}
			}
		}
		if( !Mathf.Approximately( _frameDelta, 0.0f ) ) {
			_frameAmbient.volume += _frameDelta * Time.deltaTime;
			if( (_frameAmbient.volume < minVolume) || Mathf.Approximately( _frameAmbient.volume, minVolume) ) {
				// When the fade-out ends and a queued track exists, the queued track is swapped in
				// and faded up from 0. Example: track volume 0.5 and container 0.8 give a target
				// of 0.4 and a delta of 0.2 per second.
				if( _frameClip != null ) {
					_frameAmbient.Stop();
					_frameAmbient.clip = _frameClip.clip;
					_frameVolume = _frameClip.volume* _frameClipVol;
					_frameClip = null;
					_frameAmbient.Play();
					_frameAmbient.volume = 0f;
					_frameDelta = maxVolume * _frameVolume / fadeTime;
				}
				else {
					_frameAmbient.Stop();
					_frameDelta = 0.0f;
				}
			}
			else {
				if( (_frameAmbient.volume > (maxVolume * _frameVolume)) || Mathf.Approximately( _frameAmbient.volume, maxVolume * _frameVolume) ) {
					_frameDelta = 0.0f;
				}
			}
		}
		#endregion fade
	}
	#endregion
	
	#region POUBLIC FUNCTIONS
	/// <summary>
	/// One-shots are stopped and cleared rather than paused, so they do not resume on UnpauseAll.
	/// </summary>
	public void PauseAll() {
		_allPaused = true;
		if( _oneshots != null ) {
			for( int i = 0; i < ONESHOT_CNT; i++ ) {
				_oneshots[i].Stop();
				_oneshots[i].clip = null;
			}
		}
		if( _mainMusic != null && _mainMusic.clip != null ) {
			_mainMusic.Pause();
		}
		if( _secondMusic != null && _secondMusic.clip != null ) {
			_secondMusic.Pause();
		}
		_phoneAmbient.Pause();
		_frameAmbient.Pause();
		if (_mainAmbient != null)
		{
			for (int i = 0; i < _mainAmbient.Length; i++)
			{
				if (_mainAmbient[i] != null)
				{
					_mainAmbient[i].Pause();
				}				
			}
		}
		if (_newAmbient != null)
		{
			for (int i = 0; i < _newAmbient.Length; i++)
			{
				if (_newAmbient[i] != null)
				{
					_newAmbient[i].Pause();
				}				
			}
		}

	}
	
	public void UnpauseAll() {
		_allPaused = false;
		_phoneAmbient.UnPause();
		_frameAmbient.UnPause();
		// Main music resumes only when no loop delay is pending; otherwise Update restarts it once
		// the delay ends.
		if( _mainMusic != null && _mainMusic.clip != null && Mathf.Approximately( _bgDelayStart, 0.0f ) ) {
			_mainMusic.Play();
		}
		if( _secondMusic != null && _secondMusic.clip != null ) {
			_secondMusic.Play();
		}
		if (_mainAmbient != null)
		{
			for (int i = 0; i < _mainAmbient.Length; i++)
			{
				if (_mainAmbient[i] != null)
				{
					_mainAmbient[i].Unpause();
				}
			}
		}
		if (_newAmbient != null)
		{
			for (int i = 0; i < _newAmbient.Length; i++)
			{
				if (_newAmbient[i] != null)
				{
					_newAmbient[i].Unpause();
				}
			}
		}
	}
	
	/// <summary>
	/// With player -1, takes the first free slot, or slot 0 if all are busy; any other value is
	/// used as the index. The slot is stopped before the clip is drawn, so a null track still
	/// silences it. Returns the slot index, or -1.
	/// </summary>
	public int PlayOneShot( SoundContainerRandom cont, int player ) {
		if( cont == null ) {
			return -1;
		}
		
		int i = player;
		if( i == -1 ) { // dynamically find free player
			i = 0;
			while( (i < ONESHOT_CNT) && (_oneshots[i].clip != null) ) {
				i++;
			}
			if( i == ONESHOT_CNT ) { // stop the first player
				i = 0;
			}
		}
		_oneshots[i].Stop();
		
		var track = cont.GetClip();
		if( track == null ) {
			return -1;
		}
		
		_oneshots[i].clip = track.clip;
		_oneshots[i].volume = maxVolume * track.volume * cont.volume;
		_oneshots[i].Play();
		
		return i;
	}

	/// <summary>
	/// PlayClipAtPoint plays on a temporary source at this object's position, so the sound is
	/// outside the pool and PauseAll does not affect it.
	/// </summary>
	public void PlayOneShot(SoundContainerRandom cont)
	{
		if (cont == null)
		{
			return;
		}
		var track = cont.GetClip();
		if( track == null ) {
			return;
		}
		AudioSource.PlayClipAtPoint(track.clip, transform.position, maxVolume*track.volume*cont.volume);
	}

	/// <summary>
	/// Any index outside the pool, including the -1 from a failed PlayOneShot, counts as finished.
	/// </summary>
	public bool OneshotFinished(int index)
	{
		if (index < _oneshots.Length && index >= 0)
		{
			return (!_oneshots[index].isPlaying);
		}
		return true;
	}

	/// <summary>
	/// An empty draw fades music out. The first track fades in on the main source, and later tracks
	/// crossfade in on the second. A clip already on either source is ignored, and an existing
	/// second track is promoted to main first.
	/// </summary>
	public void AddBGTrack(SoundContainerRandom bg, bool fadeOnLoop) {
		var track = bg.GetClip();
		if( track == null ) { // add empty track - fade out
			FadeBGOut();
			return;
		}
		
		_fadeMain = false;
		_fadeSecond = false;
		if( _mainMusic.clip == null ) {
			_mainMusic.clip = track.clip;
			_mainMusic.volume = 0;
			_mainVolume = bg.volume * track.volume;
			_mainDelta = maxVolume * _mainVolume / fadeTime;
			_mainMusic.Play();
		}
		else {
			if( _mainMusic.clip == track.clip || _secondMusic.clip == track.clip ) { // track is the same
				return;
			}
			
			if( _secondMusic.clip != null ) { // replace fading track
				PopBGTrack();
			}
			
			_secondMusic.clip = track.clip;
			_secondVolume = bg.volume * track.volume;
			_secondMusic.volume = 0;
			_secondMusic.Play();
			
			_mainDelta = -_mainMusic.volume / fadeTime;
			// If main is already silent or was rising, a fixed -0.1 per second is used so the
			// fade-out still completes.
			if( Mathf.Approximately( _mainDelta, 0.0f )|| (_mainDelta > 0)) {
				_mainDelta = -0.1f;
			}
			_fadeMain = true;
			_secondDelta = (maxVolume * _secondVolume - _secondMusic.volume) / fadeTime;
			if( Mathf.Approximately( _secondDelta, 0.0f )|| (_secondDelta < 0) ) {
				_mainDelta = 0.1f;
			}
			_fadeSecond = false;
		}
		_fadeOnLoop = fadeOnLoop;
		// Resets the delay timer on every call; a null delay keeps the previous delay config.
		AddBGDelay(bg.delay);
	}
	
	private void AddBGDelay(SoundDelay del) {
		if( _bgDelay == null ) {
			_bgDelay = new SoundDelay();
		}
		if( del != null ) {
			_bgDelay.CopyFrom(del);
		}
		_bgDelayStart = 0.0f;
	}
	
	/// <summary>
	/// Main takes over the second source's clip, position, volume, target and delta, so the
	/// crossfade carries on from main while the second source is cleared.
	/// </summary>
	private void PopBGTrack() {
		_mainMusic.Stop();
		_mainMusic.clip = _secondMusic.clip;
		_mainMusic.timeSamples = _secondMusic.timeSamples;
		_mainMusic.volume = _secondMusic.volume;
		_mainVolume = _secondVolume;
		_mainDelta = _secondDelta;
		_mainMusic.Play();
		
		_secondMusic.Stop();
		_secondMusic.clip = null;
		_secondDelta = (0.0f);
		_secondVolume = 0.0f;
	}
	
	/// <summary>
	/// Only sources that are audible and not already falling get a delta reaching 0 in fadeTime,
	/// and are marked for release at silence.
	/// </summary>
	public void FadeBGOut() {
		if( _mainMusic.clip != null && (_mainMusic.volume > 0.0f) ) {
			if( (_mainDelta > 0.0f) || Mathf.Approximately( _mainDelta, 0.0f ) ) {
				_mainDelta = (-_mainMusic.volume) / fadeTime;
				_fadeMain = true;
			}
		}
		if( _secondMusic.clip != null && (_secondMusic.volume > 0.0f) ) {
			if( (_secondDelta >= 0.0f) || Mathf.Approximately( _secondDelta, 0.0f ) ) {
				_secondDelta = (-_secondMusic.volume) / fadeTime;
				_fadeSecond = true;
			}
		}
	}
	
	/// <summary>
	/// With a second track present, only that track is faded toward its target; main keeps whatever
	/// fade it has.
	/// </summary>
	public void FadeBGIn() {
		if( _mainMusic.clip != null ) {
			if( _secondMusic.clip != null ) {
				_secondDelta = (maxVolume * _secondVolume - _secondMusic.volume) / fadeTime;
			}
			else {
				_mainDelta = (maxVolume * _mainVolume - _mainMusic.volume) / fadeTime;
				_fadeMain = false;
			}
		}
	}

	/// <summary>
	/// Empty input promotes any waiting players, then fades out and kills all main players. The
	/// first call builds the main set; later calls build a new set and fade the main set out. A
	/// noFade flag makes that fade instant.
	/// </summary>
	public void AddAmbients(AmbientWithAddons [] amb)
	{
		//this should not happen. because SCR returns null with 0 conts
		//but just in case
		if (amb == null || amb.Length == 0)
		{
			if (_newAmbient != null)
			{
				MoveNewToMain();
			}
			if (_mainAmbient != null)
			{
				for (int i = 0; i < _mainAmbient.Length; i++)
				{
					_mainAmbient[i].FadeOut((_mainAmbient[i]._clips.main.noFade)?0.0f:fadeTime, true);
				}	
			}
			return;
		}

		if (_mainAmbient == null)
		{
			_mainAmbient = new AmbientPlayer[amb.Length];
			for (int i = 0; i < amb.Length; i++)
			{
				_mainAmbient[i] = new AmbientPlayer(amb[i]);
				_mainAmbient[i].Play();
				if (_mainAmbient[i].ConditionsMet())
				{
					_mainAmbient[i].FadeIn((_mainAmbient[i]._clips.main.noFade)?0.0f:fadeTime);
				}
			}
		}
		else
		{
			if (_newAmbient != null)
			{
				MoveNewToMain();
			}
			_newAmbient = new AmbientPlayer[amb.Length];
			for (int i = 0; i < amb.Length; i++)
			{
				_newAmbient[i] = new AmbientPlayer(amb[i]);
				_newAmbient[i].Play();

				if (_newAmbient[i].ConditionsMet())
				{
					_newAmbient[i].FadeIn((_newAmbient[i]._clips.main.noFade)?0.0f:fadeTime);
				}
			}
			for (int i = 0; i < _mainAmbient.Length; i++)
			{
				_mainAmbient[i].FadeOut((_mainAmbient[i]._clips.main.noFade)?0.0f:fadeTime, true);
			}	
		}
	}
	/// <summary>
	/// Destroys every current main player and promotes the new set, which may be null and leave no
	/// ambient playing. Requires _mainAmbient to be non-null.
	/// </summary>
	private void MoveNewToMain()
	{
		for (int i = 0; i < _mainAmbient.Length; i++)
		{
			_mainAmbient[i].Destroy();
		}
		_mainAmbient = _newAmbient;
		_newAmbient = null;
		_ambientFade = false;
	}

	/// <summary>
	/// Reads the clip and container volume from SoundCfg, then fades in from 0 over fadeTime; a
	/// null track leaves the phone source unchanged.
	/// </summary>
	public void PlayPhoneAmbient() {
		var track = SoundCfg.Instance.phoneAmbient.GetClip();
		
		if( track != null ) {
			_phoneAmbient.clip = track.clip;
			_phoneVolume = track.volume * SoundCfg.Instance.phoneAmbient.volume;
			_phoneAmbient.Play();
			_phoneAmbient.volume = 0;
			
			_phoneDelta = maxVolume * _phoneVolume / fadeTime;
		}
	}
	
	public void StopPhoneAmbient() {
		// Fades down from the current volume over fadeTime, and Update stops the source at
		// silence. If it is already silent, the delta is about 0 and nothing happens.
		_phoneDelta = -_phoneAmbient.volume / fadeTime;
	}
	
	/// <summary>
	/// An idle frame source starts the new clip with a fade-in. A playing one fades out and queues
	/// the new clip, which Update swaps in at silence; a null queued track ends the fade in a stop.
	/// </summary>
	public void PlayAmbient( SoundContainerRandom clip ) {
		if( clip == null ) {
			return;
		}
		
		if( !_frameAmbient.isPlaying ) {
			var track = clip.GetClip();
			if( track == null ) {
				return;
			}
			_frameAmbient.clip = track.clip;
			_frameVolume = track.volume * clip.volume;
			_frameAmbient.Play();
			_frameAmbient.volume = 0;
			
			_frameDelta = maxVolume * _frameVolume / fadeTime;
		}
		else {
			_frameDelta = -_frameAmbient.volume / fadeTime;
			
			_frameClip = clip.GetClip();
			_frameClipVol = clip.volume;
		}
	}
	
	public void StopAmbient() {
		// Stops at once without a fade and leaves _frameDelta and any queued track untouched.
		_frameAmbient.Stop();
		_frameAmbient.clip = null;
	}

	#region application

	/// <summary>
	/// Returns 0 before Awake has created the generator; otherwise a value from 0 to max - 1.
	/// </summary>
	public int GetRandomInt(int max)
	{
		if (_rnd == null)
			return 0;
		return _rnd.Next(0, max);
	}


    #endregion application
	#endregion
	
	#region internal logic

	#region State machine

	/// <summary>
	/// States reported by AmbientPlayer.GetState; Update tests SOLID and the two fade-out states.
	/// </summary>
	public enum PlayerState
	{
		SOLID,
		FADEOUT,
		FADEIN,
		FADEOUT_KILL,

	}

	
	
	#endregion
	#endregion
}
