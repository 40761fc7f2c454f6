/*
 * Shows one player's face animation above their avatar, then hides it after a delay and, for the
 * local player, turns the face button back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class FaceAnimationController : TextureFunctionMonoBehaviour
{
    public BoneAnimation style;
    public TextureAtlas defaultAtlas;
    public int LodKey;
    public string palyerID;
    public string key;
    public Camera uiCamera;
    public GameObject target;
    private TweenAlpha ta;
    public bool isCopy;

    void Start()
    {
    }

    /// <summary>
    /// Restores the 0.015 scale, swaps the "Exp" bone's E_B01_01 texture for E_B01_ plus key from
    /// defaultAtlas, plays, and starts a fresh Hide coroutine on each call.
    /// </summary>
    public void ReSet() {
        gameObject.transform.localScale = new Vector3(0.015f, 0.015f, 1);
        style.SwapBoneTexture("Exp", defaultAtlas.name, "E_B01_01", defaultAtlas.name, "E_B01_" + key);
        style.Play();
        StartCoroutine(Hide());
    }

    /// <summary>
    /// The scale drops to zero after 5 s. Two seconds later, if palyerID matches the local player's
    /// ID, the face button is enabled again, 7 s after the face started.
    /// </summary>
    private IEnumerator Hide() {
        yield return new WaitForSeconds(5f);
        gameObject.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(2f);
        if (Manager.Player.ID.ToString() == palyerID) {
            FaceController.mySelf.HideButton(true);
        }
    }

    void Update()
    {
    }
}
