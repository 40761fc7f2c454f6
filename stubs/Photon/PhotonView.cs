// Stand-in for Photon PUN's PhotonView: the network id of an object (owner * 1000 + number; owner 0 is the scene),
// its instantiation data, and RPCs by target.
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	[SerializeField] int viewIdField;
	[SerializeField] internal int instantiationId;
	bool registered;

	// Set by the scene for the views it holds; the same on every client.
	public int viewID
	{
		get { return viewIdField; }
		set
		{
			if (registered) PhotonNetwork.Unregister(this);
			viewIdField = value;
			if (registered) PhotonNetwork.Register(this);
		}
	}
	internal void SetIds(int viewId, int instantiation) { viewIdField = viewId; instantiationId = instantiation; }

	public int ownerId { get { return viewIdField / PhotonNetwork.MAX_VIEW_IDS; } }
	public bool isSceneView { get { return ownerId == 0; } }
	public PhotonPlayer owner
	{
		get
		{
			if (isSceneView) return null;
			foreach (var p in PhotonNetwork.playerList) if (p.ID == ownerId) return p;
			return null;
		}
	}
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient); } }
	public object[] instantiationData { get { return PhotonNetwork.InstantiationDataOf(instantiationId); } }

	void Awake()
	{
		registered = true;
		PhotonNetwork.Register(this);
	}

	void OnDestroy() { PhotonNetwork.Unregister(this); }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
	}

	public override string ToString() { return "View (" + viewIdField + ") on " + name; }
}
