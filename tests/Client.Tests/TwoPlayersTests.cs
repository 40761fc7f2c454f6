// Two players on one pair of servers: the game in this process and another player's client, as a second run of the
// example is, over loopback TCP to the Photon server stand-in at the ports the server list names.
using System.Collections;
using System.Threading;
using LocalServers;
using UnityEngine;
using Xunit;

public class TwoPlayersTests : System.IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	// Steps frames until the other client has received an event that fits, for at most ten seconds.
	internal static PhotonEvent Await(PhotonPeer other, System.Predicate<PhotonEvent> fits)
	{
		for (int i = 0; i < 600; i++)
		{
			while (other.TryReceive(out var e)) if (fits(e)) return e;
			UnityHost.Step();
			Thread.Sleep(5);
		}
		return null;
	}

	[Fact]
	public void AnotherProcesssPlayerSeesTheWelcomeAndHisWorldChatReachesTheChatPanel()
	{
		var other = PhotonServer.Connect("127.0.0.1", session.Web.PhotonPortC, "77",
			new Hashtable { { "Name", "乙" }, { "Gander", "0" }, { "UserLevel", 3 }, { "Sociaty", "" }, { "FightingCapacity", 0 } });
		session.EnterMainScene("Hero");

		var welcome = Await(other, e => e.Code == "Chat");
		Assert.Equal(4, welcome.Data["Channel"]);
		Assert.Contains("热烈欢迎 <Hero> 上线", (string)welcome.Data["Text"]);

		other.Chat(2, "你好", "0");
		var chat = GameObject.Find("DontDestroyUI/Chat/Messages/MessageGO").GetComponent<UILabel>();
		Session.Until(() => { Thread.Sleep(5); return chat.text.Contains("乙:你好"); });
		other.Disconnect();
	}
}
