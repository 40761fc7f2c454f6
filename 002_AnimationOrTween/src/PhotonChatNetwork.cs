using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalServers;

/// <summary>
/// The game's second Photon connection, on the chat port (ServerPortC) with the same AppID (the
/// player id). It carries the chat channels, the messages between players (friend requests,
/// invites), the online-player list, room matching and the pushes that tell another player's
/// client to update itself (mail, bag, money, marriage, friends, guild). What the server sends is
/// dispatched once a frame by a hidden "PhotonChatMono" object and reaches the scene's behaviours
/// as the messages OnChat, OnMessagesReceive, OnPlayersStatus and OnRoomMatching, as
/// PhotonNetwork sends its own; chat lands in PhotonNetwork.ChatType and ChatMessage, which OnChat
/// reads. The connection sends no connect or disconnect message: those belong to PhotonNetwork.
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
			case "Chat":
				PhotonNetwork.ChatType = (ChatMessageType)(int)d["Channel"];
				PhotonNetwork.ChatMessage = ((Hashtable)d["Profile"])["Name"] + ":" + d["Text"];
				SendMonoMessage("OnChat", null);
				break;
			case "Message":
				SendMonoMessage("OnMessagesReceive", d);
				break;
			case "PlayersStatus":
				SendMonoMessage("OnPlayersStatus", d);
				break;
			case "RoomMatching":
				SendMonoMessage("OnRoomMatching", d);
				break;
			case "NewEmail":
				UpButtonsController.hasNewEmail = true;
				break;
			case "SyncBag":
			{
				StorageItem item = ItemsInfo.mInstance.AutoAddByID((int)d["ID"], (int)d["TypeID"], (int)d["Count"], (int)d["StorageType"]);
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
		}
	}

	// As PhotonNetwork does: the message goes to every GameObject that holds an active behaviour.
	static void SendMonoMessage(string methodName, object parameter)
	{
		List<GameObject> sent = new List<GameObject>();
		foreach (MonoBehaviour mb in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			if (sent.Contains(mb.gameObject)) continue;
			sent.Add(mb.gameObject);
			if (parameter != null) mb.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			else mb.gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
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
