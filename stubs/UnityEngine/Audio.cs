// Stand-in for the Unity engine (not the engine itself): no sound is made; sources keep what they were told to play.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		float startTime;
		public int playCount { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || clip.length <= 0 || (Time.time - startTime) * Mathf.Abs(pitch) < clip.length); }
		}
		public void Play() { playing = true; startTime = Time.time; playCount++; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; playCount++; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
		internal override void EngineAwake() { if (playOnAwake && enabled) Play(); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
}
