// Sound through the game's callers on the example's scenes with sound (example/ScenesSound.cs): what
// plays, and how loud, is read off the AudioSources.
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	public SoundTests() { Scenes.RegisterSound(); }

	// the screen x of the yard's objects; the street's gate is in the middle
	const float ToBar = 205, Well = 358, Bench = 512, Tree = 666, ToStreet = 819;

	static void Click(float x, float seconds) { Engine.Click(x, 384); Engine.Run(seconds); }

	static AudioSource Source(string clip)
	{
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == clip);
	}

	/// <summary>The volume at which the clip plays now, 0 when it doesn't play.</summary>
	static float Vol(string clip)
	{
		AudioSource s = Source(clip);
		return s != null && s.isPlaying ? s.volume : 0;
	}

	// SoundManager's own: three one-shot channels, two for music, the phone's and the frame's ambient
	static AudioSource[] Channels { get { return Camera.main.GetComponents<AudioSource>(); } }

	[Fact]
	public void OneShotsOfTheDialogPlayOnTheirChannels()
	{
		Start();
		Click(281, 0.4f); // the door's line: its frame sound, then the speaker's typing on a channel
		Assert.Equal(0.8f, Vol("knock"), 3);
		Engine.Run(0.6f);
		Assert.Equal("maleTalkType", Channels[0].clip.name);
		Assert.Equal(0.5f, Vol("maleTalkType"), 3);
		Assert.False(SoundManager.Instance.OneshotFinished(0));

		Engine.Click(500, 600);
		Assert.Equal(0.5f, Vol("typingAbruptEnding"), 3);
		Engine.Run(1.1f);
		Assert.True(SoundManager.Instance.OneshotFinished(0));
		Assert.Null(GameObject.Find("One shot audio"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MusicFadesInCrossFadesAndLoops()
	{
		Start();
		Click(512, 2);
		Click(ToBar, 1.3f); // the bar's music fades in, and fades at its loop
		Assert.InRange(Vol("bar_theme"), 0.1f, 0.3f);
		Engine.Run(1.5f);
		Assert.Equal(0.4f, Vol("bar_theme"), 3);
		Engine.Run(4.5f);
		Assert.InRange(Vol("bar_theme"), 0.1f, 0.3f);
		Engine.Run(1.5f);
		Assert.InRange(Source("bar_theme").time, 0.1f, 1);

		Click(281, 1.3f); // the club's cross-fades with it
		Assert.InRange(Vol("bar_theme"), 0.05f, 0.3f);
		Assert.InRange(Vol("club_theme"), 0.3f, 0.9f);
		Engine.Run(1.5f);
		Assert.Null(Source("bar_theme"));
		Assert.Equal(1, Vol("club_theme"), 3);

		// after the club's track ends it waits 3 s, give or take 1, before playing again
		Engine.Run(3.8f);
		Assert.Equal(0, Vol("club_theme"), 3);
		Engine.Run(1.5f);
		Assert.Equal(0, Vol("club_theme"), 3);
		Engine.Run(2.5f);
		Assert.Equal(1, Vol("club_theme"), 3);

		SoundManager.Instance.FadeBGOut();
		Engine.Run(1);
		Assert.InRange(Vol("club_theme"), 0.4f, 0.6f);
		SoundManager.Instance.FadeBGIn();
		Engine.Run(2);
		Assert.Equal(1, Vol("club_theme"), 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AmbientsFollowTheirConditionsTheLocationAndTheMusic()
	{
		Start();
		Click(512, 1.5f); // the yard: wind fades in, rain waits for gold
		Assert.InRange(Vol("wind"), 0.1f, 0.4f);
		Assert.True(Source("rain").isPlaying);
		Assert.Equal(0, Vol("rain"), 3);
		Engine.Run(2.5f);
		Assert.Equal(0.5f, Vol("wind"), 3);
		Assert.Equal(1, Vol("bird"));

		Click(Well, 0.2f);
		Assert.Equal(1, Vol("rain"));
		Click(Tree, 0.2f);
		Assert.Equal(0, Vol("rain"), 3);

		Click(ToBar, 1.3f); // the yard's fade out, the bar's in, then the music mutes them
		Assert.InRange(Vol("wind"), 0.1f, 0.4f);
		Assert.InRange(Vol("crowd"), 0.1f, 0.9f);
		Engine.Run(3);
		Assert.Null(Source("wind"));
		Assert.Equal(0, Vol("crowd"), 3);
		Assert.Equal(0.4f, Vol("bar_theme"), 3);

		Click(742, 1); // back in the yard, muted until the music ends
		Assert.InRange(Vol("wind"), 0, 0.01f);
		SoundManager.Instance.FadeBGOut();
		Engine.Run(2.5f);
		Assert.Equal(0.5f, Vol("wind"), 3);
		Assert.Equal(0, Vol("rain"), 3);
		Click(ToStreet, 1.3f); // a location with none fades them out
		Assert.InRange(Vol("wind"), 0.1f, 0.4f);
		Engine.Run(1.5f);
		Assert.Null(Source("wind"));
		Assert.Null(Source("rain"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PhoneAndFrameAmbientsFadeAndAMoviePausesAll()
	{
		Start();
		Click(512, 2);
		Click(Bench, 1); // the stranger calls: the phone's ambient and the ring fade in
		Assert.InRange(Channels[5].volume, 0.1f, 0.4f);
		Assert.Equal("phone_hum", Channels[5].clip.name);
		Assert.InRange(Channels[6].volume, 0.1f, 0.4f);
		Assert.Equal("ringtone", Channels[6].clip.name);
		Engine.Run(1.5f);
		Assert.Equal(0.5f, Vol("phone_hum"), 3);
		Assert.Equal(0.5f, Vol("ringtone"), 3);

		Engine.Click(700, 440); // ignored
		Engine.Frame();
		Assert.Equal(0, Vol("ringtone"), 3);
		Assert.Equal(0.5f, Vol("phoneCallRefuse"), 3);
		Engine.Run(1);
		Assert.InRange(Vol("phone_hum"), 0.1f, 0.4f);
		Engine.Run(1.1f);
		Assert.Equal(0, Vol("phone_hum"), 3);

		SoundManager.Instance.PlayAmbient(SoundCfg.Instance.phoneTune); // another frame ambient takes its place with a fade
		Engine.Run(2.1f);
		SoundManager.Instance.PlayAmbient(Scenes.Sound("busy", 30));
		Engine.Run(1);
		Assert.InRange(Vol("ringtone"), 0.1f, 0.4f);
		Engine.Run(3.2f);
		Assert.Equal(0, Vol("ringtone"), 3);
		Assert.Equal(1, Vol("busy"), 3);
		SoundManager.Instance.StopAmbient();
		Assert.Equal(0, Vol("busy"), 3);

		Click(ToBar, 3);
		float t = Source("bar_theme").time;
		Click(512, 0.3f); // the bar's TV plays a movie
		Assert.Equal(0, Vol("bar_theme"), 3);
		Assert.False(Source("crowd").isPlaying);
		Engine.Run(0.5f);
		Assert.Equal(0.4f, Vol("bar_theme"), 3);
		Assert.InRange(Source("bar_theme").time, t, t + 0.5f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OneShotChannelsAndTheSameTrack()
	{
		Start();
		SoundManager sm = SoundManager.Instance;
		SoundContainerRandom tick = Scenes.Sound("tick", 1, 0.5f, 0.6f);
		// the first free channel, the first when all are busy, or the one given
		Assert.Equal(new[] { 0, 1, 2, 0, 1 }, new[] { sm.PlayOneShot(tick, -1), sm.PlayOneShot(tick, -1), sm.PlayOneShot(tick, -1), sm.PlayOneShot(tick, -1), sm.PlayOneShot(tick, 1) });
		Assert.Equal(0.3f, Channels[1].volume, 3);
		Assert.Equal(-1, sm.PlayOneShot(new SoundContainerRandom(), -1));
		Engine.Run(1.1f);
		Assert.Equal(0, sm.PlayOneShot(tick, -1));

		// the same track again changes nothing
		SoundContainerRandom theme = Scenes.Sound("theme", 20);
		sm.AddBGTrack(theme, true);
		Engine.Run(3);
		sm.AddBGTrack(theme, true);
		Engine.Run(1);
		Assert.Equal(4, Source("theme").time, 1);
		Assert.Equal(1, Vol("theme"), 3);
		Assert.Null(Channels[4].clip);
		Assert.Empty(Engine.Errors);
	}
}
