// The arcade game's build as the editor holds it: the boot scene ("Boot", GameManager), "Title" and "MainGame",
// their prefabs and blank placeholder art, laid out for the engine stand-in's plain physics.
using UnityEngine;

/// <summary>
/// Prefabs fills these static fields, and the Title and MainGame builders read them, so those
/// scenes depend on Prefabs having run first.
/// </summary>
public static class Scenes
{
	// Prefabs and art: assets outside every scene, made once when the scenes are registered.
	public static GameObject[] invaders;
	public static GameObject ufo, bunker, playerBase, missile, bomb, asteroid, playerLife, lifeFlare;
	public static GUIText ufoPoints;
	public static AudioSource slotSound;
	public static Texture2D[] shadows;
	public static Texture2D openHand, closedHand;

	// Title layout (coin camera: right half of a 1024x768 screen, looking down, 192 pixels a unit).
	public static readonly Vector3 coinStart = new Vector3(0, 0.03f, 0), slot = new Vector3(0.6667f, 0, -1), button = new Vector3(-0.6667f, 0.05f, -1);

	/// <summary>
	/// Runs once from Program.Begin, before UnityHost.Start("Boot").
	/// </summary>
	public static void Register()
	{
		// These names match the buttons that Program.Line presses with UnityHost.SetButton.
		UnityHost.DefineAxis("Pause", "Reset");
		UnityHost.Build(Prefabs);
		// "Boot" is the name Program.Begin passes to UnityHost.Start, so this builder makes the
		// first scene.
		UnityHost.RegisterScene("Boot", Boot);
		UnityHost.RegisterScene("Title", Title);
		UnityHost.RegisterScene("MainGame", MainGame);
	}

	// ---- building blocks ----

	static GameObject Obj(string name, float x, float y, float z)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Each call makes its own Material and an 8x4 Texture2D, both named after the material string,
	/// so no two objects share a material instance. Inspect reports these names and textures.
	/// </summary>
	static Renderer Art(GameObject go, string material)
	{
		var r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material { name = material };
		r.sharedMaterial.mainTexture = new Texture2D(8, 4) { name = material };
		return r;
	}

	/// <summary>
	/// The size is the collider's full extent on each axis. For example, Box(iv, 3, 2, 1) makes a
	/// collider 3 units wide and 2 high.
	/// </summary>
	static BoxCollider Box(GameObject go, float x, float y, float z)
	{
		var c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(x, y, z);
		return c;
	}

	static Rigidbody Body(GameObject go, bool gravity)
	{
		var rb = go.AddComponent<Rigidbody>();
		rb.useGravity = gravity;
		return rb;
	}

