// Stand-in for Unity 3's audio (AudioSource, AudioClip, AudioListener): silent timelines, so that isPlaying ends with a non-looping clip; headless, written from the game's callers.
using UnityEngine.Headless;

namespace UnityEngine
{
	// A shared asset with a name and a length in seconds.
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, rolloffFactor = 1;
		public bool loop, playOnAwake = true;
		bool playing;
		float position;

		public bool isPlaying => playing;
		public float time { get => position; set => position = value < 0 ? 0 : value; }

		public void Play()
		{
			position = 0;
			playing = clip != null;
		}
		public void Stop() { playing = false; position = 0; }
		// One-shots overlap the source's own clip and leave isPlaying as it is.
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		protected internal override void EngineAwake()
		{
			if (playOnAwake && clip != null) Play();
		}

		// Called by core once per frame with the real (unscaled) delta time.
		internal static void AdvanceAll(float dt)
		{
			foreach (AudioSource s in Registry.Live<AudioSource>())
			{
				if (!s.playing) continue;
				if (s.clip == null) { s.Stop(); continue; }
				s.position += dt * System.Math.Abs(s.pitch);
				float len = s.clip.length;
				if (s.position < len) continue;
				if (!s.loop) s.Stop();
				else s.position = len > 0 ? s.position % len : 0;
			}
		}
	}
}
