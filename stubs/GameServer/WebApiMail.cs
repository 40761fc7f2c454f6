// Stand-in for the game's web API server (not rebuilt): mail, as far as the jobs so far use it: Player/SendEmail keeps
// the mail for its addressee.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace LocalServers
{
	public sealed class Mail
	{
		public int ID;
		public Role From;
		public int Type;                     // TYP: 1 system (the guild's kick), 2 a player's, 3 friend request, 4 proposal
		public string Title;                 // T
		public string Content;               // C
		public int PriceShells;              // PS
		public int PriceDiamonds;            // PD
		public string Attachment;            // A: "type&eType&ID&count&ID_type", or empty
	}

	public sealed partial class Role
	{
		public readonly List<Mail> Mails = new List<Mail>();
	}

	public sealed partial class WebApiServer
	{
		// PI sends the role named ET a mail. "-1" no such role, else "addresseeID,mailID": the client tells the addressee
		// of it by the first field (PhotonChatNetwork.NewEmail takes a player's ID).
		string SendEmail(NameValueCollection form)
		{
			var to = Roles.Find(r => r.Name == form["ET"]);
			if (to == null) return "-1";
			int shells, diamonds, type;
			int.TryParse(form["PS"], out shells);
			int.TryParse(form["PD"], out diamonds);
			int.TryParse(form["TYP"], out type);
			var mail = new Mail { ID = ++lastId, From = RoleOf(form["PI"]), Type = type, Title = form["T"], Content = form["C"],
				PriceShells = shells, PriceDiamonds = diamonds, Attachment = form["A"] ?? "" };
			to.Mails.Add(mail);
			return to.ID + "," + mail.ID;
		}
	}
}
