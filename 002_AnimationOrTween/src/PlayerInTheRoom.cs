/*
 * Builds and seats one networked room member from its Photon instantiation data. Start first
 * builds the avatar from entries 0–3 of that data. It then picks a seat: for a player-owned view
 * it waits for the owner's "position" custom property; for a scene view it reads the seat from the
 * data. Finally it parents itself under that seat's anchor and reports the seat to
 * LittleRoomController. KickYou and Update remove the entry when the host kicks it or its owner is
 * gone.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerInTheRoom : Photon.MonoBehaviour
{
    int curretPoistion;
    public PhotonPlayer photonPlayer;
    GameObject playerAvartar;
    public SmoothMoves.BoneAnimation bAnimation;

    public object[] info;


	// Use this for initialization
    IEnumerator Start()
    {
        print("PlayerInTheRoom" + Time.time);

        if (!photonView.isSceneView)
        {
            photonPlayer = this.photonView.owner;
        }

        // The data layout differs by branch: for player views index 8 holds the particle name,
        // while for scene views index 8 holds the seat and index 19 the particle name.
        info = this.photonView.instantiationData;
        AddAvartar((string)info[0], (string)info[1], (Hashtable)info[2], (Hashtable)info[3]);

        if (photonPlayer != null)
        {
            // The owner's seat may not have been assigned yet when the view appears, so this polls
            // once per frame until the "position" key exists.
            while (!photonPlayer.customProperties.ContainsKey("position"))
            {
                yield return 1;
            }

            curretPoistion = (int)photonPlayer.customProperties["position"];

            if (this.photonView.isMine)
            {
                LittleRoomController.mInstance.myPosition = curretPoistion;
            }

            ShowPartical((string)info[8]);
        }
        else
        {
            curretPoistion = (int)info[8];

            // Only the client that controls a scene-view entry schedules its automatic ready, so
            // the seat is marked ready once rather than once per client.
            if (this.photonView.isMine)
            {
                StartCoroutine (RandomReady ());
            }

            ShowPartical((string)info[19]);
        }

        SetPosition(curretPoistion);
        LittleRoomController.mInstance.SetRoomShow(curretPoistion, info, this.gameObject);
	}

    /// <summary>
    /// An empty name means no effect. The offset is set before parenting, so with no parent it is a
    /// world position; parenting keeps it 0.4 units in front of this object at half scale.
    /// </summary>
    void ShowPartical(string _s)
    {
        if (_s != string.Empty)
        {
            GameObject _go = Instantiate(Resources.Load("FX/Gen/" + _s, typeof(GameObject))) as GameObject;
            _go.transform.localPosition = transform.position + new Vector3(0, 0, -0.4f);
            _go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            _go.transform.parent = transform;
        }
    }

    IEnumerator RandomReady()
    {
        // Float Range gives a random delay between 1 and 5 seconds before the seat is marked
        // ready.
        float _t = UnityEngine.Random.Range(1f, 5f);
        yield return new WaitForSeconds(_t);

        LittleRoomController.mInstance.SetIsReady(curretPoistion, true, false);
    }

    public void KickYou()
    {
        // The master client destroys scene-view entries for everyone. The local owner of a player
        // entry leaves to the lobby instead and sees a removal notice; other clients do nothing.
        if (PhotonNetwork.isMasterClient && this.photonView.isSceneView)
        {
            PhotonNetwork.Destroy(this.photonView);
        }
        else if (this.photonView.isMine && !this.photonView.isSceneView)
        {
            if (LittleRoomController.mInstance != null)
            {
                LittleRoomController.mInstance.LeaveRoomToLobby();
            }

            TextTip.mInstance.Show("你已被房主移除出房间");
        }
    }

    void AddAvartar(string gender, string wt, Hashtable w, Hashtable e)
    {
        playerAvartar = AvartarController.mInstance.InsByHas(gender, w, e);

        // The bone animation is cached publicly so other code can drive the avatar.
        bAnimation = playerAvartar.GetComponent<SmoothMoves.BoneAnimation>();

        StartCoroutine(PlayDefaultAnimation(gender, wt));

        // Local position, rotation and scale are reset after parenting so the avatar sits exactly
        // on this object's origin at unit scale.
        playerAvartar.transform.parent = this.gameObject.transform;
        playerAvartar.transform.localPosition = new Vector3(0, 0, 0);
        playerAvartar.transform.localEulerAngles = new Vector3(0, 0, 0);
        playerAvartar.transform.localScale = new Vector3(1, 1, 1);
    }

    IEnumerator PlayDefaultAnimation(string gender, string wt)
    {
        // The short delay gives the freshly built avatar a frame to set up before playing, e.g.
        // gender "girl" and wt "1" play "girl_1_I".
        yield return new WaitForSeconds(0.1f);
        bAnimation.Play(gender + "_" + wt + "_I");
    }

    void SetPosition(int _pos)
    {
        // Seats 0–3 map to the controller's anchors; any other value leaves the parent unchanged,
        // but the local offset and scale below still apply.
        switch (_pos)
        {
            case 0: if (LittleRoomController.mInstance) { transform.parent = LittleRoomController.mInstance.position0.transform; } break;
            case 1: if (LittleRoomController.mInstance) { transform.parent = LittleRoomController.mInstance.position1.transform; } break;
            case 2: if (LittleRoomController.mInstance) { transform.parent = LittleRoomController.mInstance.position2.transform; } break;
            case 3: if (LittleRoomController.mInstance) { transform.parent = LittleRoomController.mInstance.position3.transform; } break;
        }

        transform.localPosition = new Vector3(0, -67, -1);
        transform.localScale = new Vector3(150, 150, 150);
    }

    // Update is called once per frame
    void Update()
    {
        // kick or leave
        if (photonView.owner == null && !photonView.isSceneView)
        {
            // Scene views are excluded, so only player-owned entries are removed here.
            Destroy(gameObject);
        }
    }
}
