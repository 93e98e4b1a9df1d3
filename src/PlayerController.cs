/*
 * Drives one networked player. The owning client reads keyboard and mouse or an on-screen
 * joystick, moves the Rigidbody2D, turns the sprite, aims, and passes attack and drop input to
 * PlayerWeapon. Every copy plays the animations and sorts its sprite by screen height. Start runs
 * setup only on the owner: it spawns the point light (by buffered RPC when online), creates the
 * crosshair on desktop and hooks up the camera. Health is kept here: DealDamage lowers it, updates
 * the floating text and HUD and respawns at zero, and OnPhotonSerializeView sends the owner's
 * value to the other copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : Photon.MonoBehaviour, IPunObservable
{
	public bool IsLocalPlayer = true;
	/// <summary>
	/// Starts at maxHealth (10), and Respawn restores the same value.
	/// </summary>
	public int health = maxHealth;
	public int Health
	{
		get
		{
			return health;
		}
	}
	public const int maxHealth = 10;
	public float speed = 4f;
	private bool facingRight = true;
	private bool facingFront = true;
	/// <summary>
	/// Set in Start, only by the owning copy and only when IsLocalPlayer is true.
	/// </summary>
	public static PlayerController localPlayerController;	//Only for 1 player mode
	public Sprite healthPadImage;
	public GameObject CrosshairPrefab;
	public PlayerWeapon playerWeapon;
	private Vector2 movement;
	public Vector3 mousePositionWorldPoint;
	private PlayerCrosshair playerCrosshair;
	private Animator animator;
	private float velocity;
	public float angleToShoot = 0f;
	public SpriteRenderer sprite;
	public int sortingOrderPlayer;
	private int spriteBoundSizeY;
	
	//Other player components
	private PlayerTextFollow playerHealthFollow;
	public bool cameraFollowAttached = false;
	private Rigidbody2D playerRigidbody2D;
	/// <summary>
	/// False means the HUD health pad and text still need refreshing. FixedUpdate sets it to true
	/// when it refreshes them, and Respawn sets it back to false.
	/// </summary>
	public bool loadedHud = false;
	public TouchController touchController;
	public TouchZone zoneFire;
	public GameObject joystickGO;
	
	private void Awake()
	{
		//Don't destroy the local player between scenes
		DontDestroyOnLoad(gameObject);
	}
			
	private void Start()
	{
		playerRigidbody2D = GetComponent<Rigidbody2D>();
		animator = GetComponent<Animator>();
		// Sprite height in hundredths of a world unit, rounded to an int.
		spriteBoundSizeY = Mathf.RoundToInt(sprite.bounds.size.y * 100);

		// The setup below runs only on the client that owns this player's PhotonView.
		if (photonView.isMine)
		{
			if(IsLocalPlayer)
			{
				localPlayerController = this;
			}

			if (PhotonNetwork.offlineMode)
			{
				InstantiatePointLight();
			}
			else
			{
				// Buffered on the server so players who join later also create this player's
				// light. Offline there is no server, so the method is called directly.
				photonView.RPC("InstantiatePointLight", PhotonTargets.AllBufferedViaServer);
			}

			if (!GameManager.Instance.isMobileVersion)
			{
				CreateCrosshair();
			}			
			
			// The camera hook is tried here and again in Update until it succeeds, in case
			// CameraFollow does not exist yet.
			if (GameObject.Find("CameraFollow") != null && GameObject.Find ("CameraFollow").GetComponent<CameraFollow>() != null)
			{
				GameObject.Find("CameraFollow").GetComponent<CameraFollow>().playerController = this;
			}
		}
	}
	
	private void FixedUpdate()
	{
		//Always do the animations
		if (animator != null)
		{
			// Runs on every copy, so remote players animate too. velocity only changes when Move
			// runs.
			animator.SetFloat("Velocity", velocity);
			animator.SetBool("FacingFront", facingFront);
		}
		
		// Input, movement and HUD work from here on belong to the owner only.
		if (!photonView.isMine)
		{
			return;
		}

		//Hud loading, first and after each respawn
		if (!loadedHud)
		{
			// Set before the lookups, so this block runs only once per loading even if the HUD
			// objects are missing.
			loadedHud = true;
			
			//Reset hud health
			if (GameObject.Find("HudHealthPadImage0") != null)
			{
				Image hudImage = GameObject.Find("HudHealthPadImage0").GetComponent<Image>();
					if (hudImage != null)
					{
						hudImage.sprite = healthPadImage;
					}
			}
			
			//Reset hud health text
			if (GameObject.Find("HudHealthText0") != null)
			{
				Text hudHealthText = GameObject.Find("HudHealthText0").GetComponent<Text>();
				if (hudHealthText != null)
				{
					hudHealthText.text = health.ToString();
				}
			}
		}
		
		// Exactly one of this block and the keyboard block below runs each step: touch input when
		// in mobile mode with a joystick, keyboard axes otherwise.
		if (touchController != null && GameManager.Instance.isMobileVersion)
		{
			TouchStick movement = touchController.GetStick(0);
			if(movement.Pressed())
			{				
				// Stick input is scaled by 1.2 before Move multiplies it by speed. For example, a
				// full push of 1 gives 1.2 * 4 = 4.8 units per second on that axis.
				Move(movement.GetVec().x * 1.2f, movement.GetVec().y * 1.2f);
				
				// Stick angles from 0 to 180 count as facing right. Any other angle turns the
				// player 180 degrees about y so it faces left.
				if (movement.GetAngle() >= 0 && movement.GetAngle() <= 180)
				{
					facingRight = true;
					transform.eulerAngles = new Vector2(0, 0);
				}
				else
				{
					facingRight = false;
					transform.eulerAngles = new Vector2(0, 180);
				}
				
				// Angles from -90 to 90 clear facingFront, which the animator reads; all other
				// angles set it.
				if (movement.GetAngle() >= -90 && movement.GetAngle() <= 90)
				{
					facingFront = false;				
				}
				else
				{
					facingFront = true;
				}
				
			}
			else
			{
				// Releasing the stick stops the player at once.
				Move(0f, 0f);
			}
		}
		
		if (touchController == null || !GameManager.Instance.isMobileVersion)
		{
			Move(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		}
	}
	
	private void Update()
	{
		if (!photonView.isMine)
		{
			return;
		}
		
		// cameraFollowAttached stops the repeated Find calls once the camera has this player.
		if (!cameraFollowAttached && GameObject.Find("CameraFollow") != null && GameObject.Find ("CameraFollow").GetComponent<CameraFollow>() != null)
		{
			GameObject.Find("CameraFollow").GetComponent<CameraFollow>().playerController = this;
			cameraFollowAttached = true;
		}
		
		//Controller
		if (GameManager.Instance.isMobileVersion && touchController == null)
		{
			// The joystick is created once, on the first owner Update in mobile mode. After that
			// touchController is no longer null, unless the prefab lacks a TouchController.
			joystickGO = (GameObject) Instantiate(Resources.Load("Joystick"), Vector2.zero, Quaternion.identity);
			touchController = joystickGO.GetComponent<TouchController>();
			if(touchController != null)
			{
				zoneFire = touchController.GetZone(0);
			}
		}

		//Crosshair
		if (!GameManager.Instance.isMobileVersion)
		{
			mousePositionWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);	//1 player and more players mousePositionWorldPoint
			playerCrosshair.SetMousePosition(mousePositionWorldPoint);
			
			//If the mouse is on the right, the player looks at right (Local player orientation)
			if (mousePositionWorldPoint.x > this.transform.position.x)
			{
				facingRight = true;
				transform.eulerAngles = new Vector2(0, 0);
			}
			else
			{
				facingRight = false;
				transform.eulerAngles = new Vector2(0, 180);
			}		

			// The mouse above the player clears facingFront; the mouse below sets it.
			if (mousePositionWorldPoint.y > this.transform.position.y)
			{
				facingFront = false;
			}
			else
			{
				facingFront = true;
			}
			
			// PlayerWeapon.Update also reads this angle to rotate the gun.
			angleToShoot = Angle.GetAngle( this.transform.position, mousePositionWorldPoint );
		}
		
		//Attack
		if (Input.GetMouseButton(0) && !GameManager.Instance.isMobileVersion) //Left Mouse Button To Shoot
		{
			// Holding the button calls Attack every frame. PlayerWeapon's cooldown limits the real
			// rate of fire.
			playerWeapon.Attack(angleToShoot);		
		}

		if (Input.GetKeyDown(KeyCode.Space) && !GameManager.Instance.isMobileVersion)
		{
			// Space drops the weapon as a pickup and leaves the player disarmed.
			playerWeapon.ReleaseWeapon(transform.position, 0);
		}

		if (touchController != null && GameManager.Instance.isMobileVersion)
		{
			TouchStick atack = touchController.GetStick(1);
			if(atack.Pressed())
			{
				// On mobile, the direction of the second stick becomes the aim angle.
				angleToShoot = AngleFromVector(new Vector2(atack.GetVec().x, atack.GetVec().y));
				playerWeapon.Attack(angleToShoot);
			}			
			
			// When zone 0 reports JustUniPressed, the weapon is dropped, as Space does on desktop.
			if(zoneFire.JustUniPressed())
			{
				playerWeapon.ReleaseWeapon(transform.position, 0);
			}
		}
	}
	
	/// <summary>
	/// Returns the vector's direction in degrees, from -180 to 180, measured from +x. For example,
	/// (0, 1) gives 90 and (-1, 0) gives 180. Normalizing does not change the angle, and a zero
	/// vector yields 0.
	/// </summary>
	private float AngleFromVector(Vector2 v)
	{
		v.Normalize();
		float ang = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		return ang;
	}

	private void LateUpdate()
	{
		// Uses the negated screen y of the sprite's bottom edge, so a player whose feet are lower
		// on screen draws in front. For example, y 100 gives -100, which is above the -300 of a
		// player at y 300. PlayerWeapon offsets the gun's order from this value.
		sortingOrderPlayer = (int)(Camera.main.WorldToScreenPoint(sprite.bounds.min).y * -1);
		sprite.sortingOrder = sortingOrderPlayer;
	}

	/// <summary>
	/// velocity is the sum of the absolute inputs and feeds the animator. For example, input (0.5,
	/// -0.5) gives 1 and a rigidbody velocity of (2, -2) at speed 4.
	/// </summary>
	public void Move(float inputX, float inputY)
	{
		//To handle the animations
		velocity = Mathf.Abs(inputX) + Mathf.Abs(inputY);

		//Move
		if (velocity > 0)
		{
			movement = new Vector2(speed * inputX, speed * inputY);
			playerRigidbody2D.velocity = movement;
		}
		else
		{
			playerRigidbody2D.velocity = Vector2.zero;
		}
	}
	
	private void CreateCrosshair()
	{		
		// The crosshair is a separate object that learns its owner through OnCrosshairCreated.
		// Update then feeds it the mouse position every frame.
		GameObject go = Instantiate(CrosshairPrefab);
		go.name = "Crosshair";
		PlayerCrosshair playerCrosshair = go.GetComponent<PlayerCrosshair>();
		playerCrosshair.OnCrosshairCreated(this);
		this.playerCrosshair = playerCrosshair;
	}
	
	/// <summary>
	/// Health can drop below zero before the respawn check, e.g. 2 - 3 = -1, which Respawn then
	/// resets to 10. The HUD text is only updated on the owning copy.
	/// </summary>
	public void DealDamage(int damage)
	{
		health -= damage;

		if (playerHealthFollow != null)
		{
			playerHealthFollow.textToShow = health.ToString();	//Update a player in-game text
		}
		
		//Hud change if 1player version
		if (photonView.isMine && GameObject.Find("HudHealthText0") != null)
		{
			Text hudHealthText = GameObject.Find("HudHealthText0").GetComponent<Text>();
			if (hudHealthText != null)
			{
				hudHealthText.text = health.ToString();
			}
		}
		
		FlashingObject.Instance.MakeObjectFlashSprite(sprite, 6, 0.025f, 0);	//Flashing when hitted
		AudioManager.Instance.PlayerHitted();
		
		if (health <= 0)
		{
			Respawn();
		}
	}
	
	/// <summary>
	/// Plays the hit flash and sound only; health is unchanged.
	/// </summary>
	public void DealDamageFake()
	{
		FlashingObject.Instance.MakeObjectFlashSprite(sprite, 6, 0.025f, 0);	//Flashing when hitted
		AudioManager.Instance.PlayerHitted();
	}
	
	private void Respawn()
	{
		// Integer Random.Range excludes its max, so x and y are each a whole number from 0 to 4.
		transform.position = new Vector2(Random.Range(0, 5), Random.Range(0, 5));
		transform.rotation = Quaternion.identity;
		health = maxHealth;	
		loadedHud = false;	//The next FixedUpdate shows the restored health on the hud
		
		if (playerHealthFollow != null)
		{
			playerHealthFollow.textToShow = health.ToString();	//Update a player in-game text
		}
	}

	/// <summary>
	/// Spawns a text object under CanvasText that follows this player and shows the given name.
	/// </summary>
	[PunRPC]
	public void InstantiatePlayerName(string playerName)
	{
		GameObject playerNameText = (GameObject) Instantiate(Resources.Load("PlayerNameFollow"), transform.position, Quaternion.identity);
		playerNameText.transform.parent = GameObject.Find("CanvasText").transform;
		PlayerTextFollow playerTextFollow = playerNameText.GetComponent<PlayerTextFollow>();
		playerTextFollow.playerController = this;
		playerTextFollow.textToShow = playerName;
	}
	
	/// <summary>
	/// Works like the name text, but keeps the reference so DealDamage, Respawn and network updates
	/// can change the shown health.
	/// </summary>
	[PunRPC]
	public void InstantiatePlayerHealth(string playerHealth)
	{
		GameObject playerHealthText = (GameObject) Instantiate(Resources.Load("PlayerHealthFollow"), transform.position, Quaternion.identity);
		playerHealthText.transform.parent = GameObject.Find("CanvasText").transform;
		this.playerHealthFollow = playerHealthText.GetComponent<PlayerTextFollow>();
		playerHealthFollow.playerController = this;
		playerHealthFollow.textToShow = playerHealth;
	}
	
	/// <summary>
	/// Called directly offline or as a buffered RPC from Start. Each copy creates its own light,
	/// which tracks this player.
	/// </summary>
	[PunRPC]
	public void InstantiatePointLight()
	{		
		GameObject pointLightFollow = (GameObject) Instantiate(Resources.Load("PointLightFollow"), transform.position, Quaternion.identity);
		pointLightFollow.GetComponent<PointLightFollow>().playerController = this;
	}

	/// <summary>
	/// Pushes opposite the aim, because -right is rotated by angle about z. For example, angle 0
	/// (aiming right) gives direction (-1, 0) and a push to the left.
	/// </summary>
	public void KnockBack(float angle, int force)
	{
		//Force it's not perfect, but works. :)
		Vector3 direction = (Quaternion.AngleAxis(angle, Vector3.forward) * -Vector3.right);
		GetComponent<Rigidbody2D>().AddForce(direction * force);
	}
	
	#region network variables (HP, animation, name)
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		//Any object that calls this needs a PhotonView with Observed Component set to this script and Synchronization set to Reliable Delta Compressed		
		SerializeState(stream, info);
	}

	/// <summary>
	/// The owner writes health and the other copies read it, one int each way, so sends and
	/// receives stay in step. The follow text only changes when the value differs.
	/// </summary>
	private void SerializeState(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(health);
		}
		else
		{
			int prevHp = health;
			health = (int)stream.ReceiveNext();
				
				if (health != prevHp && playerHealthFollow != null)
				{
					playerHealthFollow.textToShow = health.ToString();	//Update a player in-game text
				}
			
		}
	}

	#endregion
}
