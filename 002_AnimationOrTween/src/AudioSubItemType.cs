/*
 * Distinguishes a sub-item that is a clip from one that is an item.
 */
using UnityEngine;

public enum AudioSubItemType
{
	Clip, Item
}
