/*
 * Runs a Space Invaders-style game in Unity. Start builds hidden per-type template invaders,
 * spawns the player and life icons, then waits for SetUpBoard to place bunkers and the grid before
 * InitializeBoard resets per-level counters and starts bombing. Every invader is parented to
 * invaderDummy[0], so MoveAcross and MoveDown shift the whole formation by moving that one
 * transform. DestroyInvader, DestroyUFO and BaseExplode update score, speed and lives. NextLevel
 * builds the next board at z 1000 during a camera flight, then shifts it to z 0; gameInProgress,
 * playerDead and levelEnded decide which coroutines keep acting.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class InvaderControl : MonoBehaviour
{
	public GameObject[] invaders;
	public Color[] invaderColors;
	public GameObject ufo;
	public GameObject bunker;
	public GameObject @base;
	public GameObject iBomb;
	public GameObject missile;
	public int rows = 5;
	public int columns = 11;
	public int startHeight = 9;
	public float iSpeed = 1.5f;
	public float speedIncrease = 1.6f;
	/// <summary>
	/// Holds the inspector iSpeed so InitializeBoard can restore it each level after DestroyInvader
	/// has multiplied it.
	/// </summary>
	float iStartSpeed;
	[NonSerialized]
	public static int iDirection;
	int previousDirection;
	public float ufoSpeed = 10;
	public float bombSpeed = 10;
	public GameObject asteroid;
	public GUIText scoreObject;
	public GUIText highscoreObject;
	public GUIText pausedObject;
	public GUIText ufoPoints;
	public GUIText gameOverObject;
	public int bonusLifeScore = 1500;
	/// <summary>
	/// Indexed x + y * columns with row 0 lowest on screen; destroyed entries test false, which
	/// Bomb relies on when scanning.
	/// </summary>
	GameObject[] invaderClone;
	/// <summary>
	/// One hidden template per invader type, parked at y 1000; element 0 also parents the whole
	/// grid.
	/// </summary>
	GameObject[] invaderDummy;
	Material[] invaderMaterial;
	bool movingDown;
	int numberLeft;
	/// <summary>
	/// Remaining-invader threshold; reaching it speeds the formation up and resets it to 60% of
	/// those left.
	/// </summary>
	int speedupNumber;
	bool firstSpeedup;
	bool twoBombs;
	/// <summary>
	/// Scratch buffer that Bomb fills with indices of living invaders.
	/// </summary>
	int[] iArray;
	GameObject[] bunkers;
	int score;
	bool gotBonusLife;
	/// <summary>
	/// Alternates between 0 and 0.5 as a horizontal texture offset, flipping between two sprite
	/// frames.
	/// </summary>
	float iAnimFrame;
	float animateInterval;
	float animateTimer;
	GameObject player;
	public int extraLives = 2;
	public GameObject playerLife;
	public GameObject extraLife;
	/// <summary>
	/// Holds extraLives + 1 icons; the last starts hidden and is shown by ExtraLife.
	/// </summary>
	GameObject[] lifeArray;
	bool playerDead;
	[NonSerialized]
	public static bool playerCanMove;
	float ufoTimer;
	int level;
	bool gameInProgress;
	bool gameOver;
	[NonSerialized]
	public static bool levelEnded;
	public AudioClip invaderMove;
	public AudioClip invaderLand;
	public AudioSource levelSwoosh;
	public Camera cam;
	public float accurateBombChance = 0.42f;
	public float startingShakeDistance = 0.8f;
	public float decreasePercentage = 0.5f;
	public float shakeSpeed = 55;
	public int numberOfShakes = 3;

	public virtual void Awake()
	{
		// Time.timeScale persists across scene loads, so a reset while paused would otherwise
		// start the new scene frozen.
		Time.timeScale = 1;
	}

	IEnumerator Start()
	{
		invaderDummy = new GameObject[invaders.Length];
		invaderMaterial = new Material[invaderDummy.Length];
		
		for (int i = 0; i < invaders.Length; i++)
		{
			invaderDummy[i] = Instantiate(invaders[i], new Vector3(0, 1000, 0), Quaternion.identity) as GameObject;
			invaderDummy[i].renderer.enabled = false;
			// Each type gets its own material copy; all clones of that type share it, so one
			// SetTextureOffset in MoveAcross animates them all.
			invaderMaterial[i] = Instantiate(invaderDummy[i].renderer.material) as Material;
			invaderDummy[i].renderer.sharedMaterial = invaderMaterial[i];
			invaderDummy[i].renderer.sharedMaterial.color = invaderColors[i];
		}
		iStartSpeed = iSpeed;
		movingDown = false;
		audio.pitch = 1;
		audio.clip = invaderMove;

		// The int overload excludes the maximum, so the UFO appears after 20 to 29 seconds.
		ufoTimer = Random.Range(20, 30);

		score = 0;
		gotBonusLife = false;
		player = Instantiate(@base) as GameObject;
		player.name = "base";
		playerDead = false;
		playerCanMove = false;
		player.renderer.enabled = false;
		lifeArray = new GameObject[extraLives + 1];

		// Icons sit 4 units apart from x -6; with extraLives 2 they are at -6, -2 and 2.
		for (int i = 0; i < extraLives + 1; i++)
			lifeArray[i] = Instantiate(
				playerLife,
				new Vector3(-6 + i * 4, -7, -8),
				Quaternion.identity
			) as GameObject;

		lifeArray[extraLives].renderer.enabled = false;

		level = 1;
		gameInProgress = false;
		gameOver = false;
		twoBombs = false;
		playerCanMove = false;

		InvokeRepeating("MakeAsteroids", 9, 9);
		AddScore(0);
		// Waiting here ensures bunkers and invaderClone exist before InitializeBoard reads them.
		yield return StartCoroutine(SetUpBoard(0));
		StartCoroutine(InitializeBoard(0));
	}

	public virtual void Update()
	{
		// Horizontal motion pauses during a MoveDown step and while the player is dead.
		if (!movingDown && !playerDead && gameInProgress)
			MoveAcross();

		if (gameInProgress)
		{
			ufoTimer -= Time.deltaTime;
			// MakeUFO resets ufoTimer at once, so each expiry starts only one UFO.
			if (ufoTimer < 0)
				StartCoroutine(MakeUFO());
		}

		if (Input.GetButtonDown("Pause") && !gameOver)
		{
			// 1 - timeScale toggles between 1 and 0; once gameOver is set, pausing is disabled.
			Time.timeScale = 1 - Time.timeScale;
			pausedObject.gameObject.active = !pausedObject.gameObject.active;
		}

		if (Input.GetButtonDown("Reset"))
			Application.LoadLevel("MainGame");
	}

	public virtual IEnumerator SetUpBoard(float zDistance)
	{
		if (startHeight > 2)
		{
			bunkers = new GameObject[4];

			for (int i = 0; i < 4; i++)
				bunkers[i] = Instantiate(
					bunker,
					new Vector3(i * 15 + 10, -2, zDistance),
					Quaternion.identity
				) as GameObject;
		}

		invaderClone = new GameObject[columns * rows];
		
		// The parent is moved to the board's z before clones are attached, so they keep their
		// world positions.
		invaderDummy[0].transform.position = new Vector3(0, 1000, zDistance);

		int whichInvader = 0;
		
		for (int y = 0; y < rows; y++)
		{
			for (int x = 0; x < columns; x++)
			{
				int thisone = x + y * columns;

				// Columns are 5 units apart from x 3; with startHeight 9, row 0 sits at y 22 and
				// row 4 at y 46.
				invaderClone[thisone] = Instantiate(
					invaders[whichInvader / 2],
					new Vector3(x * 5 + 3, -5 + (y * 2 + startHeight) * 3, zDistance),
					Quaternion.identity
				) as GameObject;

				invaderClone[thisone].transform.parent = invaderDummy[0].transform;
				invaderClone[thisone].renderer.sharedMaterial = invaderMaterial[whichInvader / 2];

				// Each type covers two rows, so rows 0-1 score 10, rows 2-3 score 20 and row 4
				// scores 30; the value is stored in the name.
				int thisInvaderScore = whichInvader / 2 * 10 + 10;

				invaderClone[thisone].name = thisInvaderScore.ToString();

				// Only the first level reveals invaders one by one; later boards are built at
				// once, off in the distance.
				if (level == 1)
					yield return new WaitForSeconds(0.01f);
			}
			
			whichInvader = Mathf.Clamp(++whichInvader, 0, invaders.Length + 1);
		}

		iArray = new int[rows * columns];
	}

	public virtual IEnumerator InitializeBoard(float zDistance)
	{
		ufoTimer = Random.Range(20, 30);
		
		iAnimFrame = 0;

		animateInterval = 0.95f;
		animateTimer = 1;
		numberLeft = rows * columns;
		// For 55 invaders the first speed-up comes at 33 left.
		speedupNumber = (int)(numberLeft * 0.6f);
		firstSpeedup = true;
		iSpeed = iStartSpeed;
		iDirection = 1;
		previousDirection = 1;

		// Boards are built at zDistance and shifted back by the same amount, bringing them to z 0.
		if (bunkers[0])
			foreach(var t in bunkers)
				t.transform.position = t.transform.position - new Vector3(0, 0, zDistance);

		invaderDummy[0].transform.position = invaderDummy[0].transform.position - new Vector3(0, 0, zDistance);


		// On later levels this delay lets the camera flight progress before play resumes.
		if (level != 1)
			yield return new WaitForSeconds(1);

		// The player appears 1.5 s in, and bombing starts at 2.5 s.
		Invoke("StartPlayer", 1.5f);
		StartCoroutine(BombControl(2.5f));
		gameInProgress = true;
		levelEnded = false;
	}

	public virtual void StartPlayer()
	{
		player.transform.position = new Vector3(4f, -8.3f, 0);

		player.renderer.enabled = true;
		playerCanMove = true;
		playerDead = false;
	}

	public virtual IEnumerator MakeUFO()
	{
		ufoTimer = Random.Range(20, 30);

		// The UFO starts at x -30 or 90 at random and moves until it leaves that range or is
		// destroyed.
		int ufoLocation = -30;
		int ufoDirection = 1;

		if (Random.value < 0.5f)
		{
			ufoLocation = 90;
			ufoDirection = -1;
		}

		GameObject ufoClone = Instantiate(ufo, new Vector3(ufoLocation, 50f, 0), Quaternion.identity) as GameObject;

		// The ufoClone test ends the loop once DestroyUFO has removed the object.
		while (ufoClone && ufoClone.transform.position.x >= -30 && ufoClone.transform.position.x <= 90)
		{
			ufoClone.transform.position = new Vector3(ufoClone.transform.position.x + Time.deltaTime * ufoSpeed * ufoDirection, ufoClone.transform.position.y, ufoClone.transform.position.z);
			yield return null;
		}

		Destroy(ufoClone);

		yield break;
	}

	public virtual void MakeAsteroids()
	{
		if (Random.value < 0.8f)
			Instantiate(asteroid, Vector3.zero, Random.rotation);
	}

	public virtual void MoveAcross()
	{
		animateTimer += Time.deltaTime;
		if (animateTimer > animateInterval)
		{
			audio.Play();
			// Pitch plays 1, 0.9, 0.8, 0.7, then wraps back to 1, giving a four-note march.
			audio.pitch = audio.pitch - 0.1f;
			if (audio.pitch < 0.65f) audio.pitch = 1;
			animateTimer = 0;
			iAnimFrame = 0.5f - iAnimFrame;
			for (int i = 0; i < invaderDummy.Length; i++)
				invaderDummy[i].renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(iAnimFrame, 0));
		}

		invaderDummy[0].transform.Translate(Vector3.right * iSpeed * iDirection * Time.deltaTime);

		if (iDirection != previousDirection)
		{
			previousDirection = iDirection;
			StartCoroutine(MoveDown());
		}
	}

	public virtual IEnumerator MoveDown()
	{
		movingDown = true;
		
		// The formation drops 3 units at 2.5 times its horizontal speed, then snaps to exactly 3
		// below to remove overshoot.
		float originalLocation = invaderDummy[0].transform.position.y;
		
		while (invaderDummy[0].transform.position.y > originalLocation - 3f)
		{
			invaderDummy[0].transform.position = new Vector3(
				invaderDummy[0].transform.position.x,
				invaderDummy[0].transform.position.y - iSpeed * 2.5f * Time.deltaTime,
				invaderDummy[0].transform.position.z
				);
			yield return null;
		}
		
		invaderDummy[0].transform.position = new Vector3(invaderDummy[0].transform.position.x, originalLocation - 3,invaderDummy[0].transform.position.z);

		
		// Any invader at or below y -7 starts GameOver; each such invader starts its own
		// coroutine.
		foreach (GameObject iv in invaderClone)
			if (iv)
				if (iv.transform.position.y <= -7)
				{
					audio.clip = invaderLand;
					audio.pitch = 0.7f;
					audio.Play();
					StartCoroutine(GameOver());
				}

		// Setting the timer to the interval makes the next MoveAcross play a step at once.
		animateTimer = animateInterval;
		movingDown = false;
	}

	public virtual IEnumerator BombControl(float t)
	{
		yield return new WaitForSeconds(t);

		// Each pass waits for a Bomb to finish, so one bomb is in flight at a time, or two once
		// twoBombs is set.
		while (gameInProgress)
			if (twoBombs)
			{
				StartCoroutine(Bomb(0.1f));
				yield return StartCoroutine("Bomb", 0.65f);
			}
			else
				yield return StartCoroutine("Bomb", 0.1f);
	}

	public virtual IEnumerator Bomb(float t)
	{
		yield return new WaitForSeconds(t);

		if (gameInProgress)
		{
			// The loops below read the first numberLeft entries of iArray, relying on numberLeft
			// matching the count of living invaders.
			int j = 0;
			for (int i = 0; i < rows * columns; i++)
				if (invaderClone[i])
				{
					iArray[j] = i;
					j++;
				}

			int whichInvader;

			// An accurate bomb picks the living invader horizontally nearest the player.
			if (Random.value < accurateBombChance)
			{
				float nearestPos = 9999;
				whichInvader = 0;

				for (int i = 0; i < numberLeft; i++)
				{
					float checkPos = Mathf.Abs(invaderClone[iArray[i]].transform.position.x - player.transform.position.x);
					if (checkPos < nearestPos)
					{
						nearestPos = checkPos;
						whichInvader = iArray[i];
					}
				}
			}
			else
				whichInvader = iArray[Random.Range(0, numberLeft)];

			// Walking down the column keeps the lowest living invader. With 11 columns, index 25
			// checks 14, then 3.
			int count = whichInvader;

			while (count >= columns)
			{
				count = count - columns;
				if (invaderClone[count])
					whichInvader = count;
			}

			if (invaderClone[whichInvader])
			{
				var bombpos = invaderClone[whichInvader].transform.position + new Vector3(0.2f, -3.8f, 0);
				GameObject bombClone = Instantiate(iBomb, bombpos, Quaternion.identity) as GameObject;
				bombClone.rigidbody.velocity = new Vector3(
					bombClone.rigidbody.velocity.x,
					-bombSpeed,
					bombClone.rigidbody.velocity.z
					);

				// The bomb ignores every living invader's collider so it can fall through the
				// formation.
				for (int i = 0; i < numberLeft; i++)
					Physics.IgnoreCollision(bombClone.collider, invaderClone[iArray[i]].collider);

				// Waiting until the bomb is gone paces BombControl.
				while (bombClone)
					yield return null;
			}
		}
	}

	public virtual void AddScore(int points)
	{
		score += points;
		scoreObject.guiText.text = "Score   " + score;
		if (score >= GameManager.highscore) GameManager.highscore = score;
		highscoreObject.guiText.text = "High   " + GameManager.highscore;
		// The bonus life is granted only once per game.
		if (score >= bonusLifeScore && !gotBonusLife)
			StartCoroutine(ExtraLife());
	}

	public virtual IEnumerator ExtraLife()
	{
		// With extraLives 2 this shows icon 2 and raises extraLives to 3. The flare appears at x 2
		// over that icon and shrinks from 2 to 0 over about two seconds.
		lifeArray[extraLives++].renderer.enabled = true;
		gotBonusLife = true;
		var lifeFlare = Instantiate(extraLife, new Vector3(-6 + (extraLives - 1) * 4, -7, -7.5f), Quaternion.identity) as GameObject;
		float flaresize = 2f;

		while (flaresize > 0)
		{
			lifeFlare.transform.Rotate(Vector3.forward * Time.deltaTime * 50);
			lifeFlare.transform.localScale = new Vector3(flaresize, flaresize, 1);
			yield return null;
			flaresize -= Time.deltaTime;
		}

		Destroy(lifeFlare);
	}

	public virtual void DestroyInvader(int points)
	{
		AddScore(points);
		// From 55 invaders, the one that leaves 33 triggers a speed-up. The threshold becomes 19,
		// the animation interval drops from 0.95 to about 0.63, and speed multiplies by
		// speedIncrease.
		if (--numberLeft <= speedupNumber)
		{
			if (firstSpeedup)
			{
				twoBombs = true;
				firstSpeedup = false;
			}
			speedupNumber = (int)(numberLeft * 0.6f);
			animateInterval *= 0.66f;
			iSpeed *= speedIncrease;
		}

		if (numberLeft == 0)
			StartCoroutine(NextLevel());
	}

	public virtual IEnumerator DestroyUFO(Transform ufo)
	{
		// A roll of 1 to 3 gives 50, 100 or 150 points, and a roll of 4 gives 300.
		int points = Random.Range(1, 5);
		if (points < 4) points *= 50; else points = 300;
		AddScore(points);

		var scorePosition = cam.WorldToViewportPoint(ufo.position) + (Vector3)new Vector2(-0.025f, 0.01f);
		
		var pointsClone = Instantiate(ufoPoints, scorePosition, Quaternion.identity) as GUIText;
		pointsClone.text = points.ToString();
		Destroy(pointsClone, 2);

		ufo.gameObject.renderer.enabled = false;
		float ufovolume = ufo.gameObject.audio.volume;

		// The hidden UFO's sound rises to pitch 3 at 1.5 per second while fading at 0.4 per
		// second; the object is destroyed after that.
		while (ufo.gameObject.audio.pitch < 3)
		{
			ufo.gameObject.audio.pitch = ufo.gameObject.audio.pitch + Time.deltaTime * 1.5f;
			ufovolume -= Time.deltaTime * 0.4f;
			ufovolume = Mathf.Clamp(ufovolume, 0, 1);
			ufo.gameObject.audio.volume = ufovolume;
			yield return null;
		}

		Destroy(ufo.gameObject);
	}

	public virtual IEnumerator NextLevel()
	{
		if (!gameOver)
		{
			// If the player is mid-death, waits for the respawn in BaseExplode to set
			// gameInProgress again.
			while (!gameInProgress)
				yield return null;
			
			gameInProgress = false;
			levelEnded = true;
			
			var oldBunkers = GameObject.FindGameObjectsWithTag("bunker");
			
			// Collects up to four loaded materials named exactly "bunker" so they can be destroyed
			// with the old bunkers.
			var materials = FindObjectsOfType(typeof(Material));
			
			Material[] bunkerMaterial = new Material[4];
			int j = 0;
			
			foreach (var t in materials)
				if (t.name == "bunker")
					bunkerMaterial[j++] = t as Material;

			// Each level starts the formation one step lower, and startHeight never drops below 2.
			startHeight = Mathf.Clamp(--startHeight, 2, 99);
			StartCoroutine(SetUpBoard(1000));

			yield return new WaitForSeconds(1.5f);
			
			// A forward force carries the camera past z 100. It then jumps back 640, brakes once
			// past -380 and stops past -60.
			cam.constantForce.force = new Vector3(cam.constantForce.force.x, cam.constantForce.force.y, 140);
			
			yield return new WaitForSeconds(0.5f);
			
			levelSwoosh.Play();
			
			while (cam.transform.position.z < 100)
				yield return null;

			player.renderer.enabled = false;
			
			var ufo = GameObject.Find("ufo(Clone)");
			if (ufo)
				Destroy(ufo);
			
			foreach (var go in oldBunkers)
				Destroy(go);
			
			foreach (var m in bunkerMaterial)
				Destroy(m);

			level++;

			// The new board was built at z 1000, and this shift moves it to z 0 ahead of the
			// returning camera.
			StartCoroutine(InitializeBoard(1000));
			
			cam.transform.position = new Vector3(
				cam.transform.position.x,
				cam.transform.position.y,
				cam.transform.position.z - 640
				);
			
			while (cam.transform.position.z < -380)
				yield return null;
			
			cam.constantForce.force = new Vector3(cam.constantForce.force.x, cam.constantForce.force.y, -138);
			
			while (cam.transform.position.z < -60)
				yield return null;
			
			cam.constantForce.force = new Vector3(cam.constantForce.force.x, cam.constantForce.force.y, 0);
			
			cam.rigidbody.velocity = new Vector3(cam.rigidbody.velocity.x, cam.rigidbody.velocity.y, 0);
		}
	}

	public virtual IEnumerator BaseExplode()
	{
		var baseScript = FindObjectOfType(typeof(PlayerMove)) as PlayerMove;
		
		baseScript.Explode();
		
		StartCoroutine(CameraShake());
		
		playerCanMove = false;
		playerDead = true;
		gameInProgress = false;
		player.renderer.enabled = false;
		// Moving the base 10 units back in z during death is undone on respawn.
		player.transform.position = player.transform.position - Vector3.forward * 10;
		int lives;
		// With extraLives 2 this hides icon 1 and leaves 1. At 0 nothing is hidden, it becomes -1,
		// and GameOver follows.
		if ((lives = extraLives--) > 0)
			lifeArray[extraLives].renderer.enabled = false;

		yield return new WaitForSeconds(3);

		if (extraLives > -1)
		{
			player.transform.position = player.transform.position + Vector3.forward * 10;
			
			gameInProgress = true;
			
			// If the level ended during the death delay, NextLevel's InitializeBoard restarts the
			// player and bombs instead.
			if (!levelEnded)
			{
				StartPlayer();
				StartCoroutine(BombControl(0.5f));
			}
		}
		else
			StartCoroutine(GameOver());
	}

	public virtual IEnumerator CameraShake()
	{
		float hitTime = Time.time;
		
		float originalPosition = cam.transform.localPosition.x;

		int shake = numberOfShakes;
		
		float shakeDistance = startingShakeDistance;

		while (shake != 0)
		{
			// A full sine cycle ends when timer passes 2π, about 0.11 s at shakeSpeed 55;
			// amplitude then goes 0.8, 0.4, 0.2.
			float timer = (Time.time - hitTime) * shakeSpeed;
			
			cam.transform.localPosition = new Vector3(originalPosition + Mathf.Sin(timer) * shakeDistance, cam.transform.localPosition.y, cam.transform.localPosition.z);
			if (timer > Mathf.PI * 2)
			{
				hitTime = Time.time;
				shakeDistance *= decreasePercentage;
				shake--;
			}
			yield return null;
		}
		
		// The camera is restored exactly to its starting x.
		cam.transform.localPosition = new Vector3(originalPosition, cam.transform.localPosition.y, cam.transform.localPosition.z);
	}

	public virtual IEnumerator GameOver()
	{
		gameOver = true;
		gameInProgress = false;
		playerDead = true;
		playerCanMove = false;
		var message = "Game Over";

		var newMessage = string.Empty;
		
		gameOverObject.gameObject.active = true;
		
		// Letters appear one every 0.15 s with spaces between them, and the Title scene loads two
		// seconds later.
		for (var i = 0; i < message.Length; i++)
		{
			newMessage += message[i] + " ";
			gameOverObject.text = newMessage;
			yield return new WaitForSeconds(0.15f);
		}

		yield return new WaitForSeconds(2);

		Application.LoadLevel("Title");
		yield break;
	}
}
