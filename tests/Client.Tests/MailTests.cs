// Mail, chat, friends and marriage between two players, through the example's scenes: the player of this process and
// another one, whose client is a Photon connection over TCP and his posts to the web API, or who signs in here in turn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LocalServers;
using UnityEngine;
using Xunit;
using static Session;

/// <summary>
/// Drives mail, chat, friend requests and marriage proposals between the player signed in through
/// the client's scenes and other roles that exist only in the web API's records. Those other roles
/// act through a Photon connection made with Connect, whose events Await reads, and through form
/// posts to the web API made with Post and Mail. Some tests first sign in one role to act, then
/// sign in another in the same process through session.ChooseServer. Assertions check both the
/// roles' server-side data and the client's own state. xUnit builds a new instance for each test,
/// so every test gets its own Session, released in Dispose.
/// </summary>
public class MailTests : IDisposable
{
	readonly Session session = new Session();

	public void Dispose() { session.Dispose(); }

	// The mail list's row of that title.
	static UserEmailItem Row(string title)
	{
		// Matches the row by suffix, so a label with text before the title still fits; First
		// throws if no row in the grid matches.
		return GameObject.Find("UI Root/Email/EmailPanel/Grid").GetComponentsInChildren<UserEmailItem>().First(r => r.title.text.EndsWith(title));
	}

