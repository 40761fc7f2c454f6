// Stand-in for the game's web API server (not rebuilt): what it holds in memory. The server is WebApiServer.cs.
using System.Collections.Generic;

namespace LocalServers
{
	// A channel account. Channel is the form key the client names the account by in Player/LoadUserInfo and
	// Player/CreateNewRole ("AD" for the D channel's mid, "AO", "AUC", "A91", ...), Name is its value.
	public sealed class Account
	{
		public int ID;
		public string Channel;
		public string Name;
		public string NickName;
		public Role Role;
	}

	// A role on the server; the fields start as a new role's. The reply key of each is in its comment.
	public sealed partial class Role
	{
		public int ID;
		public Account Account;
		public string Name;                  // NN
		public int Gender = 1;               // UG: 1 male, 0 female
		public int Level = 1;                // UL
		public int Exp;                      // CE (the client takes it as its exp)
		public int Gold;                     // G
		public int Diamonds;                 // D
		public int Shells;                   // S
		public int VipLevel;                 // VI
		public int VipExp;                   // VE
		public int VipTimeLeft;              // VTR
		public float VipMeltingRate;         // VMPR
		public int Energy = 100;             // ENG
		public int EnergyAddTime;            // ECT
		public string Course;                // C, the tutorial step
		public string Tasks = "";            // T
		public string TaskSubsets = "";      // ST
		public string TaskHistory = "";      // HT
		public string CurrentTasks = "0,0,0"; // CT
		public int Admin;                    // A
		public bool Online;                  // Player/LoadUserInfo answers "-1" while it is set
		public readonly List<BagItem> Bag = new List<BagItem>();
		public readonly List<Friend> Friends = new List<Friend>();
	}

	public sealed class BagItem
	{
		public int ID;
		// The bag group: "WI" weapons, "EI" equipment; "LCI", "SPI", "FPI", "USI", "GSI", "PUSI" stackables.
		public string Kind;
		public int Type;                     // the item's table ID
		public int Count = 1;                // M
		public bool Equipped;                // EON 1, else -1
		public int Level;                    // IL
		public string Gems = "0&0&0&0&0&0";  // GSA
		public string Rune = "0";            // USA
		public int DaysLeft = -5;            // ETR, -5 never runs out
	}

	public sealed class Friend
	{
		public int ID;
		public Role Role;
		public int Type;                     // FT: 0 friend, any other blocked
	}
}
