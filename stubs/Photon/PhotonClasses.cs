// Stand-in for Photon PUN's small classes: Photon.MonoBehaviour (photonView), the server settings the game fills in
// (AppID = player id, address and its two ports), and the hidden "PhotonMono" behaviour that dispatches what the
// server sent, once a frame.
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class ServerSettings
{
	public string AppID = "";
	public string ServerAddress = "localhost";
	// PortM: rooms and battles (PhotonNetwork); PortC: chat (PhotonChatNetwork).
	public int ServerPortM = 5055;
	public int ServerPortC = 5056;
}

internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.Service(); }
}