	/// <summary>
	/// The clip takes the game object's name, so Inspect's "audio" entry shows which object the
	/// sound belongs to.
	/// </summary>
	static AudioSource Sound(GameObject go, bool playOnAwake, bool loop)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip { name = go.name, length = 1 };
		a.playOnAwake = playOnAwake;
		a.loop = loop;
		return a;
	}

	/// <summary>
	/// GUIText positions are viewport fractions, so (0.5, 0.5) is the screen centre.
	/// </summary>
	static GUIText Text(string name, float x, float y, string text)
	{
		var go = Obj(name, x, y, 0);
		var t = go.AddComponent<GUIText>();
		t.text = text;
		return t;
	}

	static Camera Cam(string name, Vector3 pos, Vector3 euler, float depth)
	{
		var go = Obj(name, pos.x, pos.y, pos.z);
		go.transform.eulerAngles = euler;
		var c = go.AddComponent<Camera>();
		c.depth = depth;
		return c;
	}

	/// <summary>
	/// Builds the particle, light, fade and one-shot sound set and returns the object
	/// UnityHost.Prefab gives back. Callers keep that returned value.
	/// </summary>
	static GameObject Explosion(string name)
	{
		var go = Obj(name, 0, 0, 0);
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<Light>();
		go.AddComponent<LightFade>();
		Sound(go, true, false);
		return UnityHost.Prefab(go);
	}

	// ---- prefabs ----

	static void Prefabs()
	{
		var explosion = Explosion("explosion");
		var sparks = Explosion("smallSparks");
		var bombExplosion = Explosion("bombExplosion");

		invaders = new GameObject[3];
		var wrecks = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// i = 0, 1, 2 gives 10, 20 and 30 points, so invaders[0] is the 10-point invader.
			int points = 10 + 10 * i;
			var iv = Obj("invader" + points, 0, 0, 0);
			Art(iv, "invader" + points);
			Box(iv, 3, 2, 1);
			invaders[i] = UnityHost.Prefab(iv);
			// destroyedAliens run from the 30-point wreck down to the 10-point one.
			var w = Obj("wreck" + points, 0, 0, 0);
			Art(w, "wreck" + points);
			Box(w, 3, 2, 0.5f);
			Body(w, true);
			w.AddComponent<ParticleEmitter>();
			w.AddComponent<DamagedAlien>().alienExplosion = explosion;
			// i = 0 stores wreck10 at index 2, and i = 2 stores wreck30 at index 0.
			wrecks[2 - i] = UnityHost.Prefab(w);
		}

		var u = Obj("ufo", 0, 0, 0);
		Art(u, "ufo");
		Box(u, 4, 2, 1);
		Sound(u, true, true);
		ufo = UnityHost.Prefab(u);

		var hole = new Texture2D(6, 6) { name = "hole" };
		for (int y = 0; y < 6; y++)
			for (int x = 0; x < 6; x++)
				hole.SetPixel(x, y, new Color(1, 1, 1, (x - 2.5f) * (x - 2.5f) + (y - 2.5f) * (y - 2.5f) < 7 ? 0 : 1));
		var b = Obj("bunker", 0, 0, 0);
		b.tag = "bunker";
		var br = Art(b, "bunker");
		// This replaces the 8x4 texture from Art. Clamp wrap mode holds lookups outside 0..1 at
		// the edge texels instead of repeating the texture.
		br.sharedMaterial.mainTexture = new Texture2D(24, 16) { name = "bunker", wrapMode = TextureWrapMode.Clamp };
		var mc = b.AddComponent<MeshCollider>();
		// The mesh has only bounds, 6x4x1, and the collider is a trigger.
		mc.sharedMesh = new Mesh { name = "bunker", bounds = new Bounds(Vector3.zero, new Vector3(6, 4, 1)) };
		mc.isTrigger = true;
		b.AddComponent<BunkerBehavior>().hole = hole;
		bunker = UnityHost.Prefab(b);

		// Missile and bomb sit on layer 2 ("Ignore Raycast") so the bunker's probe ray reaches the bunker.
		var m = Obj("missile", 0, 0, 0);
		m.layer = 2;
		Art(m, "missile");
		Box(m, 0.4f, 1, 0.4f);
		Body(m, false);
		var mm = m.AddComponent<MissileMove>();
		mm.smallSparks = sparks;
		mm.alienExplosion = explosion;
		mm.destroyedAliens = wrecks;
		missile = UnityHost.Prefab(m);

		var bo = Obj("bomb", 0, 0, 0);
		bo.layer = 2;
		Art(bo, "bomb");
		Box(bo, 0.5f, 1, 0.5f);
		Body(bo, false);
		bo.AddComponent<BombMove>().bombExplosion = bombExplosion;
		bomb = UnityHost.Prefab(bo);

		var p = Obj("base", 4, -8.3f, 0);
		Art(p, "base");
		Box(p, 3, 1.5f, 1);
		var pm = p.AddComponent<PlayerMove>();
		// This is the Rigidbody that Body(m, false) added to the missile prefab.
		pm.missile = missile.rigidbody;
		pm.explosion = explosion;
		playerBase = UnityHost.Prefab(p);

		var a = Obj("asteroid", 0, 0, 0);
		a.AddComponent<MeshFilter>();
		Art(a, "asteroid");
		a.AddComponent<SphereCollider>();
		Body(a, false);
		a.AddComponent<AsteroidMove>().newMesh = new[] { new Mesh { name = "rock1" }, new Mesh { name = "rock2" } };
		asteroid = UnityHost.Prefab(a);

		var l = Obj("life", 0, 0, 0);
		Art(l, "base");
		playerLife = UnityHost.Prefab(l);
		var f = Obj("lifeFlare", 0, 0, 0);
		Art(f, "flare");
		lifeFlare = UnityHost.Prefab(f);

		var pts = Obj("ufoPoints", 0, 0, 0);
		ufoPoints = pts.AddComponent<GUIText>();
		// ufoPoints keeps the GUIText added before this call, and the object Prefab returns is not
		// stored. slotSound below works the same way.
		UnityHost.Prefab(pts);

		var s = Obj("slotSound", 0, 0, 0);
		slotSound = Sound(s, true, false);
		UnityHost.Prefab(s);

		shadows = new Texture2D[6];
		for (int i = 0; i < 6; i++) shadows[i] = new Texture2D(4, 4) { name = "shadow" + i };
		openHand = new Texture2D(4, 4) { name = "openHand" };
		closedHand = new Texture2D(4, 4) { name = "closedHand" };
	}

	// ---- the boot scene: the GameManager and its web-player loading bar ----

	static void Boot()
	{
		var gm = Obj("GameManager", 0, 0, 0).AddComponent<GameManager>();
		gm.thisGameName = "invaders";
		gm.loadingTex = Obj("LoadingText", 0.5f, 0.6f, 0);
		gm.barOut = Obj("BarOut", 0.5f, 0.5f, 0);
		gm.barIn = Obj("BarIn", 0.5f, 0.5f, 0);
		gm.barBlack = Obj("BarBlack", 0.25f, 0.5f, 0).transform;
		gm.stars = Obj("Stars", 0, 0, 10);
		Art(gm.stars, "stars");
		// All five start inactive, so the boot scene shows only what GameManager turns on.
		foreach (var go in new[] { gm.loadingTex, gm.barOut, gm.barIn, gm.barBlack.gameObject, gm.stars }) go.active = false;
		// The tag lets Camera.main find this camera. Program.Step compares its instance ID between
		// frames to report a scene load.
		Cam("Main Camera", new Vector3(0, 0, -10), Vector3.zero, 0).tag = "MainCamera";
	}

	// ---- the title: a coin on a table with a slot, seen from above by the coin camera ----

	static void Title()
	{
		// With orthographicSize 2 the view is 4 units high, so 768 / 4 = 192 pixels a unit. The
		// full 1024-pixel width covers 5.3333 units, x -4 to 1.3333. Its right half, x -1.3333 to
		// 1.3333, matches the coin camera. Its left half is centred at x -2.6667, where GameTitle
		// sits.
		var main = Cam("Main Camera", new Vector3(-1.3333f, 10, 0), new Vector3(90, 0, 0), 0);
		main.tag = "MainCamera";
		main.orthographic = true;
		main.orthographicSize = 2;
		var coinCam = Cam("CoinCamera", new Vector3(0, 4, 0), new Vector3(90, 0, 0), 1);
		coinCam.orthographic = true;
		coinCam.orthographicSize = 2;
		// The coin camera has depth 1 against the main camera's 0, so it draws over the right half
		// of the screen.
		coinCam.rect = new Rect(0.5f, 0, 0.5f, 1);

		// The table top (y 0) around a 0.7 x 0.7 slot, and a rim that keeps a thrown coin on it.
		float sx0 = slot.x - 0.35f, sx1 = slot.x + 0.35f, sz0 = slot.z - 0.35f, sz1 = slot.z + 0.35f;
		// These four boxes run left, right, behind and in front of the slot. They leave a 0.7 x
		// 0.7 hole from x 0.3167 to 1.0167 and from z -1.35 to -0.65.
		TableBox("Table", -1.6f, sx0, -2.3f, 2.3f, -0.2f, 0);
		TableBox("Table", sx1, 1.6f, -2.3f, 2.3f, -0.2f, 0);
		TableBox("Table", sx0, sx1, sz1, 2.3f, -0.2f, 0);
		TableBox("Table", sx0, sx1, -2.3f, sz0, -0.2f, 0);
		// The rims are 0.1 thick and rise from y -0.2 to 3, just outside the table's edges at ±1.6
		// in x and ±2.3 in z.
		TableBox("Rim", -1.7f, -1.6f, -2.4f, 2.4f, -0.2f, 3);
		TableBox("Rim", 1.6f, 1.7f, -2.4f, 2.4f, -0.2f, 3);
		TableBox("Rim", -1.7f, 1.7f, -2.4f, -2.3f, -0.2f, 3);
		TableBox("Rim", -1.7f, 1.7f, 2.3f, 2.4f, -0.2f, 3);
		var slotMark = Obj("Slot", slot.x, slot.y, slot.z);

		// Viewport (0.75, 0.5) is the centre of the coin camera's half of the screen.
		var cursor = Obj("Cursor", 0.75f, 0.5f, 0);
		var hand = cursor.AddComponent<GUITexture>();
		Sound(cursor, false, false);
		var cc = cursor.AddComponent<CursorControl>();
		cc.openHand = openHand;
		cc.closedHand = closedHand;
		cc.coinCam = coinCam;

		// The slot at x 0.6667 lies 0.75 of the way across the coin view, which spans -1.3333 to
		// 1.3333. That puts it at viewport 0.5 + 0.75 × 0.5 = 0.875, the same x as this text.
		var insertCoin = Text("InsertCoin", 0.875f, 0.3f, "insert coin");
		insertCoin.gameObject.AddComponent<BlinkText>().textAnchor = slotMark.transform;
		var controls = Text("Controls", 0.65f, 0.2f, "arrows move, fire shoots, P pauses, R restarts");
		controls.gameObject.active = false;

		var title = Obj("GameTitle", -2.6667f, 1, 0);
		Art(title, "title");
		Body(title, false);
		// The title has no gravity, so it stays in place until its disabled force of -20 in y is
		// turned on.
		title.AddComponent<ConstantForce>().force = new Vector3(0, -20, 0);
		title.constantForce.enabled = false;
		Sound(title, false, false);
		var music = Sound(Obj("TitleMusic", 0, 0, 0), true, true);

		var shadow = Obj("CoinShadow", 0, 2.4f, 0);
		shadow.AddComponent<Projector>().material = new Material { name = "shadow" };
		// This thin trigger at y 1.1 spans 3.2 x 4.6, the table area inside the rims. It sits on
		// layer 2 and starts inactive.
		var area = Obj("RaycastArea", 0, 1.1f, 0);
		area.layer = 2;
		Box(area, 3.2f, 0.02f, 4.6f).isTrigger = true;
		area.active = false;
		var to = Obj("CoinTarget", 0, 1.1f, 0);

		// A start height of 0.03 is half the coin's 0.06 box height, so the coin rests on the
		// table top at y 0.
		var coin = Obj("Coin", coinStart.x, coinStart.y, coinStart.z);
		Art(coin, "coin");
		Box(coin, 0.5f, 0.06f, 0.5f);
		Body(coin, true).drag = 1;
		Sound(coin, false, false);
		var cn = coin.AddComponent<CoinControl>();
		cn.mouseCursor = hand;
		cn.highlightColor = new Color(1, 1, 0.5f, 0.5f);
		// This reads the GUITexture's colour at build time, before any script changes it.
		cn.normalColor = hand.color;
		cn.to = to.transform;
		cn.slotSound = slotSound;
		cn.gameTitle = title;
		cn.insertCoin = insertCoin;
		cn.controlstext = controls;
		cn.coinCam = coinCam;
		cn.titleMusic = music;
		cn.attachedShadow = shadow;
		cn.shadowTexture = shadows;
		cn.raycastArea = area;

		var btn = Obj("Button", button.x, button.y, button.z);
		Art(btn, "button");
		Box(btn, 0.5f, 0.1f, 0.3f);
		Sound(btn, false, false);
		var bs = Obj("ButtonShadow", button.x + 0.03f, 0.01f, button.z - 0.03f);
		Art(bs, "buttonShadow");
		var bc = btn.AddComponent<ButtonControl>();
		bc.mouseCursor = hand;
		bc.buttonshadow = bs;
		bc.insertcoin = insertCoin;
		bc.controltext = controls;
		bc.highlightColor = cn.highlightColor;
		bc.normalColor = hand.color;
	}

	/// <summary>
	/// Converts min/max extents to a centre and a size. The first table box, x -1.6 to 0.3167, gets
	/// centre -0.6417 and width 1.9167. It is 0.2 thick, centred at y -0.1.
	/// </summary>
	static void TableBox(string name, float x0, float x1, float z0, float z1, float y0, float y1)
	{
		var go = Obj(name, (x0 + x1) / 2, (y0 + y1) / 2, (z0 + z1) / 2);
		Box(go, x1 - x0, y1 - y0, z1 - z0);
	}

	// ---- the game: play field x 0..75, base at y -8.3, UFO lane at y 50 ----

	static void MainGame()
	{
		RenderSettings.fog = true;
		// x 37.5 is the middle of the 0..75 field.
		var cam = Cam("Main Camera", new Vector3(37.5f, 20, -60), Vector3.zero, 0);
		cam.tag = "MainCamera";
		Body(cam.gameObject, false);
		cam.gameObject.AddComponent<ConstantForce>();
		// The belt camera shows the top-left fifth of the screen. Its depth of -1 makes it render
		// before the main camera. It sits at the same x as AsteroidBelt, far from the field.
		var belt = Cam("BeltCamera", new Vector3(-990, 30, 60), Vector3.zero, -1);
		belt.rect = new Rect(0, 0.8f, 0.2f, 0.2f);
		belt.gameObject.AddComponent<NoFogLayer>();

		// The ground's top is at y -9.5, just under the base's bottom at -9.05. The ceiling spans
		// y 55 to 57, above the UFO lane.
		Box(Obj("Ground", 37.5f, -11, 0), 200, 3, 20);
		Box(Obj("Ceiling", 37.5f, 56, 0), 200, 2, 20);
		// Each wall is 4 wide, so the left one covers x -3.5 to 0.5 and the right one 74.5 to
		// 78.5. Each overlaps the field edge by 0.5.
		Boundary("BoundaryL", -1.5f, -1);
		Boundary("BoundaryR", 76.5f, 1);
		Box(Obj("AsteroidBelt", -990, 30, 135), 240, 40, 60).isTrigger = true;

		var planet = Obj("Planet", 90, 40, 80);
		Art(planet, "planet");
		planet.AddComponent<RotateObject>().rotateVector = new Vector3(0, 1, 0);
		var stars = Obj("Starfield", 37.5f, 20, 200);
		Art(stars, "starfield");
		stars.AddComponent<ScrollTexture>().scrollspeed = 0.05f;

		var paused = Text("Paused", 0.5f, 0.5f, "Paused");
		paused.gameObject.active = false;
		var gameOver = Text("GameOver", 0.4f, 0.5f, "");
		gameOver.gameObject.active = false;
		var swoosh = Sound(Obj("LevelSwoosh", 0, 0, 0), false, false);

		var go = Obj("InvaderControl", 0, 0, 0);
		Sound(go, false, false);
		var ic = go.AddComponent<InvaderControl>();
		ic.invaders = invaders;
		// There is one colour for each of the three invader prefabs, in the same order.
		ic.invaderColors = new[] { Color.green, Color.cyan, Color.magenta };
		ic.ufo = ufo;
		ic.bunker = bunker;
		ic.@base = playerBase;
		ic.iBomb = bomb;
		ic.asteroid = asteroid;
		ic.scoreObject = Text("Score", 0.05f, 0.95f, "");
		ic.highscoreObject = Text("HighScore", 0.7f, 0.95f, "");
		ic.pausedObject = paused;
		ic.gameOverObject = gameOver;
		ic.ufoPoints = ufoPoints;
		ic.playerLife = playerLife;
		ic.extraLife = lifeFlare;
		ic.invaderMove = new AudioClip { name = "invaderMove", length = 0.2f };
		ic.invaderLand = new AudioClip { name = "invaderLand", length = 2 };
		ic.levelSwoosh = swoosh;
		ic.cam = cam;
	}

	// Side walls: triggers on kinematic bodies, from just above the base to just below the UFO lane.
	static void Boundary(string name, float x, int dir)
	{
		var go = Obj(name, x, 20, 0);
		Box(go, 4, 56, 20).isTrigger = true;
		// With a height of 56 centred at y 20, the wall spans y -8 to 48. The kinematic body keeps
		// it from falling or being pushed while its trigger fires.
		Body(go, false).isKinematic = true;
		go.AddComponent<BoundaryCheck>().dir = dir;
	}
}
