// The mail's and the marriage's scenes as the editor holds them: "EmailScene" (the mail list with its row templates
// and read filters, a mail's detail with its attachment slot, price and answer buttons, the send form with its
// attachment slot, the bag's stone grid items are double-clicked from, the friend picker, the price prompt and the
// delete prompt) and "MarryScene" (the four proposals, the reward slot, the friend picker and the vow).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// A storage of one slot, whose items go back to target when it is cleared.
	static Storage OneSlot(Transform parent, string name, Storage target)
	{
		var storage = Obj(name, parent).AddComponent<Storage>();
		storage.maxItemCount = 1;
		storage.targetStorage = target;
		storage.targetStorageStill = true;
		var slot = Slot(storage.transform, "Slot", ItemType.All);
		slot.storage = storage;
		storage.solts = new List<StorageSlot> { slot };
		return storage;
	}

	// A row of the mail list: its title, the delete button and the new-mail mark.
	static GameObject MailRow(Transform parent, string name)
	{
		var go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		var row = go.AddComponent<UserEmailItem>();
		row.title = Part<UILabel>(go.transform, "Title");
		row.btn_Delete = Button(go.transform, "Delete");
		row.newEmail = Part<UISprite>(go.transform, "New").gameObject;
		return go;
	}

	static void EmailScene()
	{
		var ui = UIRoot();
		Script<CannotClick>(ui, "CannotClick", c => c.collider = Button(c.transform, "Collider"));
		var slot = UnityHost.Prefab(Slot(null, "Slot", ItemType.All).gameObject);
		var bag = Script<BackpackShow>(ui, "BackPack", b =>
		{
			b.checkBox_Stone = Tab(b.transform, "Stone").AddComponent<UICheckbox>();
			b.storage_Backpack_Equip = BagGrid(b.transform, "StoneGrid", slot);
			b.storage_Backpack_Equip.targetStorageStill = true;
		});
		Script<EmailSceneController>(ui, "Email", e =>
		{
			var t = e.transform;
			e.emailPanel = Obj("EmailPanel", t);
			e.grid_Email = Part<UIGrid>(e.emailPanel.transform, "Grid").gameObject;
			e.btn_UserEmail = MailRow(e.emailPanel.transform, "UserMail");
			e.btn_SystemEmail = MailRow(e.emailPanel.transform, "SystemMail");
			e.emailListScollBar = Part<UIScrollBar>(e.emailPanel.transform, "ScrollBar");
			e.cbo_EmailList = Tab(t, "All");
			e.cbo_NotRead = Tab(t, "NotRead");
			e.cbo_HasRead = Tab(t, "HasRead");
			e.checkEmail = Button(t, "Check");
			e.btn_WriteEmail = Button(t, "Write").AddComponent<UIButton>();
			e.btn_Return = Button(t, "Return");

			var detail = Script<DetialPanelClass>(t, "Detail");
			e.detialPanel = detail.gameObject;
			e.btn_Pay = Button(detail.transform, "Pay");
			e.btn_Reply = Tab(detail.transform, "Reply");
			e.btn_AddFriend = SoundButton(detail.transform, "AddFriend").gameObject;
			e.btn_Accept = Button(detail.transform, "Accept");
			e.btn_Refuse = Button(detail.transform, "Refuse");
			detail.transform.localPosition = new Vector3(1000, 0, 0);

			var send = Script<SendPanelClass>(t, "Send", s =>
			{
				s.addresser = TextInput(s.transform, "Addresser");
				s.title = TextInput(s.transform, "Title");
				s.content = TextInput(s.transform, "Content");
				s.shellPay = TextInput(s.transform, "ShellPay");
				s.diamondPay = TextInput(s.transform, "DiamondPay");
			});
			e.sendPanel = send.gameObject;
			e.btn_Send = Tab(send.transform, "SendButton");
			e.btn_Send.AddComponent<UIButtonSound>();
			e.btn_FriendList = Button(send.transform, "FriendList");
			send.transform.localPosition = new Vector3(-1000, 0, 0);
			// The attachment slot of the form and the slot of a mail's attachment; both give their item back to the bag.
			bag.storage_Email_Send = OneSlot(send.transform, "Attachment", bag.storage_Backpack_Equip);
			bag.storage_Email_Recive = OneSlot(detail.transform, "Attachment", bag.storage_Backpack_Equip);
			bag.storage_Backpack_Equip.targetStorage = bag.storage_Email_Send;
			e.sendSlot = bag.storage_Email_Send.solts[0];
			e.backPackPanel = bag.gameObject;

			e.friendListPanel = Obj("FriendListPanel", t);
			e.grid_Friend = Part<UIGrid>(e.friendListPanel.transform, "Grid").gameObject;
			e.btn_UserFriendItem = Row(t, "FriendItem");
			e.friendListPanel.transform.localPosition = new Vector3(-1000, 0, 0);

			e.deletePanel = Obj("DeletePanel", t);
			e.btn_DeleteConfirm = Button(e.deletePanel.transform, "Confirm");
			e.btn_DeleteCancel = Button(e.deletePanel.transform, "Cancel");
			e.deletePanel.transform.localPosition = new Vector3(0, 500, 0);
			var pay = Script<PayTipClass>(t, "PayTip", p =>
			{
				p.confirm = Button(p.transform, "Confirm");
				p.cancel = Button(p.transform, "Cancel");
			});
			e.payTipsPanel = pay.gameObject;
			pay.transform.localPosition = new Vector3(0, 500, 0);
		});
	}

	static void MarryScene()
	{
		var ui = UIRoot();
		Script<CannotClick>(ui, "CannotClick", c => c.collider = Button(c.transform, "Collider"));
		Script<MarrySceneController>(ui, "Marry", m =>
		{
			var t = m.transform;
			m.btn_MarryType1 = Tab(t, "Type1");
			m.btn_MarryType2 = Tab(t, "Type2");
			m.btn_MarryType3 = Tab(t, "Type3");
			m.btn_MarryType4 = Tab(t, "Type4");
			// The chosen proposal's reward, the ring.
			var rewards = Obj("Rewards", t).AddComponent<Storage>();
			rewards.maxItemCount = 1;
			var reward = Slot(rewards.transform, "Slot", ItemType.All);
			reward.storage = rewards;
			rewards.solts = new List<StorageSlot> { reward };
			m.cutline = rewards.gameObject;
			// The friend picker's button shows the chosen friend, the proposal's addressee.
			m.btn_FriendList = SoundButton(t, "FriendList");
			m.friendListPanel = Obj("FriendListPanel", t);
			m.grid_Friend = Obj("Grid", m.friendListPanel.transform);
			m.UserFriendItem = Part<UILabel>(t, "FriendItem").gameObject;
			m.UserFriendItem.AddComponent<BoxCollider>();
			m.input_Word = TextInput(t, "Vow");
			m.btn_Marry = Button(t, "Propose");
		});
	}
}
