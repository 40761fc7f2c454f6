/*
 * Puts equipment and weapon textures on a bone animation. SwapTexture walks two bone-to-texture
 * tables and calls SwapBoneTexture for each entry. SwapBoneTexture replaces the player's default
 * texture from Manager.Player.Bones with the requested one in the same atlas.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class PlayerStyleController : TextureFunctionMonoBehaviour {

    public BoneAnimation playerstyle;//人物动画

    public int gender;//性别 0女 1男

    public TextureAtlas defaultAtlas;

    public Material defaultMaterial;

    private bool isGame = false;

    public bool IsGame
    {
        get { return isGame; }
        set {
            isGame = value;
            if(isGame)
            {
                // Every assignment of true loads the Tex_Char_M_S prefab and swaps defaultMaterial
                // for its UITexture material. Assigning false only changes the flag and does not
                // swap back.
                playerstyle.SwapMaterial(defaultMaterial, (Resources.Load("Tex_Char_M_S") as GameObject).GetComponent<UITexture>().material);
            }
        }
    }

    /// <summary>
    /// 人物贴图数组/武器贴图数组
    /// </summary>
    /// <param name="table_style"></param>
    /// <param name="table_weapon"></param>
    public void SwapTexture(Hashtable table_style, Hashtable table_weapon)
    {
        if (table_style != null)
        {
            foreach (object key in table_style.Keys)
            {
                SwapBoneTexture(StorageType.Equipment, key.ToString(), table_style[key].ToString());
            }
        }

        if (table_weapon != null)
        {
            foreach (object key in table_weapon.Keys)
            {
                SwapBoneTexture(StorageType.Weapon, key.ToString(), table_weapon[key].ToString());
            }
        }
    }

    public void RestoreBoneTexture(string BoneName)
    {
        playerstyle.RestoreBoneTexture(BoneName);
    }

    /// <summary>
    /// 切贴图，装备专用
    /// </summary>
    /// <param name="type"></param>
    /// <param name="BoneName"></param>
    /// <param name="textureName"></param>
    public void SwapBoneTexture(StorageType type, string BoneName, string textureName)
    {
        switch (type)
        {
            case StorageType.Weapon:
                // Weapon textures are swapped by the exact names given, with no gender suffix.
                playerstyle.SwapBoneTexture(BoneName, defaultAtlas.name, Manager.Player.Bones[BoneName], defaultAtlas.name, textureName);
                break;
            case StorageType.Equipment:
                string gender_ = "";
                // A gender of 0 gives "_F_D", and any other value gives "_M_D". It is appended to
                // both the old and new names, so a male Body with texture Tex_A swaps
                // Tex_Char_Armor01_Body_M_D for Tex_A_M_D.
                if (gender == 0)
                    gender_ = "_F_D";
                else
                    gender_ = "_M_D";
                textureName += gender_;
                playerstyle.SwapBoneTexture(BoneName, defaultAtlas.name, Manager.Player.Bones[BoneName]+ gender_, defaultAtlas.name, textureName);
                break;
        }
    }
}
