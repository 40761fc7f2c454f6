// Stand-in for the game's own Photon server (not rebuilt), run in process and served over loopback TCP to clients
// in other processes. Plain: it holds what the clients sent (rooms, properties, cached events, profiles, matching
// requests) and answers from it. It knows nothing of the client's types: it deals in strings, numbers, bools,
// Hashtables, arrays and CustomValues.
//
// A server listens in process on one or more "address:port" names (Listen), and over TCP on free ports of 127.0.0.1
// (Serve); PhotonServer.Connect hands a client a PhotonPeer, in process where this process holds the name, else over
// TCP to the address's host and the port.
// Operations are the peer's methods; what the server sends back waits in the peer's queue (TryReceive) as
// PhotonEvents. Codes and their data:
//   Connected {}                 JoinedLobby {}          RoomList {Rooms: object[] of {Name, Open, MaxPlayers, PlayerCount, Props}}
//   JoinedRoom {Name, Open, MaxPlayers, Props, Actor, Master, Players: {actor: props}, Created}
//   CreateRoomFailed {}  JoinRoomFailed {}  LeftRoom {}  PlayerJoined {Actor, Props}  PlayerLeft {Actor, Master}
//   RoomProperties {Props}  RoomState {Open, MaxPlayers}  PlayerProperties {Actor, Props}
//   any code a client raises (RaiseEvent), with its own data
//   Chat {Channel, Text, Profile}  Message {ID, Name, Type}  PlayersStatus {Type 1|0, ID, profile...}
//   RoomMatching {RoomName, PlayerCount, RobotCount}  TreasureHunt {ID}  any code a client pushes (Push)
//   Disconnected {}
// Chat, messages and presence stay among the peers of the port they were sent on; a push reaches every connection
// of its player, as do the events of a draw's Prize, and what the web API tells a player (Tell) his connections on
// one port. Presence is told only of players whose profile some connection sent; a new connection hears of the
// players already online on its port.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace LocalServers
{
	public enum Receivers { All, Others, MasterClient }
	public enum Caching { None, AddToRoomCache, AddToRoomCacheGlobal }

	public sealed class PhotonEvent
	{
		public readonly string Code;
		public readonly Hashtable Data;
		public PhotonEvent(string code, Hashtable data) { Code = code; Data = data ?? new Hashtable(); }
	}

	public sealed class PhotonServer
	{
		static readonly Dictionary<string, PhotonServer> listening = new Dictionary<string, PhotonServer>(StringComparer.OrdinalIgnoreCase);

		// Seconds; a matching request waits this long for another room before it is answered "0".
		public double MatchWaitSeconds = 10;
		public Func<double> Clock;
		public Random Random = new Random();
		readonly string drawTablePath;
		// Given the player, the tier and the row of each draw; the events it returns are pushed to the player's
		// connections (the prize paid where the player's role is held).
		public Func<int, int, int, IEnumerable<PhotonEvent>> Prize;
		List<Hashtable> drawTable;
		internal readonly List<PhotonPeer> peers = new List<PhotonPeer>();
		internal readonly List<ServerRoom> rooms = new List<ServerRoom>();
		internal readonly Dictionary<int, Hashtable> profiles = new Dictionary<int, Hashtable>();
		internal readonly List<MatchRequest> waiting = new List<MatchRequest>();
		readonly List<string> names = new List<string>();
		// Every operation and event is handled under this lock: TCP clients are served on threads of their own.
		internal readonly object gate = new object();
		readonly List<TcpListener> tcpListeners = new List<TcpListener>();
		readonly List<TcpClient> tcpClients = new List<TcpClient>();
		Timer serviceTimer;

		// drawTablePath: a JSON file whose "Draw" array holds the treasure rows ({ID, DrawKind, Percentage, ...}).
		public PhotonServer(string drawTablePath = null)
		{
			this.drawTablePath = drawTablePath;
			var watch = Stopwatch.StartNew();
			Clock = () => watch.Elapsed.TotalSeconds;
		}

		public void Listen(string address, int port)
		{
			string key = address + ":" + port;
			listening[key] = this;
			names.Add(key);
		}

		// Listens on a free port of 127.0.0.1 for clients in other processes; returns the port.
		public int Serve()
		{
			var tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			lock (gate)
			{
				tcpListeners.Add(tcp);
				if (serviceTimer == null) serviceTimer = new Timer(_ => { lock (gate) Service(); }, null, 100, 100);
			}
			new Thread(() => AcceptClients(tcp, port)) { IsBackground = true, Name = "PhotonServer:" + port }.Start();
			return port;
		}

		// Stops listening and drops every connection.
		public void Stop()
		{
			lock (gate)
			{
				foreach (var n in names) if (listening.TryGetValue(n, out var s) && s == this) listening.Remove(n);
				names.Clear();
				foreach (var p in peers)
				{
					p.Send("Disconnected", null);
					p.Connected = false;
					p.room = null;
					p.inLobby = false;
				}
				peers.Clear();
				rooms.Clear();
				waiting.Clear();
				foreach (var l in tcpListeners) l.Stop();
				foreach (var c in tcpClients) c.Close();
				tcpListeners.Clear();
				tcpClients.Clear();
				if (serviceTimer != null) serviceTimer.Dispose();
				serviceTimer = null;
			}
		}

		// Null when no server listens there. appId is the player's id; profile is what the others see of him.
		public static PhotonPeer Connect(string address, int port, string appId, Hashtable profile)
		{
			if (address == null) return null;
			if (listening.TryGetValue(address + ":" + port, out var server))
				lock (server.gate) return server.Accept(port, appId, profile, null);
			var client = new TcpClient();
			try
			{
				if (client.ConnectAsync(new Uri("tcp://" + address).Host, port).Wait(2000)) return new PhotonPeer(client, appId, profile);
			}
			catch (Exception e) when (e is AggregateException || e is SocketException || e is UriFormatException || e is IOException)
			{
			}
			client.Close();
			return null;
		}

		// How the game's other servers reach a player: the event goes to each of his connections on that port.
		public void Tell(int port, int userId, string code, Hashtable data)
		{
			lock (gate)
				foreach (var p in peers)
					if (p.port == port && p.UserId == userId) p.Send(code, (Hashtable)Copy(data));
		}

		void AcceptClients(TcpListener tcp, int port)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = tcp.AcceptTcpClient();
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				lock (gate) tcpClients.Add(client);
				new Thread(() => ServeClient(client, port)) { IsBackground = true, Name = "PhotonServer client" }.Start();
			}
		}

		// A client in another process: its hello makes its peer here, then each operation it sends is that peer's call.
		void ServeClient(TcpClient client, int port)
		{
			var stream = client.GetStream();
			PhotonPeer peer = null;
			try
			{
				var hello = (object[])PhotonWire.Read(stream);
				lock (gate) peer = Accept(port, (string)hello[1], (Hashtable)hello[2], e => Write(stream, e));
				while (true) Invoke(peer, (object[])PhotonWire.Read(stream));
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
			}
			if (peer != null) peer.Disconnect();
			lock (gate) tcpClients.Remove(client);
			client.Close();
		}

		static void Write(Stream stream, PhotonEvent e)
		{
			try
			{
				PhotonWire.Write(stream, new object[] { e.Code, e.Data });
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
			}
		}

		// {operation, arguments...}: the PhotonPeer method of that name and argument count; enums came as numbers.
		static void Invoke(PhotonPeer peer, object[] call)
		{
			var args = new object[call.Length - 1];
			Array.Copy(call, 1, args, 0, args.Length);
			foreach (var m in typeof(PhotonPeer).GetMethods())
			{
				var ps = m.GetParameters();
				if (m.Name != (string)call[0] || ps.Length != args.Length) continue;
				for (int i = 0; i < ps.Length; i++)
					if (ps[i].ParameterType.IsEnum) args[i] = Enum.ToObject(ps[i].ParameterType, args[i]);
				m.Invoke(peer, args);
				return;
			}
		}

		PhotonPeer Accept(int port, string appId, Hashtable profile, Action<PhotonEvent> sink)
		{
			var peer = new PhotonPeer(this, port, appId, sink);
			if (profile != null)
			{
				if (!profiles.TryGetValue(peer.UserId, out var known)) profiles[peer.UserId] = known = new Hashtable();
				foreach (DictionaryEntry e in profile) known[e.Key] = e.Value;
			}
			bool first = !peers.Exists(p => p.port == port && p.UserId == peer.UserId);
			peers.Add(peer);
			peer.Send("Connected", null);
			if (first && profiles.ContainsKey(peer.UserId))
				foreach (var p in PortPeers(port, peer)) p.Send("PlayersStatus", Status(peer.UserId, 1));
			// The new connection hears of each player already online on the port, as a presence server tells.
			var online = new HashSet<int> { peer.UserId };
			foreach (var p in PortPeers(port, peer))
				if (profiles.ContainsKey(p.UserId) && online.Add(p.UserId)) peer.Send("PlayersStatus", Status(p.UserId, 1));
			return peer;
		}

		internal void Drop(PhotonPeer peer)
		{
			if (!peer.Connected) return;
			if (peer.room != null) Leave(peer);
			peer.Connected = false;
			peer.inLobby = false;
			peers.Remove(peer);
			waiting.RemoveAll(w => w.peer == peer);
			if (profiles.ContainsKey(peer.UserId) && !peers.Exists(p => p.port == peer.port && p.UserId == peer.UserId))
				foreach (var p in PortPeers(peer.port, null)) p.Send("PlayersStatus", Status(peer.UserId, 0));
		}

		internal IEnumerable<PhotonPeer> PortPeers(int port, PhotonPeer except)
		{
			return peers.FindAll(p => p.port == port && p != except);
		}

		internal Hashtable Status(int userId, int type)
		{
			var h = new Hashtable();
			if (type == 1 && profiles.TryGetValue(userId, out var profile)) foreach (DictionaryEntry e in profile) h[e.Key] = Copy(e.Value);
			h["Type"] = type;
			h["ID"] = userId;
			return h;
		}

		internal ServerRoom FindRoom(string name) { return rooms.Find(r => r.Name == name); }

		internal void Leave(PhotonPeer peer)
		{
			var room = peer.room;
			room.actors.Remove(peer);
			room.cache.RemoveAll(c => c.Sender == peer.ActorId && !c.Global);
			peer.room = null;
			int left = peer.ActorId;
			peer.ActorId = 0;
			if (room.actors.Count == 0) rooms.Remove(room);
			else foreach (var p in room.actors) p.Send("PlayerLeft", new Hashtable { { "Actor", left }, { "Master", room.Master } });
			LobbyChanged();
		}

		internal void LobbyChanged()
		{
			foreach (var p in peers) if (p.inLobby) p.Send("RoomList", RoomList());
		}

		internal Hashtable RoomList()
		{
			var list = new List<object>();
			foreach (var r in rooms)
			{
				if (!r.Visible) continue;
				var props = new Hashtable();
				if (r.LobbyProps != null)
					foreach (var k in r.LobbyProps) if (r.Props.ContainsKey(k)) props[k] = Copy(r.Props[k]);
				list.Add(new Hashtable { { "Name", r.Name }, { "Open", r.Open }, { "MaxPlayers", r.MaxPlayers }, { "PlayerCount", r.actors.Count }, { "Props", props } });
			}
			return new Hashtable { { "Rooms", list.ToArray() } };
		}

		// Answers the matching requests that waited long enough without a partner.
		internal void Service()
		{
			double now = Clock();
			foreach (var w in waiting.ToArray())
				if (now - w.time >= MatchWaitSeconds)
				{
					waiting.Remove(w);
					w.peer.Send("RoomMatching", new Hashtable { { "RoomName", "0" }, { "PlayerCount", 0 }, { "RobotCount", 0 } });
				}
		}

		internal void Match(MatchRequest request)
		{
			waiting.RemoveAll(w => w.roomName == request.roomName);
			var other = waiting.Find(w => w.kind == request.kind);
			if (other == null)
			{
				request.time = Clock();
				waiting.Add(request);
				return;
			}
			// The room that waited hosts the match; each side is told the other side's counts.
			waiting.Remove(other);
			other.peer.Send("RoomMatching", new Hashtable { { "RoomName", other.roomName }, { "PlayerCount", request.playerCount }, { "RobotCount", request.robotCount } });
			request.peer.Send("RoomMatching", new Hashtable { { "RoomName", other.roomName }, { "PlayerCount", other.playerCount }, { "RobotCount", other.robotCount } });
		}

		// A row of the tier, drawn with its Percentage as weight; 0 when the tier has no rows.
		internal int Draw(int tier)
		{
			if (drawTable == null) drawTable = LoadDrawTable(drawTablePath);
			var rows = drawTable.FindAll(r => (int)r["DrawKind"] == tier);
			int total = 0;
			foreach (var r in rows) total += (int)r["Percentage"];
			if (rows.Count == 0) return 0;
			int roll = Random.Next(Math.Max(total, 1));
			foreach (var r in rows)
			{
				roll -= (int)r["Percentage"];
				if (roll < 0) return (int)r["ID"];
			}
			return (int)rows[rows.Count - 1]["ID"];
		}

		static List<Hashtable> LoadDrawTable(string path)
		{
			var rows = new List<Hashtable>();
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return rows;
			using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("Draw", out var draw)) return rows;
				foreach (var row in draw.EnumerateArray())
					rows.Add(new Hashtable { { "ID", Number(row, "ID") }, { "DrawKind", Number(row, "DrawKind") }, { "Percentage", Number(row, "Percentage") } });
			}
			return rows;
		}

		static int Number(JsonElement row, string key)
		{
			if (!row.TryGetProperty(key, out var v)) return 0;
			return v.ValueKind == JsonValueKind.Number ? v.GetInt32() : int.Parse(v.GetString());
		}

		// What goes over the wire is a copy: tables and arrays are copied, other values passed on.
		internal static object Copy(object v)
		{
			if (v is Hashtable h)
			{
				var c = new Hashtable();
				foreach (DictionaryEntry e in h) c[e.Key] = Copy(e.Value);
				return c;
			}
			if (v is Array a)
			{
				var c = (Array)a.Clone();
				for (int i = 0; i < c.Length; i++) c.SetValue(Copy(c.GetValue(i)), i);
				return c;
			}
			return v;
		}

		internal static void Merge(Hashtable into, Hashtable props)
		{
			foreach (DictionaryEntry e in props)
				if (e.Value == null) into.Remove(e.Key); else into[e.Key] = Copy(e.Value);
		}
	}

	internal sealed class ServerRoom
	{
		public string Name;
		public bool Visible, Open;
		public int MaxPlayers;
		public Hashtable Props = new Hashtable();
		public string[] LobbyProps;
		public readonly List<PhotonPeer> actors = new List<PhotonPeer>();
		public readonly List<CachedEvent> cache = new List<CachedEvent>();
		public int nextActor = 1;
		// The master client is the actor with the lowest number.
		public int Master { get { int m = 0; foreach (var a in actors) if (m == 0 || a.ActorId < m) m = a.ActorId; return m; } }
	}

	internal sealed class CachedEvent
	{
		public string Code;
		public Hashtable Data;
		public int Sender;
		public bool Global;
	}

	internal sealed class MatchRequest
	{
		public PhotonPeer peer;
		public string roomName;
		public int kind, playerCount, robotCount;
		public double time;
	}
}
