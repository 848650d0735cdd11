using UnityEngine;

///<summary>
/// Plays one AmbientWithAddons on AudioSources of its own on SoundManager's object. SoundManager
/// drives it: Update every frame, and FadeIn/FadeOut as music and the condition come and go.
/// A fade moves one factor between minVolume and maxVolume that scales every source.
///</summary>
public class AmbientPlayer
{
	private class Channel
	{
		public AudioSource source;
		public SoundContainerRandom cont;
		public SoundDelay delay = new SoundDelay();
		public float trackVolume;
		public bool waiting;
		public float waitStart;
		public bool paused;

		public bool HasClips()
		{
			return cont != null && cont.clips != null && cont.clips.Length > 0;
		}
	}

	public AmbientWithAddons _clips;

	// _channels[0] is the main loop, the rest are the addons
	private Channel[] _channels;

	private SoundManager.PlayerState _state = SoundManager.PlayerState.SOLID;
	private float _fade = SoundManager.minVolume;
	private float _fadeDelta;

	private bool _killed;
	private bool _paused;
	private float _pauseStart;

	public AmbientPlayer(AmbientWithAddons clips)
	{
		_clips = clips;
		int addons = (clips.addons != null) ? clips.addons.Length : 0;
		_channels = new Channel[1 + addons];
		_channels[0] = CreateChannel(clips.main, SoundManager.SoundEventType.AMBIENT);
		for( int i = 0; i < addons; i++ ) {
			_channels[i + 1] = CreateChannel(clips.addons[i], SoundManager.SoundEventType.AMBIENTADDON);
		}
	}

	private Channel CreateChannel(SoundContainerRandom cont, SoundManager.SoundEventType type)
	{
		var ch = new Channel();
		ch.cont = cont;
		if( cont != null && cont.delay != null ) {
			// a copy: the same ambient may be played by two players while one fades out
			ch.delay.CopyFrom(cont.delay);
		}
		var src = SoundManager.Instance.gameObject.AddComponent<AudioSource>();
		src.clip = null;
		src.dopplerLevel = 0.0f;
		// with no delay a track simply loops
		src.loop = Mathf.Approximately( ch.delay.core, 0.0f ) && Mathf.Approximately( ch.delay.delta, 0.0f );
		src.spatialBlend = 1.0f;
		src.playOnAwake = false;
		src.priority = SoundManager.SoundPriorities[(int)type];
		src.rolloffMode = AudioRolloffMode.Linear;
		src.spread = 0.0f;
		src.volume = 0.0f;
		ch.source = src;
		return ch;
	}

	///<summary>Starts the main loop and the addons' waits, silent until FadeIn.</summary>
	public void Play()
	{
		if( _killed ) {
			return;
		}
		if( _channels[0].HasClips() ) {
			PlayTrack(_channels[0]);
		}
		for( int i = 1; i < _channels.Length; i++ ) {
			if( _channels[i].HasClips() ) {
				Wait(_channels[i]);
			}
		}
	}

	public void Update()
	{
		if( _killed || _paused ) {
			return;
		}

		if( !Mathf.Approximately( _fadeDelta, 0.0f ) ) {
			_fade += _fadeDelta * Time.deltaTime;
			if( (_fade < SoundManager.minVolume) || Mathf.Approximately( _fade, SoundManager.minVolume ) ) {
				_fade = SoundManager.minVolume;
				_fadeDelta = 0.0f;
				if( _state == SoundManager.PlayerState.FADEOUT_KILL ) {
					Kill();
					return;
				}
				_state = SoundManager.PlayerState.SOLID;
			}
			else if( (_fade > SoundManager.maxVolume) || Mathf.Approximately( _fade, SoundManager.maxVolume ) ) {
				_fade = SoundManager.maxVolume;
				_fadeDelta = 0.0f;
				_state = SoundManager.PlayerState.SOLID;
			}
			ApplyVolume();
		}

		for( int i = 0; i < _channels.Length; i++ ) {
			var ch = _channels[i];
			if( !ch.HasClips() ) {
				continue;
			}
			if( ch.waiting ) {
				if( (Time.time - ch.waitStart) > ch.delay.GetGeneratedTime() ) {
					ch.waiting = false;
					PlayTrack(ch);
				}
			}
			else if( !ch.source.isPlaying ) {
				Wait(ch);
			}
		}
	}

