/*
 * Exercises the title screen: the hand cursor, the coin, the slot, the instructions and the
 * blinking text. Title() starts the scene and steps once. Game.Mouse maps a table point to the
 * pixel (768 + 192x, 384 + 192z) and steps a frame, and PickUpCoin grabs the coin at its start
 * point and waits half a second.
 */
using UnityEngine;
using Xunit;

// J2-J9: the title screen (coin, hand cursor, instructions button, blinking text).
public class TitleTests
{
	static CoinControl Title()
	{
		Game.Start("Title");
		UnityHost.Step();
		return Object.FindObjectOfType<CoinControl>();
	}

	// Picks the coin up with the hand and lifts it to carrying height.
	static GameObject PickUpCoin()
	{
		var coin = Title().gameObject;
		Game.Mouse(Scenes.coinStart);
		Game.Button(true);
		UnityHost.Run(0.5f);
		return coin;
	}

	[Fact]
	public void HandCursorFollowsTheMouseAndClosesOnTheTable()
	{
		Title();
		var cursor = Game.One("Cursor");
		Game.Mouse(new Vector3(0.5f, 0, 1));
		// Table point (0.5, 0, 1) is pixel (864, 576), and the cursor sits at 864/1024 = 0.84375
		// and 576/768 = 0.75.
		Assert.Equal(0.84375f, cursor.transform.position.x, 4);
		Assert.Equal(0.75f, cursor.transform.position.y, 4);
		Assert.False(Screen.showCursor);
		Assert.Same(Scenes.openHand, cursor.guiTexture.texture);
		Game.Button(true);
		Assert.Same(Scenes.closedHand, cursor.guiTexture.texture);
		// A pressed button closes the hand, and handPos comes within 0.001 of the table point.
		Assert.True((CursorControl.handPos - new Vector3(0.5f, 0, 1)).magnitude < 1e-3f);
		Game.Button(false);
		Assert.Same(Scenes.openHand, cursor.guiTexture.texture);
		UnityHost.SetMousePosition(0, 0);
		UnityHost.Step();
		// Pixel (0, 0) puts the cursor at 0.525, 0.1, not at the corner.
		Assert.Equal(0.525f, cursor.transform.position.x, 4);
		Assert.Equal(0.1f, cursor.transform.position.y, 4);
	}

	[Fact]
	public void CoinIsPickedUpAndCarriedUnderTheHand()
	{
		var coin = PickUpCoin();
		// While carried, the coin is kinematic, at least 1.1 up, and follows handPos in x and z.
		Assert.True(coin.transform.position.y >= 1.1f);
		Assert.True(coin.rigidbody.isKinematic);
		Assert.True(Game.One("RaycastArea").active);
		Game.Mouse(new Vector3(-0.5f, 0, 0.5f));
		UnityHost.Step();
		Assert.Equal(CursorControl.handPos.x, coin.transform.position.x, 3);
		Assert.Equal(CursorControl.handPos.z, coin.transform.position.z, 3);
		Assert.Equal(-0.5f, coin.transform.position.x, 2);
	}

	[Fact]
	public void ReleasedCoinIsThrownByTheHandsLastMove()
	{
		var coin = PickUpCoin();
		// Two frames move the hand +0.1 in x, and releasing throws the coin right at more than 1 a
		// second, taking away RaycastArea.
		Game.Mouse(new Vector3(-1, 0, 0));
		Game.Mouse(new Vector3(-0.9f, 0, 0));
		Game.Button(false);
		Assert.False(coin.rigidbody.isKinematic);
		Assert.False(Game.One("RaycastArea"));
		Assert.True(coin.rigidbody.velocity.x > 1);
		Assert.True(UnityHost.RunUntil(() => coin.transform.position.y < 0.1f, 120));
		Assert.True(coin.audio.playCount > 0);
	}

	[Fact]
	public void FKeyFlipsTheCarriedCoinUp()
	{
		var coin = PickUpCoin();
		int plays = coin.audio.playCount;
		// Pressing f drops kinematic mode, sends the coin up faster than 5 and plays one more
		// sound.
		UnityHost.Press("f");
		Assert.False(coin.rigidbody.isKinematic);
		Assert.True(coin.rigidbody.velocity.y > 5);
		Assert.Equal(plays + 1, coin.audio.playCount);
	}

	[Fact]
	public void CoinDroppedInTheSlotStartsTheGame()
	{
		var coin = PickUpCoin();
		Game.Mouse(Scenes.slot);
		UnityHost.Step();
		Game.Button(false);
		// Releasing over the slot sets the private inSlot flag. The title music then fades to 0,
		// the coin camera goes, and MainGame loads.
		Assert.True(UnityHost.RunUntil(() => Game.Get<bool>(coin.GetComponent<CoinControl>(), "inSlot"), 60));
		Assert.NotNull(Game.One("slotSound(Clone)"));
		Assert.Null(Game.One("InsertCoin"));
		Assert.Null(Game.One("Cursor"));
		var music = Game.One("TitleMusic").audio;
		Assert.True(UnityHost.RunUntil(() => music.volume == 0, 300));
		Assert.True(UnityHost.RunUntil(() => !Game.One("CoinCamera"), 400));
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainGame", 100));
	}

	[Fact]
	public void Fire1StartsTheGameWithoutACoin()
	{
		Title();
		UnityHost.Press("Fire1");
		Assert.Null(Game.One("slotSound(Clone)"));
		Assert.Null(Game.One("InsertCoin"));
		// Fire1 skips the coin but still removes InsertCoin and starts the title's constant force.
		Assert.True(Game.One("GameTitle").constantForce.enabled);
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainGame", 400));
	}

	[Fact]
	public void ButtonScrollsTheInstructionsAcrossAndBack()
	{
		Title();
		Game.Mouse(Scenes.button);
		Game.Button(true);
		Game.Button(false);
		var controls = Game.One("Controls");
		var insertCoin = GameObject.Find("InsertCoin");
		// While the instructions show, InsertCoin is parked at y -1. It returns to 0.3 when
		// Controls deactivates.
		Assert.Equal(-1, insertCoin.transform.position.y);
		UnityHost.Run(1);
		Assert.True(controls.transform.position.x < 0.65f);
		Assert.True(controls.guiText.material.color.a > 0.9f);
		Assert.True(UnityHost.RunUntil(() => !controls.active, 25 * 60));
		Assert.Equal(0.3f, insertCoin.transform.position.y);
	}

	[Fact]
	public void InsertCoinBlinksUnderTheSlot()
	{
		Title();
		var text = Game.One("InsertCoin").guiText;
		Assert.Equal(0.875f, text.transform.position.x, 3);
		Assert.False(text.enabled);
		// InsertCoin starts hidden and switches on and off within 25 frames each way.
		Assert.True(UnityHost.RunUntil(() => text.enabled, 25));
		Assert.True(UnityHost.RunUntil(() => !text.enabled, 25));
	}

	[Fact]
	public void KKeyFreezesAndThawsTheTitle()
	{
		Title();
		UnityHost.Press("k");
		Assert.Equal(0, Time.timeScale);
		UnityHost.Step();
		UnityHost.Press("k");
		// k toggles timeScale between 0 and 1.5, the title's running rate.
		Assert.Equal(1.5f, Time.timeScale);
	}
}
