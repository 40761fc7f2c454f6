// Stand-in for Photon PUN's PhotonNetwork, the game's own addition: the list of online players (of the game's own
// Player type), filled by the game's OnPlayersStatus handlers.
using System.Collections.Generic;

public static partial class PhotonNetwork
{
	public static Dictionary<int, Player> PlayerList = new Dictionary<int, Player>();

	// Asks the server for every online player again; the answers come as OnPlayersStatus.
	public static void PlayerListRefresh()
	{
		if (!connected) return;
		lock (PlayerList) PlayerList.Clear();
		peer.PlayerListRefresh();
	}
}