	///<summary>True once a fade-out that kills it has ended, or after Destroy.</summary>
	public bool IsSilent()
	{
		return _killed;
	}

	///<summary>Fades up to full volume in time seconds; 0 sets it at once.</summary>
	public void FadeIn(float time)
	{
		if( _killed ) {
			return;
		}
		if( time <= 0.0f ) {
			_fade = SoundManager.maxVolume;
			_fadeDelta = 0.0f;
			_state = SoundManager.PlayerState.SOLID;
			ApplyVolume();
			return;
		}
		_fadeDelta = (SoundManager.maxVolume - _fade) / time;
		if( Mathf.Approximately( _fadeDelta, 0.0f ) || (_fadeDelta < 0.0f) ) {
			_fadeDelta = 0.0f;
			_state = SoundManager.PlayerState.SOLID;
		}
		else {
			_state = SoundManager.PlayerState.FADEIN;
		}
	}

	///<summary>
	/// Fades down to silence in time seconds (0: at once). With kill it then stops for good and
	/// IsSilent turns true; a fade-out that kills stays one until FadeIn.
	///</summary>
	public void FadeOut(float time, bool kill)
	{
		if( _killed ) {
			return;
		}
		if( _state == SoundManager.PlayerState.FADEOUT_KILL ) {
			kill = true;
		}
		_state = kill ? SoundManager.PlayerState.FADEOUT_KILL : SoundManager.PlayerState.FADEOUT;
		if( time <= 0.0f || _fade <= SoundManager.minVolume ) {
			_fade = SoundManager.minVolume;
			_fadeDelta = 0.0f;
			ApplyVolume();
			if( kill ) {
				Kill();
			}
			else {
				_state = SoundManager.PlayerState.SOLID;
			}
			return;
		}
		_fadeDelta = -_fade / time;
	}

	public bool ConditionsMet()
	{
		return _clips.condition == null || _clips.condition.Check();
	}

	public SoundManager.PlayerState GetState()
	{
		return _state;
	}

	///<summary>0 when silent, 2 at full volume, 1 in between.</summary>
	public int GetVolume()
	{
		if( _fade <= SoundManager.minVolume ) {
			return 0;
		}
		if( _fade >= SoundManager.maxVolume ) {
			return 2;
		}
		return 1;
	}

	public void Pause()
	{
		if( _killed || _paused ) {
			return;
		}
		_paused = true;
		_pauseStart = Time.time;
		for( int i = 0; i < _channels.Length; i++ ) {
			if( _channels[i].source.isPlaying ) {
				_channels[i].source.Pause();
				_channels[i].paused = true;
			}
		}
	}

	public void Unpause()
	{
		if( _killed || !_paused ) {
			return;
		}
		_paused = false;
		// a pause does not count towards a delay
		float pausedFor = Time.time - _pauseStart;
		for( int i = 0; i < _channels.Length; i++ ) {
			var ch = _channels[i];
			if( ch.paused ) {
				ch.source.Play();
				ch.paused = false;
			}
			if( ch.waiting ) {
				ch.waitStart += pausedFor;
			}
		}
	}

	public void Destroy()
	{
		for( int i = 0; i < _channels.Length; i++ ) {
			if( _channels[i].source ) {
				_channels[i].source.Stop();
				Object.Destroy(_channels[i].source);
			}
		}
		_killed = true;
	}

	private void Kill()
	{
		for( int i = 0; i < _channels.Length; i++ ) {
			_channels[i].source.Stop();
			_channels[i].waiting = false;
		}
		_killed = true;
	}

	private void PlayTrack(Channel ch)
	{
		var track = (ch.cont != null) ? ch.cont.GetClip() : null;
		if( track == null || track.clip == null ) {
			// nothing to play: try again after the delay
			Wait(ch);
			return;
		}
		ch.source.clip = track.clip;
		ch.trackVolume = ch.cont.volume * track.volume;
		ch.source.volume = SoundManager.maxVolume * ch.trackVolume * _fade;
		ch.source.Play();
	}

	private void Wait(Channel ch)
	{
		ch.delay.GenerateTime();
		ch.waitStart = Time.time;
		ch.waiting = true;
	}

	private void ApplyVolume()
	{
		for( int i = 0; i < _channels.Length; i++ ) {
			_channels[i].source.volume = SoundManager.maxVolume * _channels[i].trackVolume * _fade;
		}
	}
}
