// Stand-in for the SmoothMoves 2D bone animation plug-in (with the game's mMeshColor on BoneAnimation): nothing is
// drawn, so texture and material swaps do nothing; the animation keeps which clip plays since when.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class BoneAnimation : MonoBehaviour
	{
		// The clips the animation holds; a clip that is not looped stops playing after its length.
		public AnimationClip[] clips = new AnimationClip[0];
		public string[] loopedClips = new string[0];
		public Color mMeshColor = Color.white;
		string playing;
		float playStart;

		public AnimationClip this[string name]
		{
			get
			{
				foreach (var c in clips) if (c != null && c.name == name) return c;
				return null;
			}
		}

		public void Play() { if (clips.Length > 0 && clips[0] != null) Play(clips[0].name); }
		public void Play(string animationName)
		{
			if (this[animationName] == null) { Debug.LogWarning("The animation state " + animationName + " could not be played because it couldn't be found!"); return; }
			playing = animationName;
			playStart = Time.time;
		}
		public void CrossFade(string animationName, float fadeLength) { Play(animationName); }
		public bool IsPlaying(string animationName)
		{
			var c = this[animationName];
			if (c == null || playing != animationName) return false;
			return System.Array.IndexOf(loopedClips, animationName) >= 0 || Time.time - playStart < c.length;
		}

		public void SwapBoneTexture(string boneName, string originalAtlasName, string originalTextureName, string newAtlasName, string newTextureName) { }
		public void RestoreBoneTexture(string boneName) { }
		public void SwapMaterial(Material fromMaterial, Material toMaterial) { }
	}

	// A SmoothMoves atlas: its textures by name and GUID.
	public class TextureAtlas : Object
	{
		public List<string> textureNames = new List<string>();
		public List<string> textureGUIDs = new List<string>();

		public string GetTextureGUIDFromName(string textureName)
		{
			int i = textureNames.IndexOf(textureName);
			return i < 0 || i >= textureGUIDs.Count ? "" : textureGUIDs[i];
		}
	}

	// A single sprite drawn from an atlas texture; nothing is drawn.
	public class Sprite : MonoBehaviour
	{
		public void SetAtlas(TextureAtlas textureAtlas) { }
		public void SetTextureGUID(string guid) { }
	}

	// Base of the scripts that receive an animation's texture function events.
	public class TextureFunctionMonoBehaviour : MonoBehaviour { }
}
