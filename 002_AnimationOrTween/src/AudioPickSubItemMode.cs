/*
 * Lists modes for picking sub-items: random, sequential or simultaneous.
 */
using UnityEngine;

public enum AudioPickSubItemMode
{
	Disabled, Random, RandomNotSameTwice, Sequence, SequenceWithRandomStart, AllSimultaneously, TwoSimultaneously
}
