// Stand-in for Photon PUN's PhotonNetwork (client side) with the game's own additions (chat, messages, the online
// player list, treasure hunt, guild sync, the two server ports). Only the members the game calls. It talks to the
// in-process Photon server stand-in (stubs/GameServer); replies are dispatched each frame by the hidden
// "PhotonMono" object and reach the scene's behaviours as messages, as PUN sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LocalServers;
using UnityEngine;

public static partial class PhotonNetwork
{
	/// <summary>
	/// Keeps the client's connection, lobby, room and player state in static fields and changes it
	/// only as the in-process server's events are drained by Service, so a call such as CreateRoom,
	/// JoinRoom or LeaveRoom takes effect only once its reply event is dispatched. Network objects
	/// are built locally at once and announced to the room as an Instantiate event. Their view ids
	/// are the owner's actor number times MAX_VIEW_IDS plus a counter: actor 2 with counter 5 gives
	/// 2005, and DestroyOwnedBy gets 2 back as 2005 / 1000. RPCs travel as Rpc events whose
	/// arguments Encode and Decode carry across, and Execute finds the [RPC] methods by reflection.
	/// </summary>
	public const int MAX_VIEW_IDS = 1000;

	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static ChatMessageType ChatType;
	public static string ChatMessage;
	public static SourceRoom SourceRoom;
	public static int TreasureHuntID;

	static PhotonPeer peer;
	static ConnectionState state;
	static PhotonHandler handler;
	static bool inLobby, roomListReceived, queueRunning = true, connectFailed;
	static Room currentRoom;
	static PhotonPlayer localPlayer = new PhotonPlayer(-1, true);
	static readonly SortedDictionary<int, PhotonPlayer> players = new SortedDictionary<int, PhotonPlayer>();
	static int masterId;
	static readonly List<RoomInfo> roomList = new List<RoomInfo>();
	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static readonly Dictionary<int, GameObject> instantiated = new Dictionary<int, GameObject>();
	static readonly Dictionary<int, object[]> instantiationData = new Dictionary<int, object[]>();
	static int lastViewId;

