// Stand-in for the game's web API server (not rebuilt): mail, friends, marriage and the world chat's horns. A mail's
// attachment leaves the sender's bag when it is sent and goes into the addressee's bag when collected (its price in
// diamonds and shells moving from the addressee to the sender) or back to the sender when returned. A friend request
// reaches the other player as a Photon message; his own request back (accepting) makes both friends.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LocalServers
{
	public sealed class Mail
	{
		public int ID;
		public Role From;
		public int Type;                     // TYP: 1 system (a receipt, the guild's kick, a refusal), 2 a player's, 3 friend request, 4 proposal
		public string Title;                 // T
		public string Content;               // C
		public int PriceShells;              // PS
		public int PriceDiamonds;            // PD
		public string Attachment;            // A: "type&eType&ID&count&ID_type", or empty
		public int MarryType;                // MT, of a proposal
		public BagItem Item;                 // the attachment while it waits in the mail
		public bool Collected;               // G
		public bool Read;                    // RED
	}

	public sealed partial class Role
	{
		public readonly List<Mail> Mails = new List<Mail>();
		public Role Partner;                 // PAT is his ID
		// The roles this one asked to be friends and that have not answered by asking back.
		public readonly List<Role> Asked = new List<Role>();
	}

	public sealed partial class WebApiServer
	{
		// The Photon server that tells a player of a friend request (on the chat port), when there is one.
		public PhotonServer Photon;
		// The functional prop the world chat spends one of per line (ChatController counts it).
		const int hornType = 19;

		// PI sends the role named ET a mail. "-1" no such role, "0" the attachment (A's ID and count) is not in PI's bag;
		// a proposal (TYP 4, MT the MarryReward row): "-2" PI is married, "-4" ET is, "-3" PI can't pay the row's GC and
		// DC, which are taken. Else "addresseeID,mailID": the client tells the addressee of it by the first field
		// (PhotonChatNetwork.NewEmail takes a player's ID).
		string SendEmail(NameValueCollection form)
		{
			var from = RoleOf(form["PI"]);
			var to = Roles.Find(r => r.Name == form["ET"]);
			if (from == null || to == null) return "-1";
			int shells, diamonds, type, marryType;
			int.TryParse(form["PS"], out shells);
			int.TryParse(form["PD"], out diamonds);
			int.TryParse(form["TYP"], out type);
			int.TryParse(form["MT"], out marryType);
			var mail = new Mail { From = from, Type = type, Title = form["T"], Content = form["C"], PriceShells = shells, PriceDiamonds = diamonds,
				Attachment = form["A"] ?? "", MarryType = marryType };
			BagItem item = null;
			int count = 0;
			if (mail.Attachment != "")
			{
				string[] a = mail.Attachment.Split('&');
				int id;
				if (a.Length == 5 && int.TryParse(a[2], out id) && int.TryParse(a[3], out count)) item = from.Bag.Find(i => i.ID == id && i.Count >= count && count > 0);
				if (item == null) return "0";
			}
			if (type == 4)
			{
				var row = TableRow("MR", marryType);
				if (from.Partner != null) return "-2";
				if (to.Partner != null) return "-4";
				if (row == null || !Pay(from, Number(row, "GC"), Number(row, "DC"), 0)) return "-3";
			}
			if (item != null && item.Count > count)
			{
				item.Count -= count;
				mail.Item = new BagItem { ID = item.ID, Kind = item.Kind, Type = item.Type, Count = count, DaysLeft = item.DaysLeft };
			}
			else if (item != null)
			{
				from.Bag.Remove(item);
				mail.Item = item;
			}
			mail.ID = ++lastId;
			to.Mails.Add(mail);
			return to.ID + "," + mail.ID;
		}

		// PI = role ID. "0" no mail, else its mail, newest first: [{ID, ET (TYP), T, NN (the sender), EF (his ID), MT, A,
		// G, RED, C, PS, PD}], an attachment still in the mail adding its bag group's key (WI, EI, LCI, ...) and EON, GSA,
		// USA, IL, ETR.
		string GetEmail(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null || role.Mails.Count == 0) return "0";
			var rows = new List<Dictionary<string, object>>();
			foreach (var m in Enumerable.Reverse(role.Mails))
			{
				var row = new Dictionary<string, object>
				{
					{ "ID", m.ID }, { "ET", m.Type }, { "T", m.Title }, { "NN", m.From.Name }, { "EF", m.From.ID }, { "MT", m.MarryType },
					{ "A", m.Attachment }, { "G", m.Collected ? 1 : 0 }, { "RED", m.Read ? 1 : 0 }, { "C", m.Content }, { "PS", m.PriceShells }, { "PD", m.PriceDiamonds },
				};
				if (m.Item != null)
				{
					row[m.Item.Kind] = m.Item.Type;
					row["EON"] = -1;
					row["GSA"] = m.Item.Gems;
					row["USA"] = m.Item.Rune;
					row["IL"] = m.Item.Level;
					row["ETR"] = m.Item.DaysLeft;
				}
				rows.Add(row);
			}
			return Json(rows);
		}

		// EI = mail ID: it is read. "1", or "0" no such mail.
		string ReadEmail(NameValueCollection form)
		{
			var mail = MailOf(form["EI"], out _);
			if (mail == null) return "0";
			mail.Read = true;
			return "1";
		}

		// EI = mail ID, collected by its addressee. "-1" no such mail or nothing (left) in it, "0" too little money for its
		// price; else the price goes to the sender, the item into the addressee's bag, and the reply is its ID there.
		string RecieveEmailAttachment(NameValueCollection form)
		{
			Role owner;
			var mail = MailOf(form["EI"], out owner);
			if (mail == null || mail.Item == null) return "-1";
			if (!Pay(owner, 0, mail.PriceDiamonds, mail.PriceShells)) return "0";
			mail.From.Diamonds += mail.PriceDiamonds;
			mail.From.Shells += mail.PriceShells;
			mail.Collected = true;
			var item = Unpack(owner, mail);
			return item.ID.ToString();
		}

		// PI returns his mail EI, and its attachment goes back into the sender's bag. "-1" no such mail or nothing in it;
		// else "itemId,typeId,count,itemType,senderId,daysLeft,level" of the item, as the sender's client adds it.
		string ReturnEmail(NameValueCollection form)
		{
			Role owner;
			var mail = MailOf(form["EI"], out owner);
			if (mail == null || mail.Item == null || owner != RoleOf(form["PI"])) return "-1";
			owner.Mails.Remove(mail);
			int count = mail.Item.Count;
			var item = Unpack(mail.From, mail);
			return string.Join(",", item.ID, item.Type, count, ItemType(item.Kind, item.Type), mail.From.ID, item.DaysLeft, item.Level);
		}

		// PI deletes his mail EI. "1", or "0" no such mail of his.
		string DeleteEmail(NameValueCollection form)
		{
			Role owner;
			var mail = MailOf(form["EI"], out owner);
			if (mail == null || owner != RoleOf(form["PI"])) return "0";
			owner.Mails.Remove(mail);
			return "1";
		}

		// PI accepts the proposal EI of FPI, of the MarryReward row MT (paid when it was sent). "0" either is married (or
		// no such role or row); else each gets the row's ring (R, for ever) and its weapon (WR) and equipment (ER), 7 days,
		// and they are partners. [{MWI, MRI (PI's weapon and ring item IDs), FWI, FRI (FPI's), FI, MI (the two IDs), W, R (the
		// weapon's and ring's table IDs)}]; with no weapon in the row its IDs are 0.
		string Marry(NameValueCollection form)
		{
			var me = RoleOf(form["PI"]);
			var partner = RoleOf(form["FPI"]);
			int marryType;
			int.TryParse(form["MT"], out marryType);
			var row = TableRow("MR", marryType);
			if (me == null || partner == null || me == partner || me.Partner != null || partner.Partner != null || row == null) return "0";
			me.Partner = partner;
			partner.Partner = me;
			int ring = Number(row, "R");
			int weapon = row["WR"].GetString() == "" ? 0 : int.Parse(row["WR"].GetString());
			var reply = new Dictionary<string, object> { { "FI", partner.ID }, { "MI", me.ID }, { "W", weapon }, { "R", ring } };
			foreach (var (role, prefix) in new[] { (me, "M"), (partner, "F") })
			{
				reply[prefix + "RI"] = PutInBag(role, "EI", ring, 1, -5).ID;
				reply[prefix + "WI"] = weapon == 0 ? 0 : PutInBag(role, "WI", weapon, 1, 7).ID;
				if (row["ER"].GetString() != "") PutInBag(role, "EI", int.Parse(row["ER"].GetString()), 1, 7);
			}
			return Json(new[] { reply });
		}

		// PI asks FPI to be friends: FPI is told by a Photon message {ID: PI, Name, Type 2}; if FPI had asked PI, this is
		// the answer and each is put on the other's list. "1", or "0" no such role.
		string AddFriend(NameValueCollection form)
		{
			var me = RoleOf(form["PI"]);
			var other = RoleOf(form["FPI"]);
			if (me == null || other == null || me == other) return "0";
			if (other.Asked.Remove(me))
			{
				Befriend(me, other);
				Befriend(other, me);
			}
			else if (!me.Asked.Contains(other))
			{
				me.Asked.Add(other);
				if (Photon != null) Photon.Tell(PhotonPortC, other.ID, "Message", new Hashtable { { "ID", me.ID.ToString() }, { "Name", me.Name }, { "Type", 2 } });
			}
			return "1";
		}

		// backID = a friend row's ID: that friend is blocked. "1", or "0" no such row.
		string UpdateBackFriend(NameValueCollection form)
		{
			var row = FriendRowOf(form["backID"], out _);
			if (row == null) return "0";
			row.Type = 1;
			return "1";
		}

		// deleteID = a friend row's ID: it is taken off its role's list. "1", or "0" no such row.
		string DeleteFriend(NameValueCollection form)
		{
			Role owner;
			var row = FriendRowOf(form["deleteID"], out owner);
			if (row == null) return "0";
			owner.Friends.Remove(row);
			return "1";
		}

		// PI = role ID, CT = the change of his horns (the lines he sent on the world channel, negative). The horns left.
		string UpdateHorn(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			var horns = role == null ? null : role.Bag.Find(i => i.Kind == "FPI" && i.Type == hornType);
			int change;
			if (horns == null || !int.TryParse(form["CT"], out change)) return "0";
			horns.Count += change;
			if (horns.Count <= 0) role.Bag.Remove(horns);
			return System.Math.Max(horns.Count, 0).ToString();
		}

		// The mail's item into the role's bag (a weapon or piece of equipment with its level, gems and rune); the mail
		// holds it no more.
		BagItem Unpack(Role role, Mail mail)
		{
			var held = mail.Item;
			mail.Item = null;
			var item = PutInBag(role, held.Kind, held.Type, held.Count, held.DaysLeft);
			if (held.Kind == "WI" || held.Kind == "EI")
			{
				item.Level = held.Level;
				item.Gems = held.Gems;
				item.Rune = held.Rune;
			}
			return item;
		}

		void Befriend(Role role, Role friend)
		{
			var row = role.Friends.Find(f => f.Role == friend);
			if (row == null) role.Friends.Add(row = new Friend { ID = ++lastId, Role = friend });
			row.Type = 0;
		}

		Mail MailOf(string id, out Role owner)
		{
			owner = null;
			int n;
			if (!int.TryParse(id, out n)) return null;
			foreach (var r in Roles)
			{
				var mail = r.Mails.Find(m => m.ID == n);
				if (mail != null) { owner = r; return mail; }
			}
			return null;
		}

		Friend FriendRowOf(string id, out Role owner)
		{
			owner = null;
			int n;
			if (!int.TryParse(id, out n)) return null;
			foreach (var r in Roles)
			{
				var row = r.Friends.Find(f => f.ID == n);
				if (row != null) { owner = r; return row; }
			}
			return null;
		}
	}
}
