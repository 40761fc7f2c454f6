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
		public bool playOnAwake = true;
		public int playCount { get; private set; }

		public void Play() { playCount++; }
		public void PlayOneShot(AudioClip clip) { playCount++; }
		internal override void EngineAwake() { if (playOnAwake && enabled) Play(); }
	}
}
