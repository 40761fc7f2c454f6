// Stand-in for the game's own Photon server (not rebuilt): one client connection and the operations it sends.
// In process, each operation is handled at once; what the server answers waits in the queue until the client takes
// it. A connection to a server in another process sends each operation over loopback TCP (PhotonWire) to that
// server's peer of this connection, and queues the events that come back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace LocalServers
{
	public sealed class PhotonPeer
	{
		readonly PhotonServer server;
		internal readonly int port;
		readonly Queue<PhotonEvent> events = new Queue<PhotonEvent>();
		// The server's side of a remote client: where its events go.
		readonly Action<PhotonEvent> sink;
		// The client's side of a server in another process.
		readonly TcpClient connection;
		internal ServerRoom room;
		internal bool inLobby;
		internal Hashtable Props = new Hashtable();

		// The player id the AppID carries (0 when it is no number).
		public readonly int UserId;
		public bool Connected { get; internal set; }
		// The actor number in the current room, 0 outside one.
		public int ActorId { get; internal set; }

		internal PhotonPeer(PhotonServer server, int port, string appId, Action<PhotonEvent> sink)
		{
			this.server = server;
			this.port = port;
			this.sink = sink;
			int.TryParse(appId, out UserId);
			Connected = true;
		}

		// Connected to the server at the other end: says who it is, then reads what the server sends.
		internal PhotonPeer(TcpClient connection, string appId, Hashtable profile)
		{
			this.connection = connection;
			int.TryParse(appId, out UserId);
			Connected = true;
			PhotonWire.Write(connection.GetStream(), new object[] { "Connect", appId, profile });
			new Thread(Receive) { IsBackground = true, Name = "PhotonPeer" }.Start();
		}

		void Receive()
		{
			try
			{
				while (true)
				{
					var message = (object[])PhotonWire.Read(connection.GetStream());
					if ((string)message[0] == "Disconnected") Connected = false;
					lock (events) events.Enqueue(new PhotonEvent((string)message[0], (Hashtable)message[1]));
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
			}
			if (!Connected) return;
			Connected = false;
			lock (events) events.Enqueue(new PhotonEvent("Disconnected", null));
		}

		internal void Send(string code, Hashtable data)
		{
			if (sink != null) sink(new PhotonEvent(code, data));
			else lock (events) events.Enqueue(new PhotonEvent(code, data));
		}

		public bool TryReceive(out PhotonEvent e)
		{
			if (server != null && Connected) lock (server.gate) server.Service();
			lock (events)
			{
				if (events.Count > 0) { e = events.Dequeue(); return true; }
			}
			e = null;
			return false;
		}

		public void Disconnect()
		{
			if (connection == null)
			{
				lock (server.gate) server.Drop(this);
				return;
			}
			Connected = false;
			connection.Close();
		}

		// True when the operation went to a server in another process; enums travel as their numbers.
		bool Forward(string operation, params object[] args)
		{
			if (connection == null) return false;
			var call = new object[args.Length + 1];
			call[0] = operation;
			for (int i = 0; i < args.Length; i++) call[i + 1] = args[i] is Enum ? Convert.ToInt32(args[i]) : args[i];
			try
			{
				if (Connected) PhotonWire.Write(connection.GetStream(), call);
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
			}
			return true;
		}

		// ---- lobby and rooms ----

		public void JoinLobby()
		{
			if (Forward(nameof(JoinLobby))) return;
			lock (server.gate)
			{
				if (!Connected || room != null) return;
				inLobby = true;
				Send("JoinedLobby", null);
				Send("RoomList", server.RoomList());
			}
		}

		public void CreateRoom(string name, bool visible, bool open, int maxPlayers, Hashtable props, string[] lobbyProps, Hashtable playerProps)
		{
			if (Forward(nameof(CreateRoom), name, visible, open, maxPlayers, props, lobbyProps, playerProps)) return;
			lock (server.gate)
			{
				if (!Connected) return;
				if (string.IsNullOrEmpty(name)) name = System.Guid.NewGuid().ToString();
				if (room != null || server.FindRoom(name) != null) { Send("CreateRoomFailed", null); return; }
				var r = new ServerRoom { Name = name, Visible = visible, Open = open, MaxPlayers = maxPlayers, LobbyProps = lobbyProps };
				if (props != null) PhotonServer.Merge(r.Props, props);
				server.rooms.Add(r);
				Enter(r, playerProps, true);
			}
		}

		public void JoinRoom(string name, Hashtable playerProps)
		{
			if (Forward(nameof(JoinRoom), name, playerProps)) return;
			lock (server.gate)
			{
				if (!Connected) return;
				var r = name == null ? null : server.FindRoom(name);
				if (room != null || r == null || !r.Open || (r.MaxPlayers > 0 && r.actors.Count >= r.MaxPlayers)) { Send("JoinRoomFailed", null); return; }
				Enter(r, playerProps, false);
			}
		}

		void Enter(ServerRoom r, Hashtable playerProps, bool created)
		{
			inLobby = false;
			room = r;
			ActorId = r.nextActor++;
			Props = new Hashtable();
			if (playerProps != null) PhotonServer.Merge(Props, playerProps);
			foreach (var p in r.actors) p.Send("PlayerJoined", new Hashtable { { "Actor", ActorId }, { "Props", PhotonServer.Copy(Props) } });
			r.actors.Add(this);
			var players = new Hashtable();
			foreach (var p in r.actors) players[p.ActorId] = PhotonServer.Copy(p.Props);
			Send("JoinedRoom", new Hashtable {
				{ "Name", r.Name }, { "Open", r.Open }, { "MaxPlayers", r.MaxPlayers }, { "Props", PhotonServer.Copy(r.Props) },
				{ "Actor", ActorId }, { "Master", r.Master }, { "Players", players }, { "Created", created } });
			foreach (var c in r.cache) Send(c.Code, (Hashtable)PhotonServer.Copy(c.Data));
			server.LobbyChanged();
		}

		public void LeaveRoom()
		{
			if (Forward(nameof(LeaveRoom))) return;
			lock (server.gate)
			{
				if (room == null) return;
				server.Leave(this);
				Send("LeftRoom", null);
			}
		}

		public void SetRoomProperties(Hashtable props)
		{
			if (Forward(nameof(SetRoomProperties), props)) return;
			lock (server.gate)
			{
				if (room == null || props == null) return;
				PhotonServer.Merge(room.Props, props);
				foreach (var p in room.actors) if (p != this) p.Send("RoomProperties", new Hashtable { { "Props", PhotonServer.Copy(props) } });
				server.LobbyChanged();
			}
		}

		public void SetRoomState(bool open, int maxPlayers)
		{
			if (Forward(nameof(SetRoomState), open, maxPlayers)) return;
			lock (server.gate)
			{
				if (room == null) return;
				room.Open = open;
				room.MaxPlayers = maxPlayers;
				foreach (var p in room.actors) if (p != this) p.Send("RoomState", new Hashtable { { "Open", open }, { "MaxPlayers", maxPlayers } });
				server.LobbyChanged();
			}
		}

		public void SetPlayerProperties(int actor, Hashtable props)
		{
			if (Forward(nameof(SetPlayerProperties), actor, props)) return;
			lock (server.gate)
			{
				if (room == null || props == null) return;
				var target = room.actors.Find(p => p.ActorId == actor);
				if (target == null) return;
				PhotonServer.Merge(target.Props, props);
				foreach (var p in room.actors) if (p != this) p.Send("PlayerProperties", new Hashtable { { "Actor", actor }, { "Props", PhotonServer.Copy(props) } });
			}
		}

		// ---- events inside the room (RPCs, instantiation): delivered by receivers, kept in the room's cache if asked ----

		public void RaiseEvent(string code, Hashtable data, Receivers receivers, Caching caching)
		{
			if (Forward(nameof(RaiseEvent), code, data, receivers, caching)) return;
			lock (server.gate)
			{
				if (room == null) return;
				int master = room.Master;
				foreach (var p in room.actors)
					if (receivers == Receivers.All || (receivers == Receivers.Others && p != this) || (receivers == Receivers.MasterClient && p.ActorId == master))
						p.Send(code, (Hashtable)PhotonServer.Copy(data));
				if (caching != Caching.None)
					room.cache.Add(new CachedEvent { Code = code, Data = (Hashtable)PhotonServer.Copy(data), Sender = ActorId, Global = caching == Caching.AddToRoomCacheGlobal });
			}
		}

		public void RaiseEvent(string code, Hashtable data, int targetActor)
		{
			if (Forward(nameof(RaiseEvent), code, data, targetActor)) return;
			lock (server.gate)
			{
				if (room == null) return;
				var target = room.actors.Find(p => p.ActorId == targetActor);
				if (target != null) target.Send(code, (Hashtable)PhotonServer.Copy(data));
			}
		}

		// Removes cached events of this code; senderActor 0 means anyone's, a null key any data, else data[key] must equal value.
		public void RemoveCachedEvents(string code, int senderActor, string key, object value)
		{
			if (Forward(nameof(RemoveCachedEvents), code, senderActor, key, value)) return;
			lock (server.gate)
			{
				if (room == null) return;
				room.cache.RemoveAll(c => c.Code == code && (senderActor == 0 || c.Sender == senderActor) && (key == null || Equals(c.Data[key], value)));
			}
		}

		// ---- the game's own operations ----

		// channel as the client numbers them; target "0" is everyone, else a player id (the sender gets his copy).
		public void Chat(int channel, string text, string target)
		{
			if (Forward(nameof(Chat), channel, text, target)) return;
			lock (server.gate)
			{
				if (!Connected) return;
				server.profiles.TryGetValue(UserId, out var profile);
				var data = new Hashtable { { "Channel", channel }, { "Text", text }, { "Profile", PhotonServer.Copy(profile ?? new Hashtable()) } };
				int to = 0;
				if (!string.IsNullOrEmpty(target) && target != "0" && !int.TryParse(target, out to)) return;
				foreach (var p in server.PortPeers(port, null))
					if (to == 0 || p.UserId == to || p.UserId == UserId) p.Send("Chat", (Hashtable)PhotonServer.Copy(data));
			}
		}

		public void Message(int type, string id, string name, string target)
		{
			if (Forward(nameof(Message), type, id, name, target)) return;
			lock (server.gate)
			{
				if (!Connected || !int.TryParse(target, out int to)) return;
				foreach (var p in server.PortPeers(port, null))
					if (p.UserId == to) p.Send("Message", new Hashtable { { "ID", id }, { "Name", name }, { "Type", type } });
			}
		}

		// Every player online on this port (with a known profile), as an "online" status each.
		public void PlayerListRefresh()
		{
			if (Forward(nameof(PlayerListRefresh))) return;
			lock (server.gate)
			{
				if (!Connected) return;
				var seen = new HashSet<int>();
				foreach (var p in server.PortPeers(port, null))
					if (server.profiles.ContainsKey(p.UserId) && seen.Add(p.UserId)) Send("PlayersStatus", server.Status(p.UserId, 1));
			}
		}

		// Hands data to every connection of a player, on any port (userId 0: to every other player).
		public void Push(int userId, string code, Hashtable data)
		{
			if (Forward(nameof(Push), userId, code, data)) return;
			lock (server.gate)
			{
				if (!Connected) return;
				foreach (var p in server.peers.ToArray())
					if (p != this && (userId == 0 ? p.UserId != UserId : p.UserId == userId)) p.Send(code, (Hashtable)PhotonServer.Copy(data));
			}
		}

		// Rooms are paired only with a waiting room of the same kind (flag and averageLevel are not used). players
		// holds "PlayerCount" and "RobotCount" of the asking room.
		public void RoomMatching(string roomName, int kind, int flag, Hashtable players, int averageLevel)
		{
			if (Forward(nameof(RoomMatching), roomName, kind, flag, players, averageLevel)) return;
			lock (server.gate)
			{
				if (!Connected) return;
				server.Match(new MatchRequest {
					peer = this, roomName = roomName, kind = kind, playerCount = Count(players, "PlayerCount"), robotCount = Count(players, "RobotCount") });
			}
		}

		static int Count(Hashtable players, string key)
		{
			return players != null && players[key] != null ? int.Parse(players[key].ToString()) : 0;
		}

		public void TreasureHunt(int tier)
		{
			if (Forward(nameof(TreasureHunt), tier)) return;
			lock (server.gate)
			{
				if (!Connected) return;
				int id = server.Draw(tier);
				Send("TreasureHunt", new Hashtable { { "ID", id } });
				if (server.Prize != null)
					foreach (var e in server.Prize(UserId, tier, id))
						foreach (var p in server.peers.ToArray())
							if (p.UserId == UserId) p.Send(e.Code, (Hashtable)PhotonServer.Copy(e.Data));
			}
		}
	}
}
