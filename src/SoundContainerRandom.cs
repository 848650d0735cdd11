using UnityEngine;

[System.Serializable]
public class AudioTrack
{
	public AudioClip clip;
	public float volume = 1.0f;
}

///<summary>A pause between two plays of a track: core, give or take delta seconds.</summary>
[System.Serializable]
public class SoundDelay
{
	private const int RANDOM_STEPS = 10000;

	public float core = 0.0f;
	public float delta = 0.0f;

	private float _generatedTime = 0.0f;

	public void GenerateTime()
	{
		float r = (float)SoundManager.Instance.GetRandomInt(RANDOM_STEPS + 1) / RANDOM_STEPS;
		_generatedTime = core + delta * (2.0f * r - 1.0f);
		if( _generatedTime < 0.0f ) {
			_generatedTime = 0.0f;
		}
	}

	public float GetGeneratedTime()
	{
		return _generatedTime;
	}

	public void CopyFrom(SoundDelay other)
	{
		core = other.core;
		delta = other.delta;
		_generatedTime = other._generatedTime;
	}
}

///<summary>A set of tracks of which one, picked at random, is played at a time.</summary>
[System.Serializable]
public class SoundContainerRandom
{
	public AudioTrack[] clips;
	public float volume = 1.0f;
	public SoundDelay delay;

	public AudioTrack GetClip()
	{
		if( clips == null || clips.Length == 0 ) {
			return null;
		}
		return clips[SoundManager.Instance.GetRandomInt(clips.Length)];
	}
}
