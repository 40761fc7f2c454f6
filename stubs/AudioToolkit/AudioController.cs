// Stand-in for the ClockStone Audio Toolkit's AudioController: no sound is made; it keeps the music playing, the
// sounds asked for and the global volume.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static string currentMusic { get; private set; }
	public static readonly List<string> played = new List<string>();
	public static float globalVolume { get; private set; } = 1;

	public static void Play(string audioID) { played.Add(audioID); }
	public static void PlayMusic(string audioID) { currentMusic = audioID; }
	public static void SetGlobalVolume(float volume) { globalVolume = volume; }
}