	// The contacts' row whose label starts so, in any of its grids.
	static GameObject Contact(string label)
	{
		// FirstOrDefault gives null when no label matches, and the method then returns null, which
		// lets callers wait for a row to appear or disappear.
		var row = GameObject.Find("DontDestroyUI/Contacts").GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.text.StartsWith(label));
		return row == null ? null : row.transform.parent.gameObject;
	}

	// Another player's role, which has done the tutorial.
	Role Other(string name, Action<Role> set = null)
	{
		// The account name is "9" followed by the account count plus one, so each new account gets
		// a different name while accounts are only ever added; with two accounts already held, the
		// next is "93".
		var role = session.Web.AddRole(session.Web.AddAccount("AD", "9" + (session.Web.Accounts.Count + 1)), name, 0);
		role.Course = "30";
		// The callback runs after Course is set, so it can override any default set here.
		if (set != null) set(role);
		return role;
	}

	// That player's client connection on a Photon port, once the server has taken it.
	static PhotonPeer Connect(Role role, int port)
	{
		// The server knows the client by the role's ID as a string, and the table gives the
		// properties the server shows for that player.
		var peer = PhotonServer.Connect("127.0.0.1", port, role.ID.ToString(),
			new Hashtable { { "Name", role.Name }, { "Gander", "0" }, { "UserLevel", role.Level }, { "Sociaty", "" }, { "FightingCapacity", 0 } });
		// Await returns null when no event fits in time, so this fails the test when the server
		// never accepts the connection.
		Assert.NotNull(Await(peer, e => e.Code == "Connected"));
		return peer;
	}

	// A call of another player's client to the web API.
	string Post(string call, params (string Key, object Value)[] form)
	{
		using (var http = new HttpClient())
		{
			// Every value is turned into a string with ToString and sent URL-encoded.
			var fields = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Key, f.Value.ToString())));
			// Blocks on both tasks and returns the response body as text, whatever the status
			// code.
			return http.PostAsync(session.Web.Url + "/" + call, fields).Result.Content.ReadAsStringAsync().Result;
		}
	}

	string Mail(Role from, string to, string title, int diamonds = 0, string attachment = "")
	{
		// The title is also sent as the content, and diamonds is the price the receiver pays to
		// collect the attachment.
		return Post("Player/SendEmail", ("PI", from.ID), ("ET", to), ("T", title), ("TYP", 2), ("C", title), ("PS", 0), ("PD", diamonds), ("A", attachment));
	}

	static PhotonEvent Await(PhotonPeer peer, Predicate<PhotonEvent> fits) { return TwoPlayersTests.Await(peer, fits); }

	[Fact]
	public void AnItemMailedWithAPriceIsCollectedItsPriceGoesToTheSenderAndBothAreTold()
	{
		// Hera needs at least the 30-diamond price, and her 100 makes the numbers after payment
		// exact.
		var hera = Other("Hera", r => r.Diamonds = 100);
		var hero = session.EnterMainScene("Hero", r => r.Bag.Add(new BagItem { ID = 900, Kind = "LCI", Type = 1 }));
		// Hera's client is connected before the mail is sent, so the NewEmail notice can reach it.
		var heraAway = Connect(hera, session.Web.PhotonPortC);
		Open("DontDestroyUI/UpButtons/Mail", "EmailScene");
		Click("UI Root/Email/Write");
		Type("UI Root/Email/Send/Addresser", "Hera");
		Type("UI Root/Email/Send/Title", "礼物");
		Type("UI Root/Email/Send/Content", "收下");
		Type("UI Root/Email/Send/DiamondPay", "30");
		// Double-clicking the bag slot moves the item into the mail's attachment storage, which
		// the next line checks.
		DoubleClick(GameObject.Find("UI Root/BackPack/StoneGrid/Grid/Slot(Clone)"));
		Assert.Equal("幸运符", BackpackShow.copy_storage_Email_Send.items[0].name);
		Click("UI Root/Email/Send/SendButton");
		Until(() => Tip("发送成功"));
		// The item leaves the sender's bag as soon as the mail is sent, before anyone collects it.
		Assert.Empty(hero.Bag);
		Assert.Equal(("LCI", 1, 30), hera.Mails.Select(m => (m.Item.Kind, m.Item.Type, m.PriceDiamonds)).Single());
		Assert.NotNull(Await(heraAway, e => e.Code == "NewEmail"));
		heraAway.Disconnect();

		// Hero's client connects before Hera signs in here, so the SyncMoney event for the payment
		// reaches it.
		var heroAway = Connect(hero, session.Web.PhotonPortC);
		session.ChooseServer(hera.Account.Name, "Hera");
		Until(() => Application.loadedLevelName == "MainScene");
		UnityHost.Frames(2);
		// The mail button's tween is enabled when Hera has unread mail.
		Assert.True(MainSceneController.mInstance.buttonMail.GetComponent<TweenScale>().enabled);
		Open("UI Root/MainScene/buttonMail", "EmailScene");
		Until(() => GameObject.Find("UI Root/Email/EmailPanel/Grid/UserMail(Clone)") != null);
		Click("UI Root/Email/EmailPanel/Grid/UserMail(Clone)");
		Assert.Equal("30", Text("UI Root/Email/Detail/diamondPay"));
		Click("UI Root/Email/Detail/Pay");
		Click("UI Root/Email/PayTip/Confirm");
		Until(() => Tip("物品已进入你的背包"));
		// 100 - 30 leaves Hera 70, and Hero, who started with none, gets the 30.
		Assert.Equal((70, 30), (hera.Diamonds, hero.Diamonds));
		Assert.Equal(70, BaseAttributes.Diamond);
		Assert.Equal(("LCI", 1, 1), hera.Bag.Select(i => (i.Kind, i.Type, i.Count)).Single());
		Assert.Contains("幸运符", ItemsInfo.items_Stone.Where(i => i != null).Select(i => i.name));
		var paid = Await(heroAway, e => e.Code == "SyncMoney");
		// The money event reaches the sender with -30 and Hero's name.
		Assert.Equal((-30, "Hero"), ((int)paid.Data["Diamond"], (string)paid.Data["Name"]));
		// Collecting also sends Hero a result mail from Hera.
		Until(() => hero.Mails.Any(m => m.Title == "[附件收取结果]" && m.From == hera));
		heroAway.Disconnect();
	}

	[Fact]
	public void AMailsPriceIsPaidOnceAndNotWithoutTheMoney()
	{
		// Hero owns both items that the two mails attach, so both mails can be sent.
		var hero = Other("Hero", r => r.Bag.AddRange(new[] { new BagItem { ID = 900, Kind = "LCI", Type = 1 }, new BagItem { ID = 901, Kind = "GSI", Type = 1 } }));
		var hera = session.EnterMainScene("Hera", r => r.Diamonds = 10);
		Mail(hero, "Hera", "宝石", 5, "4&0&901&1&1");
		// This price of 30 is more than Hera's 10 diamonds, while the other mail's price of 5 is
		// not.
		Mail(hero, "Hera", "符", 30, "7&0&900&1&1");
		Open("UI Root/MainScene/buttonMail", "EmailScene");
		Until(() => GameObject.Find("UI Root/Email/EmailPanel/Grid/UserMail(Clone)") != null);

		Row("符").gameObject.SendMessage("OnClick");
		Click("UI Root/Email/Detail/Pay");
		Click("UI Root/Email/PayTip/Confirm");
		Until(() => Tip("你的货币不足!"));
		// A refused payment moves no diamonds and no item.
		Assert.Equal((10, 0), (hera.Diamonds, hero.Diamonds));
		Assert.Empty(hera.Bag);

		UnityHost.Run(1);
		Row("宝石").gameObject.SendMessage("OnClick");
		Click("UI Root/Email/Detail/Pay");
		Click("UI Root/Email/PayTip/Confirm");
		Until(() => Tip("物品已进入你的背包"));
		UnityHost.Run(1);
		// Paying a second time for the collected mail is refused, so the 5 diamonds move only
		// once: Hera goes from 10 to 5 and Hero from 0 to 5.
		Click("UI Root/Email/Detail/Pay");
		Until(() => Tip("物品不存在!"));
		Assert.Equal((5, 5), (hera.Diamonds, hero.Diamonds));
		Assert.Equal(("GSI", 1), hera.Bag.Select(i => (i.Kind, i.Count)).Single());
	}

	[Fact]
	public void ARowDeletedWithItsItemReturnsItToTheSenderAndOneWithoutIsDeleted()
	{
		var hero = Other("Hero", r => r.Bag.Add(new BagItem { ID = 900, Kind = "LCI", Type = 1, Count = 3 }));
		var hera = session.EnterMainScene("Hera");
		// Two of Hero's three items are attached, which leaves him one, as the next check shows.
		Mail(hero, "Hera", "符", 0, "7&0&900&2&1");
		Mail(hero, "Hera", "你好");
		Assert.Equal(1, hero.Bag.Single().Count);
		var heroAway = Connect(hero, session.Web.PhotonPortC);
		Open("UI Root/MainScene/buttonMail", "EmailScene");
		Until(() => GameObject.Find("UI Root/Email/EmailPanel/Grid/UserMail(Clone)") != null);

		// A row holding an item asks for confirmation before it is deleted.
		Row("符").btn_Delete.SendMessage("OnClick");
		Click("UI Root/Email/DeletePanel/Confirm");
		var back = Await(heroAway, e => e.Code == "SyncBag");
		// The item goes back to Hero's client with ID 900, type 1, storage type 7 and the attached
		// count of 2, the same fields the attachment string was sent with.
		Assert.Equal((900, 1, 7, 2), ((int)back.Data["ID"], (int)back.Data["TypeID"], (int)back.Data["StorageType"], (int)back.Data["Count"]));
		Assert.Equal(("LCI", 3), hero.Bag.Select(i => (i.Kind, i.Count)).Single());
		Assert.Equal("你好", hera.Mails.Single().Title);

		UnityHost.Run(1);
		// A row without an item is deleted at once, with no confirm panel.
		Row("你好").btn_Delete.SendMessage("OnClick");
		Until(() => hera.Mails.Count == 0);
		// One frame lets the grid drop the deleted row before it is checked.
		UnityHost.Step();
		Assert.Empty(GameObject.Find("UI Root/Email/EmailPanel/Grid").GetComponentsInChildren<UserEmailItem>());
		heroAway.Disconnect();
	}

	[Fact]
	public void AWorldLineSpendsAHornAPrivateLineReachesTheFriendAloneAndTheSystemTabHoldsTheWelcome()
	{
		var hera = Other("Hera");
		var zed = Other("Zed");
		var hero = session.EnterMainScene("Hero", r =>
		{
			// Two horns are given, so the world line used here spends one and leaves one.
			r.Bag.Add(new BagItem { ID = 900, Kind = "FPI", Type = 19, Count = 2 });
			r.Friends.Add(new Friend { ID = 901, Role = hera });
		});
		var heraAway = Connect(hera, session.Web.PhotonPortC);
		var zedAway = Connect(zed, session.Web.PhotonPortC);
		var messages = GameObject.Find("DontDestroyUI/Chat/Messages/MessageGO").GetComponent<UILabel>();

		Click("DontDestroyUI/UpButtons/Chat");
		Type("DontDestroyUI/Chat/InputGO", "大家好");
		Click("DontDestroyUI/Chat/SendGO");
		// Zed is no friend of Hero, yet the world line on channel 2 reaches him.
		Assert.Equal(2, Await(zedAway, e => e.Code == "Chat" && (string)e.Data["Text"] == "大家好").Data["Channel"]);
		Until(() => messages.text.Contains("Hero:大家好"));
		Click("DontDestroyUI/UpButtons/Chat");
		// The horn is spent only after the line has gone out.
		Until(() => hero.Bag.Single().Count == 1);

		Click("DontDestroyUI/UpButtons/Social");
		Until(() => Contact("LV:1 Hera") != null);
		Contact("LV:1 Hera").SendMessage("OnClick");
		UnityHost.Step();
		Click("DontDestroyUI/Contacts/FriendDialog/PrivateGO");
		Type("DontDestroyUI/Chat/InputGO", "你好");
		Click("DontDestroyUI/Chat/SendGO");
		Assert.Equal(5, Await(heraAway, e => e.Code == "Chat" && (string)e.Data["Text"] == "你好").Data["Channel"]);
		// Hera answers privately with Hero's ID as the target.
		heraAway.Chat(5, "你也好", hero.ID.ToString());
		// The private tab shows only the two private lines, not the world line sent earlier.
		Until(() => messages.text == "Hero:你好\nHera:你也好\n");
		// Await gives null because Zed never gets a channel 5 line, so the private lines reached
		// Hera alone.
		Assert.Null(Await(zedAway, e => e.Code == "Chat" && (int)e.Data["Channel"] == 5));

		// The System tab is opened only after a system message has arrived, so its text is
		// complete.
		Until(() => Manager.Player.Messages.Exists(m => m.ChatType == ChatMessageType.System));
		Click("DontDestroyUI/Chat/SystemGO");
		Assert.Equal("Hero:热烈欢迎 <Hero> 上线\n", messages.text);
		heraAway.Disconnect();
		zedAway.Disconnect();
	}

	[Fact]
	public void AWorldLineWantsAHornAndAListedWordIsStarredOut()
	{
		var hera = Other("Hera");
		session.EnterMainScene("Hero", r => r.Friends.Add(new Friend { ID = 901, Role = hera }));
		var heraAway = Connect(hera, session.Web.PhotonPortC);

		Type("DontDestroyUI/Chat/InputGO", "大家好");
		Click("DontDestroyUI/Chat/SendGO");
		// Hero holds no horn, so the world line is refused.
		Until(() => Tip("小喇叭不够,不能发送世界聊天"));

		Click("DontDestroyUI/Chat/PrivateGO");
		Click("DontDestroyUI/Chat/Friendsbut");
		Until(() => GameObject.Find("DontDestroyUI/Chat/FriendsPanel/FriendsGrid/CopyFriend(Clone)") != null);
		Click("DontDestroyUI/Chat/FriendsPanel/FriendsGrid/CopyFriend(Clone)");
		Type("DontDestroyUI/Chat/InputGO", "你是笨蛋");
		Click("DontDestroyUI/Chat/SendGO");
		// Lines on channel 4 are skipped, so only the private line is taken.
		var line = Await(heraAway, e => e.Code == "Chat" && (int)e.Data["Channel"] != 4);
		// The listed word is replaced by two asterisks inside NGUI colour tags.
		Assert.Equal((5, "你是[F7199E]**[-]"), ((int)line.Data["Channel"], (string)line.Data["Text"]));
		heraAway.Disconnect();
	}

	[Fact]
	public void AFriendAcceptedFromTheMessageBoxIsOnBothListsShownOnlineOrNotAndOneIsBlockedOneDeleted()
	{
		var hera = Other("Hera");
		var zed = Other("Zed");
		// Hera is online before Hero signs in.
		var heraAway = Connect(hera, session.Web.PhotonPortC);
		var hero = session.EnterMainScene("Hero", r => r.Friends.Add(new Friend { ID = 901, Role = zed }));
		// Hera's own client asks the web API for Hero's friendship, which brings up Hero's message
		// box.
		Post("Player/AddFriend", ("PI", hera.ID), ("FPI", hero.ID));
		Until(() => Box.GetComponent<UIPanel>().enabled);
		Assert.Equal("Hera 加你为好友", Box.UILabel2.text);
		Click("DontDestroyUI/MassageBox/OK");
		Assert.Equal(hero.ID, Await(heraAway, e => e.Code == "AddFriend").Data["PlayerID"]);
		// The accepted friend is added after Zed, who was already on the list.
		Assert.Equal(new[] { zed, hera }, hero.Friends.Select(f => f.Role));
		Assert.Equal(hero, hera.Friends.Single().Role);

		Until(() => Contact("LV:1 Hera") != null);
		var label = Contact("LV:1 Hera").GetComponentInChildren<UILabel>();
		Click("DontDestroyUI/UpButtons/Social");
		// The white label marks Hera as online and the grey one marks Zed as offline.
		Assert.True(label.color == Color.white);
		Assert.True(Contact("LV:1 Zed").GetComponentInChildren<UILabel>().color == Color.grey);
		heraAway.Disconnect();
		// Hera's label turns grey once her connection closes.
		Until(() => label.color == Color.grey);

		Contact("LV:1 Zed").SendMessage("OnClick");
		UnityHost.Step();
		var dialog = GameObject.Find("DontDestroyUI/Contacts/FriendDialog");
		Click("DontDestroyUI/Contacts/FriendDialog/BackGO");
		// Blocking sets Zed's friend type to 1 and closes the dialog.
		Until(() => hero.Friends[0].Type == 1 && !dialog.activeSelf);
		Click("DontDestroyUI/Contacts/MyBacksGO");
		// The blocked friend's row moves into the blocked grid.
		Assert.Equal("MyBacksMainGridGO", Contact("LV:1 Zed").transform.parent.name);

		Click("DontDestroyUI/Contacts/MyFriendsGO");
		Contact("LV:1 Hera").SendMessage("OnClick");
		UnityHost.Step();
		Click("DontDestroyUI/Contacts/FriendDialog/DelectGO");
		Until(() => Contact("LV:1 Hera") == null);
		Assert.Equal(zed, hero.Friends.Single().Role);
		// The list the deletion reloads has Zed once on the blocked page.
		Until(() => ContactController.FriendList != null);
		Click("DontDestroyUI/Contacts/MyBacksGO");
		Assert.Single(GameObject.Find("DontDestroyUI/Contacts").GetComponentsInChildren<UILabel>(), l => l.text.Contains("Zed"));
	}

	[Fact]
	public void ARequestFromAMailReachesTheOtherAndARefusalAnswersHimWithType21()
	{
		var hera = Other("Hera");
		var zed = Other("Zed");
		var hero = session.EnterMainScene("Hero");
		// The mail from Hera gives the detail view a sender to ask for friendship.
		Mail(hera, "Hero", "你好");
		var heraAway = Connect(hera, session.Web.PhotonPortC);
		var zedAway = Connect(zed, session.Web.PhotonPortC);
		Open("UI Root/MainScene/buttonMail", "EmailScene");
		Until(() => GameObject.Find("UI Root/Email/EmailPanel/Grid/UserMail(Clone)") != null);
		Click("UI Root/Email/EmailPanel/Grid/UserMail(Clone)");
		Click("UI Root/Email/Detail/AddFriend");
		Until(() => Tip("操作成功!"));
		var request = Await(heraAway, e => e.Code == "Message").Data;
		// The request reaches Hera as a Message of type 2 that carries Hero's ID as a string and
		// his name.
		Assert.Equal((hero.ID.ToString(), "Hero", 2), ((string)request["ID"], (string)request["Name"], (int)request["Type"]));
		// Sending a request adds no friend until the other player accepts it.
		Assert.Empty(hero.Friends);

		Post("Player/AddFriend", ("PI", zed.ID), ("FPI", hero.ID));
		Until(() => Box.GetComponent<UIPanel>().enabled);
		Click("DontDestroyUI/MassageBox/Cancel");
		Assert.Equal(21, Await(zedAway, e => e.Code == "Message").Data["Type"]);
		// After a refusal, neither player's list changes.
		Assert.Empty(hero.Friends);
		Assert.Empty(zed.Friends);
		heraAway.Disconnect();
		zedAway.Disconnect();
	}

	[Fact]
	public void AProposalFromTheMarrySceneAcceptedByMailMarriesBothWithTheRewards()
	{
		var hera = Other("Hera");
		// The gold and diamonds are exactly what the Type1 proposal costs, as the next checks
		// show.
		var hero = session.EnterMainScene("Hero", r => { r.Gold = 10000; r.Diamonds = 300; r.Friends.Add(new Friend { ID = 901, Role = hera }); });
		Open("UI Root/MainScene/button_Hall", "MarryScene");
		Click("UI Root/Marry/Type1");
		Click("UI Root/Marry/FriendList");
		Click("UI Root/Marry/FriendListPanel/Grid/FriendItem(Clone)");
		Type("UI Root/Marry/Vow", "永远");
		Click("UI Root/Marry/Propose");
		Until(() => Tip("发送求婚申请给:Hera"));
		// The proposal takes all 10000 gold and 100 of the 300 diamonds, and the client's figures
		// match the server's.
		Assert.Equal((0, 200, 0, 200), (hero.Gold, hero.Diamonds, BaseAttributes.Gold, BaseAttributes.Diamond));
		// The proposal arrives as a mail of type 4 with marriage type 1, the type chosen in the
		// scene.
		Assert.Equal((4, 1), hera.Mails.Select(m => (m.Type, m.MarryType)).Single());

		// Hero's client connects before Hera signs in, so the bag and marriage events reach it.
		var heroAway = Connect(hero, session.Web.PhotonPortC);
		session.ChooseServer(hera.Account.Name, "Hera");
		Until(() => Application.loadedLevelName == "MainScene");
		UnityHost.Frames(2);
		Open("UI Root/MainScene/buttonMail", "EmailScene");
		Until(() => GameObject.Find("UI Root/Email/EmailPanel/Grid/SystemMail(Clone)") != null);
		Click("UI Root/Email/EmailPanel/Grid/SystemMail(Clone)");
		Click("UI Root/Email/Detail/Accept");
		Until(() => Tip("[FFFF00]获得新物品,注意查收![-]"));
		Assert.Equal(hero.ID, Manager.Player.Partner);
		Assert.Equal((hero, hera), (hera.Partner, hero.Partner));
		foreach (var role in new[] { hero, hera })
			Assert.Equal(new[] { ("EI", 8, -5), ("WI", 4, 7) }, role.Bag.Select(i => (i.Kind, i.Type, i.DaysLeft)).OrderBy(i => i.Kind));
		Assert.Contains(ItemsInfo.items_Equipment, i => i != null && i.name == "结婚戒指");
		Assert.Contains(ItemsInfo.items_Equipment, i => i != null && i.name == "飞刀");
		// Hero's client gets the type 8 item in storage type 1.
		Assert.Equal(8, Await(heroAway, e => e.Code == "SyncBag" && (int)e.Data["StorageType"] == 1).Data["TypeID"]);
		var marry = Await(heroAway, e => e.Code == "Marry").Data;
		Assert.Equal((hera.ID, true), ((int)marry["PlayerID"], (bool)marry["IsMarry"]));
		heroAway.Disconnect();
	}

	[Fact]
	public void AProposalToAMarriedRoleIsRefusedAndARefusedProposalMailsTheProposer()
	{
		var zed = Other("Zed");
		// Hera and Zed are each other's partners, so a proposal to Hera is refused.
		var hera = Other("Hera", r => { r.Partner = zed; zed.Partner = r; });
		var kim = Other("Kim", r => { r.Gold = 50000; r.Diamonds = 501; });
		var hero = session.EnterMainScene("Hero", r => { r.Diamonds = 300; r.Friends.Add(new Friend { ID = 901, Role = hera }); });
		Open("UI Root/MainScene/button_Hall", "MarryScene");
		Click("UI Root/Marry/Type2");
		Click("UI Root/Marry/FriendList");
		Click("UI Root/Marry/FriendListPanel/Grid/FriendItem(Clone)");
		Click("UI Root/Marry/Propose");
		Until(() => Tip("对方已经有伴侣!"));
		// The refused proposal costs Hero nothing and sends Hera no mail.
		Assert.Equal((300, 300), (hero.Diamonds, BaseAttributes.Diamond));
		Assert.Empty(hera.Mails);

		Post("Player/SendEmail", ("PI", kim.ID), ("ET", "Hero"), ("T", "[求婚]"), ("TYP", 4), ("C", "嫁给我"), ("PS", 0), ("PD", 0), ("A", ""), ("MT", 2));
		// Kim's proposal of marriage type 2 costs 500 diamonds: 501 leaves 1.
		Assert.Equal(1, kim.Diamonds);
		Open("DontDestroyUI/UpButtons/Mail", "EmailScene");
		Until(() => GameObject.Find("UI Root/Email/EmailPanel/Grid/SystemMail(Clone)") != null);
		Click("UI Root/Email/EmailPanel/Grid/SystemMail(Clone)");
		Click("UI Root/Email/Detail/Refuse");
		// The refusal deletes Hero's proposal mail and sends Kim one answer mail.
		Until(() => hero.Mails.Count == 0 && kim.Mails.Count == 1);
		Assert.Equal(("[求婚]求婚被拒绝", "你的求婚申请被Hero拒绝"), (kim.Mails[0].Title, kim.Mails[0].Content));
		Assert.Null(hero.Partner);
	}
}
