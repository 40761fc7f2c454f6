// Stand-in for the phone the D channel's build runs on: its Android activity and the channel's sign-in SDK behind it
// (UnityHost.AndroidDevice). "login_D" opens the SDK's sign-in; the account the user signs in with (SignIn) comes back
// to the game as the Java side does it, a UnitySendMessage to the callback object's GetInfo with the JSON array
// [{"mid": id, "username": name}], delivered on the next frame. Payment ("pay_D") is never completed: no callback.
// When the game quits (Application.Quit) the phone closes the app.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class Device
{
	// The scene object the SDK's callbacks are sent to.
	public const string CallbackObject = "DLCallbackMessage";

	readonly Queue<string> accounts = new Queue<string>();
	int openSignIns;

	public Device()
	{
		UnityHost.AndroidDevice = Answer;
		UnityHost.AppClosed = () => Closed = true;
	}

	// The app was closed by the game's quit.
	public bool Closed { get; private set; }

	// The user signs in on the SDK's page: now if it is open, else as soon as the game opens it.
	public void SignIn(string id, string name)
	{
		accounts.Enqueue(LitJson.JsonMapper.ToJson(new[] { new Dictionary<string, string> { { "mid", id }, { "username", name } } }));
		Deliver();
	}

	object Answer(AndroidJavaCall call)
	{
		if (call.Member == "login_D")
		{
			openSignIns++;
			Deliver();
		}
		return null;
	}

	void Deliver()
	{
		var target = GameObject.Find(CallbackObject);
		while (openSignIns > 0 && accounts.Count > 0 && target != null)
		{
			openSignIns--;
			target.GetComponent<DLCallbackMessage>().StartCoroutine(Send(target, accounts.Dequeue()));
		}
	}

	static IEnumerator Send(GameObject target, string json)
	{
		yield return null;
		target.SendMessage("GetInfo", json);
	}
}
