// Stand-in for Photon PUN's PhotonPlayer: a player in the room, by actor number, with his custom properties.
using System.Collections;

public class PhotonPlayer
{
	public readonly bool isLocal;
	public string name = "";

	public PhotonPlayer(int id, bool isLocal)
	{
		ID = id;
		this.isLocal = isLocal;
		customProperties = new Hashtable();
	}

	public int ID { get; internal set; }
	public Hashtable customProperties { get; internal set; }
	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	// Merged here at once (a null value removes the key) and sent to the room for the others.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		PhotonNetwork.Merge(customProperties, propertiesToSet);
		PhotonNetwork.SendPlayerProperties(this, propertiesToSet);
	}

	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}
