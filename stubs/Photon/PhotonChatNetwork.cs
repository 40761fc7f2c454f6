// Stand-in for Photon PUN's PhotonChatNetwork, the game's own addition: its second connection, on the chat port.
// Only the members the game calls. It talks to the in-process Photon server stand-in (stubs/GameServer) as
// PhotonNetwork does; what the server sent is dispatched each frame by the hidden "PhotonChatMono" object.
using UnityEngine;
using System.Collections;
using LocalServers;

/// <summary>
/// The game's second Photon connection, on the chat port (ServerPortC) with the same AppID (the
/// player id). It carries the chat channels, the messages between players (friend requests,
/// invites), the online-player list, room matching and the pushes that tell another player's
/// client to update itself (mail, bag, money, marriage, friends, guild). Chat, messages and the
/// online players reach the scene's behaviours as PhotonNetwork hands them on (OnChat,
/// OnMessagesReceive, OnPlayersStatus), room matching as OnRoomMatching. The connection sends no
/// connect or disconnect message: those belong to PhotonNetwork.
/// </summary>
public static class PhotonChatNetwork
{
	static PhotonPeer peer;
	static bool isConnected;
	static GameObject handler;

	public static bool connected
	{
		get { return isConnected && peer != null && peer.Connected && handler; }
	}

	/// <summary>
	/// Connects with the profile the other players see in their online list (Gander "0" female,
	/// "1" male, as the lists read it).
	/// </summary>
	public static void ConnectUsingSettings(string gameVersion)
	{
		if (peer != null)
		{
			peer.Disconnect();
		}
		isConnected = false;
		if (!handler)
		{
			handler = new GameObject("PhotonChatMono");
			handler.hideFlags = HideFlags.HideInHierarchy;
			Object.DontDestroyOnLoad(handler);
			handler.AddComponent<ChatHandler>();
		}
		Hashtable profile = new Hashtable();
		profile.Add("Name", Manager.Player.NeckName);
		profile.Add("Gander", Manager.Player.Gender == "M" ? "1" : "0");
		profile.Add("UserLevel", BaseAttributes.UserLevel);
		profile.Add("Sociaty", Manager.Player.Sociaty);
		profile.Add("FightingCapacity", ((Player)Manager.Player).FightingCapacity);
		ServerSettings s = PhotonNetwork.PhotonServerSettings;
		peer = PhotonServer.Connect(s.ServerAddress, s.ServerPortC, s.AppID, profile);
	}

	public static void Disconnect()
	{
		if (peer != null)
		{
			peer.Disconnect();
		}
		peer = null;
		isConnected = false;
	}

	/// <summary>
	/// channel: 2 world, 4 system, 5 private; target "0" is everyone, else the player id.
	/// </summary>
	public static void ChatSend(int channel, string message, string target)
	{
		if (connected) peer.Chat(channel, message, target);
	}

	/// <summary>
	/// Answered at the target player as OnMessagesReceive(Hashtable{ID, Name, Type}).
	/// </summary>
	public static void MessageSend(int type, string id, string name, string target)
	{
		if (connected) peer.Message(type, id, name, target);
	}

	/// <summary>
	/// Answered with OnRoomMatching(Hashtable{RoomName, PlayerCount, RobotCount}); RoomName "0" when
	/// no other room was waiting.
	/// </summary>
	public static void RoomMatching(string roomName, int kind, int flag, Hashtable players, int averageLevel)
	{
		if (connected) peer.RoomMatching(roomName, kind, flag, players, averageLevel);
	}

	/// <summary>
	/// Tells the player a mail waits for him.
	/// </summary>
	public static void NewEmail(int playerId)
	{
		Hashtable data = new Hashtable();
		data.Add("PlayerID", playerId);
		Push(playerId, "NewEmail", data);
	}

