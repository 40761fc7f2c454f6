// Stand-in for the game's web API server (not rebuilt): a plain HTTP server on 127.0.0.1 and a free port, run in
// process by the examples and tests. It holds accounts, roles, bags and friends in memory (WebApiData.cs) and answers
// each page/method the client posts to, <Url>/<page>/<method> (<Url>/<method> when the page is empty), from what it
// holds and the posted form fields, in the reply format the client parses (WebApiCalls.cs). An unknown page/method
// gets 404.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// VCheck answers "AssetVersion,ClientVersion,ServiceFlag": flag 1 is maintenance; the client's version is 1.1.2.
		public string AssetVersion = "1.0";
		public string ClientVersion = "1.1.2";
		public int ServiceFlag = 0;
		// The one game server that Object/NewServers lists, at this server's own address and the Photon ports.
		public int ServerId = 1;
		public string ServerName = "Server 1";
		public readonly int PhotonPortC;
		public readonly int PhotonPortM;
		// The text of Object/Notice.
		public string Notice = string.Empty;
		// The tutorial step a new role starts at: 0 is the tutorial's start; above 25 it is done.
		public string NewRoleCourse = "0";
		// The level, gold and diamonds a new role starts with.
		public int NewRoleLevel = 1, NewRoleGold, NewRoleDiamonds;
		// The base damage and blood a new role starts with before its level and gear (the game table's 10 and 100).
		public float NewRoleDamage = 10;
		public int NewRoleHitPoint = 100;
		// The energy a new role starts with (the dungeons spend it).
		public int NewRoleEnergy = 100;

		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<Role> Roles = new List<Role>();

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		readonly object gate = new object();
		readonly Dictionary<string, Func<NameValueCollection, string>> calls;
		HttpListener listener;
		int lastId;

		// "127.0.0.1:port": the host the server list names. Url is the base the client posts to.
		public string Address { get; private set; }
		public string Url { get { return "http://" + Address + "/Api"; } }

		WebApiServer(int photonPortC, int photonPortM)
		{
			PhotonPortC = photonPortC;
			PhotonPortM = photonPortM;
			calls = new Dictionary<string, Func<NameValueCollection, string>>
			{
				{ "VCheck", VCheck },
				{ "Player/FindDAccount", FindDAccount },
				{ "Object/NewServers", NewServers },
				{ "Player/LoadUserInfo", LoadUserInfo },
				{ "Player/CreateNewRole", CreateNewRole },
				{ "Object/GetRankInfo", GetRankInfo },
				{ "Player/GetUserDetailInfo", GetUserDetailInfo },
				{ "Player/GetBaggage", GetBaggage },
				{ "Player/Friends", Friends },
				{ "Object/Notice", GetNotice },
				{ "Object/GetRobots", GetRobots },
				{ "Player/PVPBalance", PVPBalance },
				{ "Energy/CheckEnergy", CheckEnergy },
				{ "Player/PVEBalance", PVEBalance },
				{ "Player/PVETakeBrand", PVETakeBrand },
				{ "Store/Buy", Buy },
				{ "Player/BuyVIP", BuyVIP },
				{ "Player/GetUCOrder", GetUCOrder },
				{ "Sociaty/SociatyList", SociatyList },
				{ "Sociaty/CreateSociaty", CreateSociaty },
				{ "Sociaty/ApplyFor", ApplyFor },
				{ "Sociaty/HandleApplication", HandleApplication },
				{ "Sociaty/MemberList", MemberList },
				{ "Sociaty/ModifySociatyMessage", ModifySociatyMessage },
				{ "Sociaty/Promote", Promote },
				{ "Sociaty/QuitSociaty", QuitSociaty },
				{ "Object/CourseProgress", CourseProgress },
				{ "Player/JumpTutorials", JumpTutorials },
				{ "Player/PlayerCurrentProps", PlayerCurrentProps },
				{ "Player/SendEmail", SendEmail },
				{ "Player/GetEmail", GetEmail },
				{ "Player/ReadEmail", ReadEmail },
				{ "Player/RecieveEmailAttachment", RecieveEmailAttachment },
				{ "Player/ReturnEmail", ReturnEmail },
				{ "Player/DeleteEmail", DeleteEmail },
				{ "Player/Marry", Marry },
				{ "Player/AddFriend", AddFriend },
				{ "Player/UpdateBackFriend", UpdateBackFriend },
				{ "Player/DeleteFriend", DeleteFriend },
				{ "Player/UpdateHorn", UpdateHorn },
				{ "Player/EquipAndUnsnatch", EquipAndUnsnatch },
				{ "Store/Sale", Sale },
				{ "Store/Renew", Renew },
				{ "Player/OpenBox", OpenBox },
				{ "Player/OpenSpecialProps", OpenSpecialProps },
				{ "Player/AddDoubleExp", AddDoubleExp },
				{ "Equipment/Combining", Combining },
				{ "Equipment/RemoveUrberStone", RemoveUrberStone },
				{ "Equipment/InlayGemStone", InlayGemStone },
				{ "Equipment/RemoveGemStone", RemoveGemStone },
				{ "Equipment/Smelting", Smelting },
				{ "Player/UpdateTask", UpdateTask },
				{ "Player/SubmitTask", SubmitTask },
				{ "Object/Rewards", Rewards },
			};
		}

		// Listens on a free port of 127.0.0.1; the server list sends the client to the Photon ports given here.
		public static WebApiServer Start(int photonPortC, int photonPortM)
		{
			var server = new WebApiServer(photonPortC, photonPortM);
			for (int tries = 0; server.listener == null; tries++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					l.Start();
				}
				catch (HttpListenerException) when (tries < 10)
				{
					l.Close();
					continue;
				}
				server.listener = l;
				server.Address = "127.0.0.1:" + port;
			}
			new Thread(server.Serve) { IsBackground = true, Name = "WebApiServer" }.Start();
			return server;
		}

		public void Stop()
		{
			listener.Close();
		}

		public Account AddAccount(string channel, string name)
		{
			lock (gate)
			{
				var account = new Account { ID = ++lastId, Channel = channel, Name = name };
				Accounts.Add(account);
				return account;
			}
		}

		// A role of the account, with a new role's defaults.
		public Role AddRole(Account account, string name, int gender)
		{
			lock (gate)
			{
				var role = new Role { ID = ++lastId, Account = account, Name = name, Gender = gender, Course = NewRoleCourse,
					Level = NewRoleLevel, Gold = NewRoleGold, Diamonds = NewRoleDiamonds, Damage = NewRoleDamage, HitPoint = NewRoleHitPoint,
					Energy = NewRoleEnergy };
				account.Role = role;
				Roles.Add(role);
				return role;
			}
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			if (path.Equals("Api", StringComparison.OrdinalIgnoreCase) || path.StartsWith("Api/", StringComparison.OrdinalIgnoreCase))
				path = path.Substring(3).TrimStart('/');
			int status = 200;
			string reply;
			Func<NameValueCollection, string> call;
			if (!calls.TryGetValue(path, out call))
			{
				status = 404;
				reply = "no such page/method: " + path;
			}
			else
			{
				try
				{
					var form = Form(context.Request);
					lock (gate) reply = call(form);
				}
				catch (Exception e)
				{
					status = 500;
					reply = e.ToString();
				}
			}
			byte[] body = Encoding.UTF8.GetBytes(reply);
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		// The query string and the url-encoded form fields of the body.
		static NameValueCollection Form(HttpListenerRequest request)
		{
			var form = HttpUtility.ParseQueryString(request.Url.Query);
			if (request.HasEntityBody)
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
			return form;
		}

		static string Json(object value)
		{
			return JsonSerializer.Serialize(value, jsonOptions);
		}

		// A JSONH packed list: the key count, the keys, then each row's values in key order.
		static List<object> Pack(string[] keys, IEnumerable<object[]> rows)
		{
			var packed = new List<object> { keys.Length };
			packed.AddRange(keys);
			foreach (var row in rows) packed.AddRange(row);
			return packed;
		}
	}
}
