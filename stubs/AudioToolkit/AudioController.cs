// Stand-in for the ClockStone Audio Toolkit's AudioController: no sound is made.
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static void Play(string audioID) { }
	public static void PlayMusic(string audioID) { }
	public static void SetGlobalVolume(float volume) { }
}