	/// <summary>
	/// Puts an item in the player's bag as the sender's side already did on the server.
	/// </summary>
	public static void SyncBag(int playerId, int itemId, int typeId, int storageType, int count, int effectiveTime, int level)
	{
		Hashtable data = new Hashtable();
		data.Add("ID", itemId);
		data.Add("TypeID", typeId);
		data.Add("StorageType", storageType);
		data.Add("Count", count);
		data.Add("ET", effectiveTime);
		data.Add("Level", level);
		Push(playerId, "SyncBag", data);
	}

	/// <summary>
	/// The payer's changes of gold, diamond and shell, for the player of that nickname, who gets
	/// what was paid.
	/// </summary>
	public static void SyncMoney(int gold, int diamond, int shell, string nickname)
	{
		Hashtable data = new Hashtable();
		data.Add("Gold", gold);
		data.Add("Diamond", diamond);
		data.Add("Shell", shell);
		data.Add("Name", nickname);
		Push(0, "SyncMoney", data);
	}

	public static void Marry(int playerId, int partnerId, int marryType, bool isMarry)
	{
		Hashtable data = new Hashtable();
		data.Add("PlayerID", playerId);
		data.Add("IsMarry", isMarry);
		Push(partnerId, "Marry", data);
	}

	public static void AddFriend(int friendId, int playerId)
	{
		Hashtable data = new Hashtable();
		data.Add("PlayerID", playerId);
		Push(friendId, "AddFriend", data);
	}

	/// <summary>
	/// playerId 0 tells every player of the guild its new motto.
	/// </summary>
	public static void SyncSociatyId(int sociatyId, int playerId, string message)
	{
		Hashtable data = new Hashtable();
		data.Add("SociatyId", sociatyId);
		data.Add("PlayerID", playerId);
		data.Add("Message", message);
		Push(playerId, ChatType.SyncSociatyId.ToString(), data);
	}

	static void Push(int playerId, string code, Hashtable data)
	{
		if (connected) peer.Push(playerId, code, data);
	}

	static void Service()
	{
		PhotonEvent e;
		while (peer != null && peer.TryReceive(out e))
		{
			Dispatch(e);
		}
	}

	static void Dispatch(PhotonEvent e)
	{
		Hashtable d = e.Data;
		switch (e.Code)
		{
			case "Connected":
				isConnected = true;
				break;
			case "Disconnected":
				peer = null;
				isConnected = false;
				break;
			case "RoomMatching":
				PhotonNetwork.SendMonoMessage("OnRoomMatching", d);
				break;
			case "NewEmail":
				UpButtonsController.hasNewEmail = true;
				break;
			case "SyncBag":
			{
				StorageItem item = ItemsInfo.mInstance.AutoAddByID((int)d["ID"], (int)d["TypeID"], (int)d["Count"], (int)d["StorageType"]);
				// A double-exp book is read at once and not stored: there is no item.
				if (item == null) break;
				item.EffectiveTime = (int)d["ET"];
				item.level = (int)d["Level"];
				break;
			}
			case "SyncMoney":
				if ((string)d["Name"] == Manager.Player.NeckName)
				{
					BaseAttributes.UpdateAttributes(-(int)d["Gold"], -(int)d["Diamond"], -(int)d["Shell"], 0);
				}
				break;
			case "Marry":
				Manager.Player.Partner = (bool)d["IsMarry"] ? (int)d["PlayerID"] : 0;
				break;
			case "AddFriend":
				ContactController.My.Reset();
				break;
			case "SyncSociatyId":
				if ((int)d["PlayerID"] == Manager.Player.ID)
				{
					Manager.Player.SociatyId = (int)d["SociatyId"];
					Manager.Player.SociatyMessage = (string)d["Message"];
				}
				else if ((int)d["PlayerID"] == 0 && (int)d["SociatyId"] == Manager.Player.SociatyId)
				{
					Manager.Player.SociatyMessage = (string)d["Message"];
				}
				break;
			default:
				PhotonNetwork.DispatchChat(e.Code, d);
				break;
		}
	}

	class ChatHandler : MonoBehaviour
	{
		void Update()
		{
			Service();
		}
	}
}