	public static bool connected { get { return state == ConnectionState.Connected && peer != null && peer.Connected && handler; } }
	public static bool insideLobby { get { return connected && inLobby; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer player { get { return localPlayer; } }
	public static PhotonPlayer masterClient { get { return currentRoom == null ? null : Find(masterId); } }
	public static bool isMasterClient { get { return currentRoom != null && masterId == localPlayer.ID; } }
	public static PhotonPlayer[] playerList { get { return new List<PhotonPlayer>(players.Values).ToArray(); } }
	public static bool isMessageQueueRunning { get { return queueRunning; } set { queueRunning = value; } }

	// ---- connection ----

	public static void ConnectUsingSettings(string gameVersion)
	{
		// gameVersion is never used in this stub, unlike PUN, where clients that connect with
		// different game versions are kept apart and don't see each other's rooms.
		if (state != ConnectionState.Disconnected && peer != null && peer.Connected && handler)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return;
		}
		if (peer != null) peer.Disconnect();
		Clear();
		if (!handler)
		{
			// A fresh engine (the player started again): nothing of the last run is paused any more.
			queueRunning = true;
			var go = new GameObject("PhotonMono");
			go.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		var s = PhotonServerSettings;
		peer = PhotonServer.Connect(s.ServerAddress, s.ServerPortM, s.AppID, null);
		state = peer == null ? ConnectionState.Disconnected : ConnectionState.Connecting;
		connectFailed = peer == null;
	}

	public static void Disconnect()
	{
		if (peer == null) return;
		peer.Disconnect();
		state = ConnectionState.Disconnecting;
	}

	static void Clear()
	{
		LeftRoomCleanup();
		inLobby = roomListReceived = false;
		roomList.Clear();
	}

	static void LeftRoomCleanup()
	{
		foreach (var id in new List<int>(instantiated.Keys)) DestroyLocal(id);
		currentRoom = null;
		players.Clear();
		masterId = 0;
		localPlayer.ID = -1;
	}

	// ---- rooms ----

	public static RoomInfo[] GetRoomList() { return roomList.ToArray(); }

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		CreateRoom(roomName, isVisible, isOpen, maxPlayers, null, null);
	}

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!connected || currentRoom != null) { Debug.LogError("CreateRoom() failed. Client is not connected or already in a room."); return; }
		peer.CreateRoom(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby, localPlayer.customProperties);
	}

	public static void JoinRoom(string roomName)
	{
		if (!connected || currentRoom != null) { Debug.LogError("JoinRoom() failed. Client is not connected or already in a room."); return; }
		peer.JoinRoom(roomName, localPlayer.customProperties);
	}

	public static void JoinRoom(RoomInfo listedRoom) { JoinRoom(listedRoom.name); }

	public static void LeaveRoom()
	{
		if (peer == null || currentRoom == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return; }
		peer.LeaveRoom();
	}

	internal static void SendRoomProperties(Hashtable props) { if (peer != null && currentRoom != null) peer.SetRoomProperties(props); }
	internal static void SendRoomState(bool open, int maxPlayers) { if (peer != null && currentRoom != null) peer.SetRoomState(open, maxPlayers); }
	internal static void SendPlayerProperties(PhotonPlayer target, Hashtable props)
	{
		if (peer != null && currentRoom != null && target.ID > 0) peer.SetPlayerProperties(target.ID, props);
	}

	static PhotonPlayer Find(int id)
	{
		PhotonPlayer p;
		return players.TryGetValue(id, out p) ? p : null;
	}

	// ---- the game's own operations ----

	// Chat, messages and the guild's sync go by the chat connection (PhotonChatNetwork).
	public static void ChatSend(int channel, string message, string target) { PhotonChatNetwork.ChatSend(channel, message, target); }

	public static void MessageSend(int type, string id, string name, string target) { PhotonChatNetwork.MessageSend(type, id, name, target); }

	public static void SyncSociatyId(int sociatyId, int playerId, string message) { PhotonChatNetwork.SyncSociatyId(sociatyId, playerId, message); }

	// The draw is answered with OnTreasureHunt; TreasureHuntID then holds the prize row's id.
	public static void TreasureHunt(int type) { if (connected) peer.TreasureHunt(type); }

	// ---- instantiation ----

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Instantiate(prefabName, position, rotation, group, data, false);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		return Instantiate(prefabName, position, rotation, group, data, true);
	}

	static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, bool scene)
	{
		if (!connected || currentRoom == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state); return null; }
		var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (!prefab) { Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + prefabName + "]. Please verify you have this gameobject in a Resources folder."); return null; }
		int count = prefab.GetComponentsInChildren<PhotonView>(true).Length;
		if (count == 0) { Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName); return null; }
		var ids = new int[count];
		for (int i = 0; i < count; i++) ids[i] = AllocateViewID(scene ? 0 : localPlayer.ID);
		var ev = new Hashtable { { "Prefab", prefabName }, { "Position", Encode(position) }, { "Rotation", Encode(rotation) }, { "Group", group }, { "Data", Encode(data) }, { "Views", ids }, { "Id", ids[0] } };
		peer.RaiseEvent("Instantiate", ev, Receivers.Others, scene ? Caching.AddToRoomCacheGlobal : Caching.AddToRoomCache);
		return DoInstantiate(prefabName, position, rotation, data, ids);
	}

	static int AllocateViewID(int owner)
	{
		for (int n = 0; n < MAX_VIEW_IDS - 1; n++)
		{
			lastViewId = lastViewId % (MAX_VIEW_IDS - 1) + 1;
			int id = owner * MAX_VIEW_IDS + lastViewId;
			if (!views.ContainsKey(id)) return id;
		}
		throw new Exception("AllocateViewID() failed. User " + owner + " is out of viewIDs.");
	}

	// The prefab's views carry the ids while it is copied, so the copy's Awake already sees its owner.
	static GameObject DoInstantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, int[] ids)
	{
		var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (!prefab) { Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + prefabName + "]."); return null; }
		var prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		instantiationData[ids[0]] = data;
		for (int i = 0; i < prefabViews.Length && i < ids.Length; i++) prefabViews[i].SetIds(ids[i], ids[0]);
		GameObject go;
		try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { foreach (var v in prefabViews) v.SetIds(0, 0); }
		instantiated[ids[0]] = go;
		foreach (var v in go.GetComponentsInChildren<PhotonView>(true)) Register(v);
		return go;
	}

	internal static object[] InstantiationDataOf(int instantiationId)
	{
		object[] d;
		return instantiationData.TryGetValue(instantiationId, out d) ? d : null;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView == null || currentRoom == null) return;
		int id = targetView.instantiationId;
		if (id == 0 || !instantiated.ContainsKey(id)) { Debug.LogError("Failed to 'network-remove' GameObject because it's not instantiated over the network: " + targetView.name); return; }
		if (!targetView.isMine && !isMasterClient) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + targetView); return; }
		peer.RemoveCachedEvents("Instantiate", 0, "Id", id);
		foreach (var v in instantiated[id].GetComponentsInChildren<PhotonView>(true)) peer.RemoveCachedEvents("Rpc", 0, "View", v.viewID);
		peer.RaiseEvent("Destroy", new Hashtable { { "Id", id } }, Receivers.Others, Caching.None);
		DestroyLocal(id);
	}

	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
	{
		if (currentRoom == null || targetPlayer == null) return;
		peer.RemoveCachedEvents("Instantiate", targetPlayer.ID, null, null);
		peer.RaiseEvent("DestroyPlayer", new Hashtable { { "Actor", targetPlayer.ID } }, Receivers.Others, Caching.None);
		DestroyOwnedBy(targetPlayer.ID);
	}

	public static void RemoveAllInstantiatedObjects()
	{
		if (!isMasterClient) { Debug.LogError("Couldn't call RemoveAllInstantiatedObjects as only the master client is allowed to call this."); return; }
		peer.RemoveCachedEvents("Instantiate", 0, null, null);
		peer.RaiseEvent("DestroyAll", null, Receivers.Others, Caching.None);
		foreach (var id in new List<int>(instantiated.Keys)) DestroyLocal(id);
	}

	public static void RemoveAllBufferedMessages()
	{
		if (!isMasterClient) { Debug.LogError("Couldn't call RemoveAllBufferedMessages as only the master client is allowed to call this."); return; }
		peer.RemoveCachedEvents("Rpc", 0, null, null);
	}

	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		if (currentRoom == null || targetPlayer == null) return;
		if (!targetPlayer.isLocal && !isMasterClient) { Debug.LogError("Error; Only the MasterClient can call RemoveRPCs for other players."); return; }
		peer.RemoveCachedEvents("Rpc", targetPlayer.ID, null, null);
	}

	static void DestroyOwnedBy(int actor)
	{
		foreach (var id in new List<int>(instantiated.Keys)) if (id / MAX_VIEW_IDS == actor) DestroyLocal(id);
	}

	static void DestroyLocal(int id)
	{
		GameObject go;
		if (!instantiated.TryGetValue(id, out go)) return;
		instantiated.Remove(id);
		instantiationData.Remove(id);
		if (!go) return;
		foreach (var v in go.GetComponentsInChildren<PhotonView>(true)) Unregister(v);
		UnityEngine.Object.Destroy(go);
	}

	// ---- views and RPCs ----

	internal static void Register(PhotonView view)
	{
		if (view.viewID != 0) views[view.viewID] = view;
	}

	internal static void Unregister(PhotonView view)
	{
		PhotonView known;
		if (views.TryGetValue(view.viewID, out known) && known == (object)view) views.Remove(view.viewID);
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (currentRoom == null) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped."); return; }
		var ev = RpcEvent(view, methodName, parameters);
		switch (target)
		{
			case PhotonTargets.All:
				peer.RaiseEvent("Rpc", ev, Receivers.Others, Caching.None);
				Execute(view, methodName, parameters);
				break;
			case PhotonTargets.AllBuffered:
				peer.RaiseEvent("Rpc", ev, Receivers.Others, Caching.AddToRoomCache);
				Execute(view, methodName, parameters);
				break;
			case PhotonTargets.Others:
				peer.RaiseEvent("Rpc", ev, Receivers.Others, Caching.None);
				break;
			case PhotonTargets.OthersBuffered:
				peer.RaiseEvent("Rpc", ev, Receivers.Others, Caching.AddToRoomCache);
				break;
			case PhotonTargets.MasterClient:
				if (isMasterClient) Execute(view, methodName, parameters);
				else peer.RaiseEvent("Rpc", ev, Receivers.MasterClient, Caching.None);
				break;
		}
	}

	internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, object[] parameters)
	{
		if (currentRoom == null) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped."); return; }
		if (targetPlayer.ID == localPlayer.ID) Execute(view, methodName, parameters);
		else peer.RaiseEvent("Rpc", RpcEvent(view, methodName, parameters), targetPlayer.ID);
	}

	static Hashtable RpcEvent(PhotonView view, string methodName, object[] parameters)
	{
		return new Hashtable { { "View", view.viewID }, { "Method", methodName }, { "Args", Encode(parameters) } };
	}

	static void ExecuteRpc(int viewId, string methodName, object[] args)
	{
		PhotonView view;
		if (!views.TryGetValue(viewId, out view) || !view)
		{
			Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewId + " but this PhotonView does not exist!");
			return;
		}
		Execute(view, methodName, args);
	}

	// Calls every method of that name marked [RPC] on the view's behaviours whose parameters fit the arguments;
	// a method taking one array gets the whole argument list.
	static void Execute(PhotonView view, string methodName, object[] args)
	{
		args = args ?? new object[0];
		bool found = false;
		foreach (var mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			var seen = new HashSet<MethodInfo>();
			for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !IsRpc(m) || !seen.Add(m.GetBaseDefinition())) continue;
					var ps = m.GetParameters();
					object[] call = null;
					if (Fits(ps, args)) call = args;
					else if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(args)) call = new object[] { args };
					if (call == null) continue;
					found = true;
					try
					{
						var r = m.Invoke(mb, call);
						if (r is IEnumerator e) mb.StartCoroutine(e);
					}
					catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
				}
		}
		if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [RPC] property that takes " + args.Length + " argument(s).");
	}

	static bool IsRpc(MethodInfo m)
	{
		foreach (var a in m.GetCustomAttributes(true))
			if (a.GetType().Name == "RPC" || a.GetType().Name == "RPCAttribute") return true;
		return false;
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			Type pt = ps[i].ParameterType;
			if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}

	// The engine's Vector3 and Quaternion travel as their numbers, a PhotonPlayer as its actor number (and comes back
	// as that player of the room).
	static object Encode(object v)
	{
		if (v is PhotonPlayer p) return new CustomValue('P', p.ID);
		if (v is Vector3 a) return new CustomValue('V', a.x, a.y, a.z);
		if (v is Quaternion q) return new CustomValue('Q', q.x, q.y, q.z, q.w);
		if (v is Hashtable h) { var c = new Hashtable(); foreach (DictionaryEntry e in h) c[e.Key] = Encode(e.Value); return c; }
		if (v is object[] list) return Array.ConvertAll(list, Encode);
		return v;
	}

	static object Decode(object v)
	{
		if (v is CustomValue c)
		{
			var n = c.Parts;
			if (c.Type == 'P') return Find((int)n[0]);
			if (c.Type == 'V') return new Vector3((float)n[0], (float)n[1], (float)n[2]);
			return new Quaternion((float)n[0], (float)n[1], (float)n[2], (float)n[3]);
		}
		if (v is Hashtable h) { var t = new Hashtable(); foreach (DictionaryEntry e in h) t[e.Key] = Decode(e.Value); return t; }
		if (v is object[] list) return Array.ConvertAll(list, Decode);
		return v;
	}

	// ---- incoming: run each frame by PhotonHandler while the message queue runs ----

	internal static void Service()
	{
		if (connectFailed)
		{
			connectFailed = false;
			SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
		}
		if (state == ConnectionState.Disconnecting) { Disconnected(); return; }
		PhotonEvent e;
		while (queueRunning && peer != null && peer.TryReceive(out e)) Dispatch(e);
	}

	static void Disconnected()
	{
		state = ConnectionState.Disconnected;
		peer = null;
		// A room is left with the connection, and its scripts hear so first.
		bool wasInRoom = currentRoom != null;
		Clear();
		if (wasInRoom) SendMonoMessage("OnLeftRoom", null);
		SendMonoMessage("OnDisconnectedFromPhoton", null);
	}

	static void Dispatch(PhotonEvent e)
	{
		var d = e.Data;
		switch (e.Code)
		{
			case "Connected":
				state = ConnectionState.Connected;
				SendMonoMessage("OnConnectedToPhoton", null);
				if (peer != null) peer.JoinLobby();
				break;
			case "Disconnected":
				Disconnected();
				break;
			case "JoinedLobby":
				inLobby = true;
				roomListReceived = false;
				SendMonoMessage("OnJoinedLobby", null);
				break;
			case "RoomList":
				roomList.Clear();
				foreach (Hashtable r in (object[])d["Rooms"])
					roomList.Add(new RoomInfo((string)r["Name"], (Hashtable)r["Props"], (bool)r["Open"], (int)r["MaxPlayers"], (int)r["PlayerCount"]));
				SendMonoMessage(roomListReceived ? "OnReceivedRoomListUpdate" : "OnReceivedRoomList", null);
				roomListReceived = true;
				break;
			case "JoinedRoom":
				inLobby = false;
				currentRoom = new Room((string)d["Name"], (Hashtable)d["Props"], (bool)d["Open"], (int)d["MaxPlayers"]);
				localPlayer.ID = (int)d["Actor"];
				masterId = (int)d["Master"];
				players.Clear();
				foreach (DictionaryEntry p in (Hashtable)d["Players"])
					players[(int)p.Key] = (int)p.Key == localPlayer.ID ? localPlayer : new PhotonPlayer((int)p.Key, false) { customProperties = (Hashtable)p.Value };
				if ((bool)d["Created"]) SendMonoMessage("OnCreatedRoom", null);
				SendMonoMessage("OnJoinedRoom", null);
				break;
			case "CreateRoomFailed":
				SendMonoMessage("OnPhotonCreateRoomFailed", null);
				break;
			case "JoinRoomFailed":
				SendMonoMessage("OnPhotonJoinRoomFailed", null);
				break;
			case "LeftRoom":
				LeftRoomCleanup();
				SendMonoMessage("OnLeftRoom", null);
				if (peer != null) peer.JoinLobby();
				break;
			case "PlayerJoined":
			{
				var p = new PhotonPlayer((int)d["Actor"], false) { customProperties = (Hashtable)d["Props"] };
				players[p.ID] = p;
				SendMonoMessage("OnPhotonPlayerConnected", p);
				break;
			}
			case "PlayerLeft":
			{
				int actor = (int)d["Actor"];
				var p = Find(actor);
				players.Remove(actor);
				DestroyOwnedBy(actor);
				int oldMaster = masterId;
				masterId = (int)d["Master"];
				if (p != null) SendMonoMessage("OnPhotonPlayerDisconnected", p);
				if (masterId != oldMaster) SendMonoMessage("OnMasterClientSwitched", masterClient);
				break;
			}
			case "RoomProperties":
				if (currentRoom != null) Merge(currentRoom.customProperties, (Hashtable)d["Props"]);
				break;
			case "RoomState":
				if (currentRoom != null) currentRoom.SetState((bool)d["Open"], (int)d["MaxPlayers"]);
				break;
			case "PlayerProperties":
			{
				var p = Find((int)d["Actor"]);
				if (p != null) Merge(p.customProperties, (Hashtable)d["Props"]);
				break;
			}
			case "Instantiate":
				DoInstantiate((string)d["Prefab"], (Vector3)Decode(d["Position"]), (Quaternion)Decode(d["Rotation"]), (object[])Decode(d["Data"]), (int[])d["Views"]);
				break;
			case "Destroy":
				DestroyLocal((int)d["Id"]);
				break;
			case "DestroyPlayer":
				DestroyOwnedBy((int)d["Actor"]);
				break;
			case "DestroyAll":
				foreach (var id in new List<int>(instantiated.Keys)) DestroyLocal(id);
				break;
			case "Rpc":
				ExecuteRpc((int)d["View"], (string)d["Method"], (object[])Decode(d["Args"]));
				break;
			case "TreasureHunt":
				TreasureHuntID = (int)d["ID"];
				SendMonoMessage("OnTreasureHunt", null);
				break;
			default:
				DispatchChat(e.Code, d);
				break;
		}
	}

	// Chat, messages and the online players, as either connection (this one or PhotonChatNetwork's) receives them.
	internal static void DispatchChat(string code, Hashtable d)
	{
		switch (code)
		{
			case "Chat":
				ChatType = (ChatMessageType)(int)d["Channel"];
				ChatMessage = ((Hashtable)d["Profile"])["Name"] + ":" + d["Text"];
				SendMonoMessage("OnChat", null);
				break;
			case "Message":
				SendMonoMessage("OnMessagesReceive", d);
				break;
			case "PlayersStatus":
				SendMonoMessage("OnPlayersStatus", d);
				break;
		}
	}

	internal static void Merge(Hashtable into, Hashtable props)
	{
		foreach (DictionaryEntry e in props)
			if (e.Value == null) into.Remove(e.Key); else into[e.Key] = e.Value;
	}

	// As PUN does: the message goes to every GameObject that holds an active behaviour.
	internal static void SendMonoMessage(string methodName, object parameter)
	{
		var sent = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			if (!sent.Add(mb.gameObject)) continue;
			if (parameter != null) mb.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			else mb.gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
