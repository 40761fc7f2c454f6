/*
 * A draggable coin. Mouse down lifts it kinematically toward the hand position from CursorControl
 * and spins it toward the rotation of to. Mouse up drops it with a push taken from the last cursor
 * motion, and a right click or the F key tosses it upward. Each frame Update places a projector
 * shadow whose texture follows the coin's tilt. When the coin falls below y -1, or Fire1 is
 * pressed, StartGame hides the UI, fades the title music, wipes the coin camera away and loads
 * MainGame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CoinControl : MonoBehaviour{
	private bool clicked;
	
	public GUITexture mouseCursor;
	public Color highlightColor;
	public Color normalColor;
	
	public float pickupSpeed = 10;
	public float coinRotateSpeed = 10;
	
	private Quaternion fromRotation;
	public Transform to;
	private float startTime;
	private Quaternion toRotation;
	
	public AudioSource slotSound;
	
	private bool inSlot = false;
	
	public GameObject gameTitle;
	public GUIText insertCoin;
	public GUIText controlstext;
	public Camera coinCam;
	public AudioSource titleMusic;
	
	private bool mouseExit;
	public GameObject attachedShadow;
	public Texture2D[] shadowTexture;
	public GameObject raycastArea;
	
	/// <summary>
	/// Game time runs at 1.5 times real time. CursorControl's K key toggles between this value and
	/// a pause.
	/// </summary>
	public void Awake (){
		Time.timeScale = 1.5f;
	}
	
	public void Start (){
		// Half the time the coin starts flipped onto its other face.
		if (Random.value < .5f) transform.Rotate(Vector3.forward*180);
		inSlot = false;
		attachedShadow.transform.eulerAngles = new Vector3(90,0,0);
	}
	
	public void Update (){
	
		if (attachedShadow){
			attachedShadow.transform.position = transform.position + new Vector3(-0.065f,2.4f,-0.065f);
			// Picks a shadow texture by tilt: the z angle mod 180 is cut into 15-degree steps,
			// using x instead when z is under 20. Steps above 5 fold back, so 150 degrees gives
			// 10, which becomes 6-(10-5)=1. Indices therefore stay in 0..5.
			var tmod = (int)((transform.eulerAngles.z%180)/15);
			if (transform.eulerAngles.z < 20) tmod = (int)((transform.eulerAngles.x%180)/15);
			if (tmod > 5) tmod = 6-(tmod-5);
			Projector aproj = (Projector)attachedShadow.GetComponent(typeof(Projector));
			aproj.material.SetTexture("_ShadowTex", shadowTexture[tmod]);
		}
	
		if (clicked)
			mouseCursor.color = highlightColor;
		
		// An exit only resets the cursor when the coin isn't held, so it stays highlighted while
		// dragging off the coin.
		if (mouseExit && !clicked){
			mouseCursor.color = normalColor;
			mouseExit = false;
		}
	
		if (clicked)
			if(transform.position.y > 1.08f){
				Vector3 coinPos = transform.position;
				coinPos.x = CursorControl.handPos.x;
				coinPos.z = CursorControl.handPos.z;
				transform.position = coinPos;
			}

		//If clicked, spin coin
		if (transform.position.y > .6f && clicked)
			transform.rotation = Quaternion.Slerp(fromRotation, to.rotation, (Time.time-startTime)*coinRotateSpeed);
		
		//If in slot, start game
		if (transform.position.y < -1.0f && !inSlot){
			// Dropping below -1 means the coin went through the slot. Setting inSlot stops
			// StartGame from being started again on later frames.
			StartCoroutine(StartGame(true));
		}
		
		// Fire1 starts the game without a coin, so no slot sound is played.
		if (Input.GetButtonDown("Fire1") && !inSlot){
			StartCoroutine(StartGame(false));
		}
		
		//Throw coin if right mouse button or F key is pressed
		if (Input.GetMouseButtonDown(1) || Input.GetKeyDown("f"))
			if (clicked){
				// Toss: the rigidbody goes back to physics with a random torque and an upward
				// force of 500.
				clicked = false;
				audio.Play();
				rigidbody.isKinematic = false;
				rigidbody.WakeUp();
				rigidbody.AddTorque(Random.Range(1,50),0,Random.Range(20,50));
				rigidbody.AddForce(0,500,0);
			}
			
		// The shadow is destroyed once the coin sinks below -0.2. The attachedShadow checks then
		// skip all shadow work.
		if (transform.position.y < -.2f && attachedShadow){
			Destroy(attachedShadow);
		}
		if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			// Stream progress runs from 0 to 1 and is shown as a percentage, so 0.42 shows as 42.
			insertCoin.text = (Application.GetStreamProgressForLevel("MainGame")*100).ToString("##")+" percent loaded";
			if (Application.GetStreamProgressForLevel("MainGame")==1){
				insertCoin.text = "insert coin";
			}
		}	
	}
	
	public void OnMouseOver (){
		mouseCursor.color = highlightColor;
		// Clearing mouseExit cancels a pending exit if the cursor returns before Update handles
		// it.
		mouseExit = false;
	}
	
	public void OnMouseExit (){
		mouseExit = true;
	}
	
	public IEnumerator OnMouseDown (){
		// Only a coin below 1.25 can be picked up. It climbs at pickupSpeed units per second to
		// 0.5, then to 1.1, while x and z lerp toward handPos. With pickupSpeed 10 the lerp
		// reaches handPos after 0.1 s.
		if(transform.position.y < 1.25f){
			rigidbody.isKinematic = true;
			clicked = true;
			mouseCursor.gameObject.audio.Play();
			Vector3 startPosition = transform.position;
			float moveStartTime = Time.time;
			raycastArea.active = true;
			
			fromRotation = transform.rotation;
			
			while (transform.position.y < .5f){
				Vector3 coinPos = transform.position;
				coinPos.y = coinPos.y + Time.deltaTime * pickupSpeed;
				coinPos.x = Mathf.Lerp(startPosition.x,CursorControl.handPos.x,(Time.time-moveStartTime)*pickupSpeed);
				coinPos.z = Mathf.Lerp(startPosition.z,CursorControl.handPos.z,(Time.time-moveStartTime)*pickupSpeed);
				transform.position = coinPos;
				
				yield return null;
			}
			// Update's spin uses startTime, so the rotation toward to begins when the coin passes
			// 0.5.
			startTime = Time.time;
			while (transform.position.y < 1.1f){
				Vector3 coinPos = transform.position;
				coinPos.y = coinPos.y + Time.deltaTime * pickupSpeed;
				coinPos.x = Mathf.Lerp(startPosition.x,CursorControl.handPos.x,(Time.time-moveStartTime)*pickupSpeed);
				coinPos.z = Mathf.Lerp(startPosition.z,CursorControl.handPos.z,(Time.time-moveStartTime)*pickupSpeed);
				transform.position = coinPos;
				yield return null;
			}
		}
	}
	
	public void OnMouseUp (){
		rigidbody.isKinematic = false;
		rigidbody.WakeUp();
		clicked = false;
		raycastArea.active = false;
		
		// The throw uses the last frame's cursor delta in viewport units times 5000, clamped to
		// ±400 per axis. For example, a diffX of 0.02 gives 100.
		var dirX = Mathf.Clamp(CursorControl.diffX*5000,-400,400);
		var dirY = Mathf.Clamp(CursorControl.diffY*5000,-400,400);
		float oldX = dirX;
		// Mathf.Lerp clamps t to 0..1, so each axis is cut to 0.75 unless the other axis is near
		// 400. oldX keeps the unscaled x for the second line.
		dirX = Mathf.Lerp(dirX,dirX*.75f,400-dirY);
		dirY = Mathf.Lerp(dirY,dirY*.75f,400-oldX);
		rigidbody.AddForce(dirX,0,dirY);
	}
	
	public void OnCollisionEnter(){
		audio.Play();
	}
	
	public IEnumerator StartGame(bool coinIn){
		if (coinIn){
			// A copy of the slot sound object is spawned at the coin's position.
			Instantiate(slotSound,transform.position,Quaternion.identity);
		}
		inSlot = true;

		if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			// On web players, the transition waits until MainGame has streamed in.
			while (!Application.CanStreamedLevelBeLoaded("MainGame")){
				yield return null;
			}
		}
		
		insertCoin.gameObject.active = false;
		controlstext.gameObject.active = false;
		mouseCursor.gameObject.active = false;
		StartCoroutine(FadeOut(3.0f));
		gameTitle.rigidbody.constantForce.enabled = true;
		gameTitle.rigidbody.AddTorque(new Vector3(0,0,15));
		gameTitle.audio.Play();
		// The coin camera's left edge moves right by 0.08 of the viewport width per second, until
		// it is within 0.005 of the right edge.
		while (coinCam.rect.xMin < coinCam.rect.xMax-0.005f){
			if (coinCam.rect.xMin > coinCam.rect.xMax){
				var tmptmp = coinCam.rect.xMax;
				Rect tmpRect = coinCam.rect;
				tmpRect.xMin = tmptmp;
				coinCam.rect = tmpRect;
			}
			Rect camRect = coinCam.rect;
			camRect.xMin = camRect.xMin + Time.deltaTime*0.08f;
			coinCam.rect = camRect;
			yield return null;
		}
		coinCam.gameObject.active = false;
		yield return new WaitForSeconds(1);
		// One second after the coin camera is hidden, MainGame replaces the scene.
		Application.LoadLevel("MainGame");
	}
	
	public IEnumerator FadeOut (float totalTime){
		float startTime = Time.time;
		float currentTime = 0;
		// Volume is 1 minus the elapsed fraction of totalTime, so after 1.5 s of 3 it is 0.5. The
		// loop ends when the volume reaches 0.
		while (titleMusic.volume > 0){
			titleMusic.volume = 1 - Mathf.InverseLerp(startTime,startTime+totalTime,startTime+currentTime);
			currentTime = currentTime + Time.deltaTime;
			yield return null;
		}
	}
}
