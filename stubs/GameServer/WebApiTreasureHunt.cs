// Stand-in for the game's web API server (not rebuilt): the treasure hunt. Object/Rewards serves the draw table, the
// file the Photon stand-in draws from too; a draw the Photon stand-in makes is paid here, from the role's gold, and
// its prize goes into the role's purse or bag (Drawn, which the host hands to the Photon stand-in).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// The draw table: {"Draw": [{ID, DrawKind (the tier, 1 to 3), Reward ("Gold:100", "Diamond:5" or a store item group
		// and its table ID, "Equipment:1"), Mount (the count of an item), Name, IconName, Sort, NextSort, Percentage}]}.
		public string DrawTableFile;
		// The gold a draw of each tier costs, as the client takes it.
		static readonly int[] drawPrices = { 0, 500, 5000, 50000 };

		// The draw table as it is.
		string Rewards(NameValueCollection form)
		{
			return File.ReadAllText(DrawTableFile);
		}

		// The role's draw of the tier came out on the table's row: the price is taken and the prize given. What the
		// role's client is told, as the game's pushes to it: SyncBag {ID, TypeID, StorageType, Count, ET, Level} for each
		// item put in the bag; SyncMoney {Gold, Diamond, Shell, Name}, the payer's side (negative: what the role gets), for
		// money.
		public List<PhotonEvent> Drawn(int roleId, int tier, int rowId)
		{
			var pushes = new List<PhotonEvent>();
			lock (gate)
			{
				var role = Roles.Find(r => r.ID == roleId);
				if (role == null || tier < 1 || tier > 3) return pushes;
				using (var doc = JsonDocument.Parse(File.ReadAllText(DrawTableFile)))
				{
					var row = doc.RootElement.GetProperty("Draw").EnumerateArray().FirstOrDefault(r => r.GetProperty("ID").GetInt32() == rowId);
					if (row.ValueKind != JsonValueKind.Object) return pushes;
					role.Gold -= drawPrices[tier];
					string[] prize = row.GetProperty("Reward").GetString().Split(':');
					int value = int.Parse(prize[1]);
					if (prize[0] == "Gold" || prize[0] == "Diamond")
					{
						Earn(role, prize[0], value);
						int gold = prize[0] == "Gold" ? -value : 0, diamonds = prize[0] == "Diamond" ? -value : 0;
						pushes.Add(new PhotonEvent("SyncMoney", new Hashtable { { "Gold", gold }, { "Diamond", diamonds }, { "Shell", 0 }, { "Name", role.Name } }));
					}
					else
						foreach (var g in Give(role, prize[0], value, row.GetProperty("Mount").GetInt32()))
							pushes.Add(new PhotonEvent("SyncBag", new Hashtable {
								{ "ID", g.Item.ID }, { "TypeID", g.Item.Type }, { "StorageType", g.ItemType }, { "Count", g.Count }, { "ET", g.Item.DaysLeft }, { "Level", g.Item.Level } }));
				}
			}
			return pushes;
		}
	}
}
