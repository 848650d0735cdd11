// Stand-in for part of UnityEngine (Unity is not available here): clips, sources and the listener, timed by Time.time; nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int frequency { get; private set; }

		public AudioClip(string name, float length, int frequency = 44100)
		{
			this.name = name;
			this.length = length;
			this.frequency = frequency;
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _volume = 1, _pos, _since;
		bool _playing, _paused;

		public bool loop;
		public int priority = 128;
		public float spatialBlend;
		public float dopplerLevel = 1;
		public float spread;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

		float Length { get { return _clip != null ? _clip.length : 0; } }
		float Elapsed { get { return _playing ? _pos + Time.time - _since : _pos; } }

		public bool isPlaying { get { return _playing && _clip != null && (loop ? Length > 0 : Elapsed < Length); } }

		// As Unity: a source that ran to the end of its clip is back at its start (time 0), not playing.
		public float time
		{
			get
			{
				float len = Length, t = Elapsed;
				if (len <= 0) return 0;
				return loop ? t % len : (t < len ? t : 0);
			}
			set { _pos = Mathf.Clamp(value, 0, Length); _since = Time.time; }
		}
		public int timeSamples
		{
			get { return _clip == null ? 0 : (int)(time * _clip.frequency); }
			set { time = _clip == null ? 0 : (float)value / _clip.frequency; }
		}

		public void Play()
		{
			if (_clip == null) return;
			if (_playing || (!loop && _pos >= Length)) _pos = 0;
			_since = Time.time;
			_playing = true;
			_paused = false;
		}
		public void Pause()
		{
			if (!isPlaying) return;
			_pos = time;
			_playing = false;
			_paused = true;
		}
		public void UnPause()
		{
			if (_paused) Play();
		}
		public void Stop()
		{
			_playing = false;
			_paused = false;
			_pos = 0;
		}

		// As Unity: a new object "One shot audio" at the point plays the clip and is destroyed when the clip has played.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.spatialBlend = 1;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}
}
