/*
 * Drives the player's ship, which switches between a ground tank form (square) and an airborne jet
 * form (triangle), each with its own stick controls and camera zoom. The ship is built from
 * square, circle and triangle ShapeComponent parts held in three lists. Each add, removal or form
 * change calls RealignShapes, which takes per-count position tables from GetSquareOffsets or
 * GetTriangleOffsets and then moves, scales and reparents every part. Each frame, Update reads
 * input unless start assembly is running or the ship is disabled, fires the triangle guns and the
 * beam, and copies the transform's x and y into vGamePosition, whose z is animated by a coroutine.
 * Blocked enemy shots fill the beam charge, and hits are passed on to the GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Needs an AudioSource and a TM_CombatComponent on the same GameObject, and an active scene object
/// named "GameManager".
/// </summary>
public class PlayerController : MonoBehaviour {

	/// <summary>
	/// properties for our ship shape parts
	/// </summary>
	private List<ShapeComponent> myCircles;
	/// <summary>
	/// Each triangle carries a groundWeapon and an airWeapon; index 0 is the lead part, the only
	/// unsilenced gun and the one scaled to 2 in jet form.
	/// </summary>
	private List<ShapeComponent> myTriangles;
	/// <summary>
	/// In jet form the squares ride on the turret with shield blocking enabled; their count also
	/// sets the beam width.
	/// </summary>
	private List<ShapeComponent> mySquares;
	/// <summary>
	/// Rotated by the right stick in both forms; its up vector aims the jet gun bursts and sets the
	/// direction of beam recoil.
	/// </summary>
	public GameObject TankTurret;
	/// <summary>
	/// The code here only ever assigns square or triangle; circle is used only as a part type in
	/// AddShape.
	/// </summary>
	public EShipForm currentForm;
	/// <summary>
	/// Euler angles for the turret in jet form; only z is written, so the turret keeps its last
	/// angle when the right stick is released.
	/// </summary>
	private Vector3 vTurretForward;

	/// <summary>
	/// weapon stuff
	/// </summary>
	public TM_Weapon BigAss_Beam;
	/// <summary>
	/// Set to 200 when the beam fires, then reduced by 200 per second while the beam is firing, so
	/// the recoil push fades out over about one second.
	/// </summary>
	private float BeamFireInertia;

	/// <summary>
	/// collision stuff
	/// </summary>
	public Vector3 vGamePosition;
	/// <summary>
	/// x and y mirror the transform each frame; z is the height (0 for tank, 10 for jet), eased by
	/// VehicleHeight_Coroutine and fed to the shadow.
	/// </summary>
	public CircleShadowComponent shadow;
	public ClearEnemyProjectilesRing clearProjectilesRing;

	/// <summary>
	/// some gameplay vars
	/// </summary>
	private float fTankSpeedBonusFromCircles;
	/// <summary>
	/// Spawned at a random square's position with a 35% chance on each frame that the jet is fully
	/// charged.
	/// </summary>
	public GameObject Prefab_FullChargeDebris;
	/// <summary>
	/// Rises in OnBlockedEnemyShot and is reset to 0 by firing the beam or by PrepareForNewGame;
	/// with the defaults (1 per shot, max 30) the beam is ready after 30 blocked shots.
	/// </summary>
	private float fCurrentBeamCharge;
	/// <summary>
	/// Cooldown between form switches: set to ShapeShiftDelay by SwitchForms and counted down in
	/// Update; switching is refused while it is above 0.
	/// </summary>
	private float fShapeShiftDelayRemaining;

	[Header("Audio"), Space(18)]
	public AudioClip clip_transform;
	public AudioClip clip_jetTakeDamage;
	public AudioClip clip_gainLaserCharge;
	public AudioClip clip_chargeAtMax;
	private AudioSource mySource;
	private TM_CombatComponent myCC;
	/// <summary>
	/// Jet velocity in units per second. Tank form neither applies nor clears it, so the jet
	/// resumes with it after a switch; only PrepareForNewGame zeroes it.
	/// </summary>
	private Vector3 vJetInertia;
	private GameManager theGame;
	/// <summary>
	/// Set by DisableShip and cleared only by PrepareForNewGame.
	/// </summary>
	private bool bShipDisabled;

	[Header("Camera Jive"), Space(18)]
	public float CamSize_Tank = 10;
	public float CamSize_Jet = 15;
	/// <summary>
	/// A duration in seconds, shared by the camera zoom, the height change and the GameManager
	/// sky/ground transition.
	/// </summary>
	public float CameraSwitchSpeed = 1;

	/// <summary>
	/// some balancing variables
	/// </summary>
	[Header("Tank Stats"), Space(18)]
	public float TankTurret_RotateDegreesPerSecond = 150;
	public float TankGround_RotateDegreesPerSecond = 90;
	public float TankMoveSpeed_UnitsPerSecond = 3;
	/// <summary>
	/// RealignShapes multiplies this by the circle count; for example, 3 circles × 0.3 gives a
	/// bonus of 0.9.
	/// </summary>
	public float BonusTankSpeedPerCircle = 0.3f;


	[Header("Jet Stats"), Space(18)]
	public float JetMaxSpeed_UnitsPerSecond =10;
	public float JetAcceleration_UnitsPerSecond = 7;
	public float BonusJetSpeedPerCircle = 0.3f;

	[Header("Chargin Ma Lazar"), Space(18)]
	public float BeamChargePerShotCollected = 1;
	/// <summary>
	/// Once reached, blocked shots stop adding charge, and the left trigger can fire the beam.
	/// </summary>
	public float MaxBeamCharge = 30;

	[Header("Misc"), Space(18)]
	public float ShapeShiftDelay = 1;


	/// <summary>
	/// Runs before any AddShape call can reach the lists, so they must be created here and not in
	/// Start.
	/// </summary>
	void Awake () {
		//Init our ship shape parts
		myCircles = new List<ShapeComponent>();
		myTriangles = new List<ShapeComponent>();
		mySquares = new List<ShapeComponent>();
		
		//set init stance
		currentForm = EShipForm.square;

		vTurretForward = new Vector3(0, 0, 0);
		mySource = GetComponent<AudioSource>();
		myCC = GetComponent<TM_CombatComponent>();
		// GameObject.Find matches by exact name and only finds active objects; if it finds
		// nothing, this line throws.
		theGame = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	void Start()
	{
		// Start runs after every Awake, so myCC has already been fetched when the hit callback is
		// registered.
		myCC.AddOnHitFunction(OnHitByProjectile);
	}

	public void DisableShip()
	{
		bShipDisabled = true;
	}

	/// <summary>
	/// True until each list holds at least 3 parts; for example, 3 triangles, 3 squares and 2
	/// circles still return true.
	/// </summary>
	public bool NotStartGameAssembledYet()
	{
		return (myTriangles.Count < 3 || mySquares.Count < 3 || myCircles.Count < 3);
	}

	/// <summary>
	/// Lerps z from its value at the start toward the target. t stays just under 1 inside the loop,
	/// so the final assignment lands exactly on the target. If fSwitchTime is 0 or less, the loop
	/// is skipped and the height jumps at once.
	/// </summary>
	IEnumerator VehicleHeight_Coroutine(float fNewHeight, float fSwitchTime)
	{
		float startHeight = vGamePosition.z;
		float fTime = 0;
		while(fTime < fSwitchTime)
		{			
			vGamePosition.z = Mathf.Lerp(startHeight, fNewHeight, fTime / fSwitchTime);
			fTime += Time.deltaTime;
			yield return null;
		}
		vGamePosition.z = fNewHeight;
	}

	/// <summary>
	/// Each call starts a new coroutine; an earlier one still running is not stopped, and both
	/// write z until they finish.
	/// </summary>
	public void ChangeVehicleHeight(float fNewHeight, float fSwitchTime)
	{
		StartCoroutine(VehicleHeight_Coroutine(fNewHeight, fSwitchTime));
	}

	/// <summary>
	/// Same easing as the height coroutine, applied to Camera.main, which must exist (a camera
	/// tagged MainCamera) for this to work.
	/// </summary>
	IEnumerator CameraSizeChange_Coroutine(float fNewSize, float fSwitchTime)
	{
		float startSize = Camera.main.orthographicSize;
		float fTime = 0;
		while(fTime < fSwitchTime)
		{			
			Camera.main.orthographicSize = Mathf.Lerp(startSize, fNewSize, fTime / fSwitchTime);
			fTime += Time.deltaTime;
			yield return null;
		}
		Camera.main.orthographicSize = fNewSize;
	}

	public void ChangeCameraSize(float fNewSize, float fSwitchTime)
	{
		StartCoroutine(CameraSizeChange_Coroutine(fNewSize, fSwitchTime));
	}

	/// <summary>
	/// A shot with zero or negative damage causes no ring, sound or GameManager hit. Every path
	/// returns true.
	/// </summary>
	public bool OnHitByProjectile(TM_Projectile p)
	{
		if(p.fDamage <= 0)
			return true;

		clearProjectilesRing.ExpandRing();
		TM_AudioManager.PlayClip(clip_jetTakeDamage, mySource);

		theGame.PlayerWasHit();
		return true;
	}

	/// <summary>
	/// The early return keeps a full charge silent. Charge can end above the max when the per-shot
	/// amount does not divide it evenly: with max 30 and 4 per shot, 28 becomes 32.
	/// </summary>
	public void OnBlockedEnemyShot()
	{
		if (fCurrentBeamCharge >= MaxBeamCharge)
		{
			// don't do anything
			return;
		}

		fCurrentBeamCharge += BeamChargePerShotCollected;

		// Charge rises by BeamChargePerShotCollected, so the shot that reaches or passes
		// MaxBeamCharge plays the full-charge clip.
		if (fCurrentBeamCharge >= MaxBeamCharge)
		{
			TM_AudioManager.PlayClip(clip_chargeAtMax, mySource);
		}
		else
		{
			TM_AudioManager.PlayClip(clip_gainLaserCharge, mySource);
		}
	}

	/// <summary>
	/// Any form other than triangle switches to the jet. Tank gets camera size 10 and height 0; jet
	/// gets 15 and height 10 (defaults). All three changes take CameraSwitchSpeed seconds.
	/// </summary>
	public void SwitchForms()
	{
		if(fShapeShiftDelayRemaining > 0)
			return;

		if(currentForm == EShipForm.triangle)
		{
			currentForm = EShipForm.square;

			ChangeCameraSize(CamSize_Tank, CameraSwitchSpeed);
			ChangeVehicleHeight(0, CameraSwitchSpeed);
			theGame.TransitionToGround(CameraSwitchSpeed);
		}
		else
		{
			currentForm = EShipForm.triangle;
			
			ChangeCameraSize(CamSize_Jet, CameraSwitchSpeed);
			ChangeVehicleHeight(10, CameraSwitchSpeed);
			theGame.TransitionToSky(CameraSwitchSpeed);
		}

		// Starting the cooldown here blocks the repeated calls that come from holding the scroll
		// wheel or the Transform axis.
		fShapeShiftDelayRemaining = ShapeShiftDelay;
		TM_AudioManager.PlayClip(clip_transform, mySource);
		// Must come after currentForm changes, because RealignShapes chooses the layout and the
		// parenting from currentForm.
		RealignShapes();

		theGame.bHasChangedShapesInTutorial = true;
	}

	void Update () {
		// During start assembly, and while the ship is disabled, the controls are skipped. Position,
		// shadow height and the cooldown still update.
		if(!theGame.bStartGameAssembly && !bShipDisabled)
		{
			// Handles the debug keys, and also all gun, beam and form-switch input, before
			// movement is applied.
			Update_DebugInput();
			
			switch(currentForm)
			{
			case EShipForm.square:
				{
					UpdateTankControls();
					break;
				}
			case EShipForm.triangle:
				{
					UpdateJetControls();
					// Applied only in jet form, after UpdateJetControls has adjusted the inertia
					// for this frame.
					transform.position += (vJetInertia * Time.deltaTime);
					if (fCurrentBeamCharge >= MaxBeamCharge)
					{
						UpdateFullBeamChargeFX();
					}
					break;
				}
			}
		}

		// Runs even when the ship is disabled, so the game position keeps tracking the transform
		// if something else moves it.
		vGamePosition.x = transform.position.x;
		vGamePosition.y = transform.position.y;

		shadow.fShadowCasterHeight = vGamePosition.z;

		// The cooldown can end slightly below zero; SwitchForms only checks for a value above 0.
		if(fShapeShiftDelayRemaining > 0)
		{
			fShapeShiftDelayRemaining -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Called every frame while the jet is at full charge. Each square gets a fresh random in-plane
	/// offset of length 0.25, which makes the squares jitter. Zeroing z and then normalizing keeps
	/// the offset flat; if x and y both come out as 0, normalized yields a zero vector.
	/// </summary>
	void UpdateFullBeamChargeFX()
	{
		const float fChanceToDebrisOff = 0.35f;
		if (Random.value < fChanceToDebrisOff)
		{
			ShapeComponent debrisSource = mySquares[Random.Range(0, mySquares.Count)];
			GameObject debris = Instantiate(Prefab_FullChargeDebris);
			debris.transform.position = debrisSource.transform.position;
			debris.GetComponent<DebrisComponent>().Launch();
		}

		for (int i = 0; i < mySquares.Count; ++i)
		{
			Vector3 direction = Random.onUnitSphere;
			direction.z = 0;

			mySquares[i].vPositionAdjustment = direction.normalized * 0.25f;
		}
	}

	void UpdateJetControls()
	{
		Vector2 inputVector = TM_InputManager.GetLeftStickNormalized();

		if(inputVector != Vector2.zero)
		{
			//calculate target ship forward angle
			float fAngle = Vector2.Angle(Vector2.up, inputVector);
			if (inputVector.x > 0)
			{
				fAngle = 360 - fAngle;
			}

			// The jet faces the stick at once, while the tank turns gradually through
			// GetAngleAroundAxisBasedOnStickInput.
			transform.rotation = Quaternion.Euler(0, 0, fAngle);

			// Accelerates along the stick. The clamp rescales x and y so the speed equals the max:
			// (8,8) has length 11.31 and becomes (7.07,7.07) at the default max of 10.
			vJetInertia += (Vector3)(inputVector * JetAcceleration_UnitsPerSecond * Time.deltaTime);
			float fCurrentSpeed = vJetInertia.magnitude;
			if(fCurrentSpeed > JetMaxSpeed_UnitsPerSecond)
			{
				vJetInertia.x = (vJetInertia.x / fCurrentSpeed) * JetMaxSpeed_UnitsPerSecond;
				vJetInertia.y = (vJetInertia.y / fCurrentSpeed) * JetMaxSpeed_UnitsPerSecond;
			}
		}

		if(BigAss_Beam.bIsFiring)
		{
			// Recoil pushes opposite the turret's up vector. It is added after the speed clamp, so
			// on that frame it can take the speed past JetMaxSpeed.
			vJetInertia += TankTurret.transform.up * -1.0f * BeamFireInertia * Time.deltaTime;
			if(BeamFireInertia > 0)
			{
				BeamFireInertia -= 200 * Time.deltaTime;
			}
		}

		//slow down on the x axis
		if(vJetInertia.x > 0)
		{
			// Drag of 3 units per second per axis, applied even while accelerating, so full stick
			// along one axis gains a net 4 units per second at the default acceleration.
			vJetInertia.x -= 3 * Time.deltaTime;
		}
		if(vJetInertia.x < 0)
		{
			vJetInertia.x += 3 * Time.deltaTime;
		}

		//and on the y axis
		if(vJetInertia.y > 0)
		{
			vJetInertia.y -= 3 * Time.deltaTime;
		}
		if(vJetInertia.y < 0)
		{
			vJetInertia.y += 3 * Time.deltaTime;
		}

		// Squared length below 0.0001 means a speed under 0.01, which is snapped to a full stop.
		if(Mathf.Abs(vJetInertia.sqrMagnitude) < .0001f)
		{
			vJetInertia = Vector3.zero;
		}

		Vector2 rightStickInput = TM_InputManager.GetRightStickNormalizedForWorldMovement();
		if (rightStickInput != Vector2.zero)
		{
			//calculate target turret forward angle
			float fAngle = Vector2.Angle(Vector2.up, rightStickInput);
			if (rightStickInput.x > 0)
			{
				fAngle = 360 - fAngle;
			}

			// Uses the same angle conversion as the hull; the jet turret snaps to the right stick
			// at once.
			vTurretForward.z = fAngle;
		}

		// Update Turret Stuff
		
		TankTurret.transform.rotation = Quaternion.Euler(vTurretForward);
	}

	/// <summary>
	/// The hull and the turret each turn toward their stick at a limited rate. Each circle adds 30
	/// × its bonus in degrees per second: 3 circles give a bonus of 0.9, so the turret turns at 150
	/// + 27 = 177°/s.
	/// </summary>
	void UpdateTankControls()
	{

		Vector2 inputVector = TM_InputManager.GetRightStickNormalizedForWorldMovement();
		if (inputVector != Vector2.zero)
		{
			float fRotationSpeed = TankTurret_RotateDegreesPerSecond + 30 * fTankSpeedBonusFromCircles;

			//calculate target turret forward angle
			float fNewAngle = GetAngleAroundAxisBasedOnStickInput(inputVector, 
																TankTurret.transform.rotation.eulerAngles.z, 
																fRotationSpeed);
			TankTurret.transform.rotation = Quaternion.Euler(0, 0, fNewAngle);
		}

		Vector2 leftStickInput = TM_InputManager.GetLeftStickNormalized();
		if(leftStickInput != Vector2.zero)
		{
			float fRotationSpeed = TankGround_RotateDegreesPerSecond + 30 * fTankSpeedBonusFromCircles;

			//calculate target hull forward angle
			float fNewAngle = GetAngleAroundAxisBasedOnStickInput(leftStickInput, 
																transform.rotation.eulerAngles.z, 
																fRotationSpeed);
			transform.rotation = Quaternion.Euler(0, 0, fNewAngle);
			// Dot of the stick with the hull's up after this frame's turn: 1 when the hull faces
			// the stick, 0 at a right angle, and −1 when facing away.
			float fTankyModeScale = Vector2.Dot(leftStickInput, transform.up);

			Debug.Log("Hey I'm " + fTankyModeScale);

			// Only the circle bonus is scaled by alignment, and Abs treats reverse the same as
			// forward. With base 3 and bonus 0.9: aligned gives 3 + 2.7 = 5.7, and sideways gives
			// 3 + 2.7 × 0.2 = 3.54.
			float fSpeed = (TankMoveSpeed_UnitsPerSecond+
		                (TankMoveSpeed_UnitsPerSecond * this.fTankSpeedBonusFromCircles)*
		                (0.2f + Mathf.Abs(fTankyModeScale * 0.8f)));
			// Movement follows the stick direction, not the hull's facing, so the tank can move
			// before its hull finishes turning.
			transform.position += (Vector3)(leftStickInput * fSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Returns the next z angle, stepping the current rotation toward the stick angle by rate ×
	/// deltaTime. It treats the target as reached within 1° and snaps once the step lands within
	/// 1°.
	/// </summary>
	float GetAngleAroundAxisBasedOnStickInput(Vector2 vStickValue, float fCurrentRotation, float fRotationSpeed)
	{
		float fDesiredTankyRotation = Vector2.Angle(Vector2.up, vStickValue);
		if (vStickValue.x > 0)
		{
			fDesiredTankyRotation = 360 - fDesiredTankyRotation;
		}
		
		float fNewAngle = fCurrentRotation;
		
		if (Mathf.Abs(fNewAngle - fDesiredTankyRotation) < 1)
		{
			return fNewAngle;
		}
		
		// These two branches cross the 0/360 seam: 350 toward 10 increases past 360, and 10 toward
		// 350 decreases below 0. Quaternion.Euler accepts such angles, and eulerAngles.z reads
		// back in the 0–360 range on the next frame.
		if (fNewAngle >= 270 && fDesiredTankyRotation < 90)
		{
			fNewAngle += fRotationSpeed * Time.deltaTime;
		}
		else if (fNewAngle <= 90 && fDesiredTankyRotation >= 270)
		{
			fNewAngle -= fRotationSpeed * Time.deltaTime;
		}
		else if (fNewAngle < fDesiredTankyRotation)
		{
			fNewAngle += fRotationSpeed * Time.deltaTime;
		}
		else if (fNewAngle > fDesiredTankyRotation)
		{
			fNewAngle -= fRotationSpeed * Time.deltaTime;
		}
		
		if (Mathf.Abs(fNewAngle - fDesiredTankyRotation) < 1)
		{
			fNewAngle = fDesiredTankyRotation;
		}

		return fNewAngle;
	}
	
	/// <summary>
	/// The keypad keys add or remove parts, C ends the game, the right trigger fires every triangle
	/// gun, the left trigger fires the charged beam, and the scroll wheel or the Transform axis
	/// switches forms.
	/// </summary>
	void Update_DebugInput()
	{
		#region solution for shape extraction and subtraction
		if(Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			Debug_AddSquare();
		}
		
		if(Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			Debug_SubtractSquare();
		}

		if(Input.GetKeyDown(KeyCode.Keypad9))
		{
			Debug_AddCircle();
		}
		
		if(Input.GetKeyDown(KeyCode.Keypad6))
		{
			Debug_SubtractCircle();
		}

		if(Input.GetKeyDown(KeyCode.Keypad8))
		{
			Debug_AddTriangle();
		}
		
		if(Input.GetKeyDown(KeyCode.Keypad5))
		{
			Debug_SubtractTriangle();
		}
		#endregion
		if(Input.GetKeyDown(KeyCode.C))
		{
			theGame.GameOver();
		}

		// COMBAT
		// jets have 2 options
		// 1. apply no modification, just accuracy falloff on multiple barrels
		// 2. spread barrels_ booster adjustment
		float fOverSpeedMultiplier = 1.0f;
		// In jet form, projectile speed scales from 1 at rest to 2 at JetMaxSpeed: half speed (5
		// of 10) gives 1.5.
		if (currentForm == EShipForm.triangle)
		{
			fOverSpeedMultiplier += (vJetInertia.magnitude / JetMaxSpeed_UnitsPerSecond);
		}

		// A trigger counts as pressed above half travel; StartBurst is called on every frame it
		// stays held.
		if (TM_InputManager.RightTrigger() > 0.5f)
		{
			for (int i = 0; i < myTriangles.Count; ++i)
			{
				TM_Weapon TM_Gun = null;
				if (currentForm == EShipForm.square)
				{
					TM_Gun = myTriangles[i].groundWeapon;
					// In tank form, guns from index 2 up get an inaccuracy of 5 × index (10 for
					// the third gun, 15 for the fourth); the first two keep their existing value.
					if (i > 1)
					{
						TM_Gun.ShotInaccuracy = 5.0f * i;
					}
				}
				else
				{
					TM_Gun = myTriangles[i].airWeapon;
					// In jet form every burst is forced along the turret's up vector.
					TM_Gun.vForceBurstToThisVector = TankTurret.transform.up;
				}

				// Only the first gun plays its sound, so up to nine guns firing together do not
				// stack their audio.
				if (i == 0)
				{
					TM_Gun.bSilent = false;
				}
				else
				{
					TM_Gun.bSilent = true;
				}

				TM_Gun.ProjectileSpeedMultiplier = fOverSpeedMultiplier;
				TM_Gun.StartBurst();
			}
		}

		if (TM_InputManager.LeftTrigger() > 0.5f && fCurrentBeamCharge >= MaxBeamCharge)
		{
			// Without a beam, the charge is not consumed.
			if (BigAss_Beam != null)
			{
				// Beam width equals the square count, so more squares give a wider beam.
				BigAss_Beam.BeamWidth_Units = mySquares.Count;
				BigAss_Beam.vFireOriginOffset = new Vector2(0, 2.0f);
				BigAss_Beam.StartBurst();

				fCurrentBeamCharge = 0.0f;
				// Starts the recoil that UpdateJetControls applies and fades while the beam fires.
				BeamFireInertia = 200;
			}
		}

		// Any nonzero reading calls SwitchForms every frame; the cooldown limits this to one
		// switch per ShapeShiftDelay.
		if (Input.GetAxis("Mouse ScrollWheel") != 0 || Input.GetAxis("Transform") != 0)
		{
			SwitchForms();
		}
	}
	


	/// <summary>
	/// Adds another component to this ship
	/// </summary>
	/// <param name="shapeStyle">Shape style. We use enums to define ship parts as Circle, Square, or Triangle</param>
	public void AddShape(EShipForm shapeStyle, int iCount) 
	{
		// Each pass calls an add helper that realigns the whole ship. The 9-part cap still
		// applies, so extra requests are dropped, and a count of zero or less adds nothing.
		for(int j = 0; j < iCount; j ++)
		{
			switch(shapeStyle)
			{
			case EShipForm.triangle:
				Debug_AddTriangle();
				break;
			case EShipForm.square:
				Debug_AddSquare();
				break;
			case EShipForm.circle:
				Debug_AddCircle();
				break;
			}
		}
	}

	#region debug extract and subtract
	/// <summary>
	/// The cap of 9 matches the offset tables, which define layouts for counts 1 to 9 only. The new
	/// part is loaded from Resources, placed on the ship, parented to the hull, and then moved into
	/// its slot by RealignShapes.
	/// </summary>
	void Debug_AddSquare()
	{
		if(mySquares.Count > 8)
			return;
		
		GameObject newSquare = Instantiate(Resources.Load("prefabs/prefab_square")) as GameObject;
		newSquare.transform.position = transform.position;
		newSquare.transform.parent = transform;
		mySquares.Add(newSquare.GetComponent<ShapeComponent>());
		RealignShapes();
	}
	
	/// <summary>
	/// At least one square is always kept. A random square is unparented before launch, so it no
	/// longer follows the ship.
	/// </summary>
	void Debug_SubtractSquare()
	{
		if(mySquares.Count <= 1)
			return;
		
		ShapeComponent shape = mySquares[Random.Range(0, mySquares.Count)];
		mySquares.Remove(shape);
		shape.transform.parent = null;
		shape.LaunchIntoSpace();
		
		RealignShapes();
	}
	
	/// <summary>
	/// Same cap and flow as the square version, using the circle prefab and list.
	/// </summary>
	void Debug_AddCircle()
	{
		if(myCircles.Count > 8)
			return;
		
		GameObject newCircle = Instantiate(Resources.Load("prefabs/prefab_circle")) as GameObject;
		newCircle.transform.position = transform.position;
		newCircle.transform.parent = transform;
		myCircles.Add(newCircle.GetComponent<ShapeComponent>());
		RealignShapes();
	}
	
	/// <summary>
	/// Same rule as the square version: keeps at least one circle and removes a random one.
	/// </summary>
	void Debug_SubtractCircle()
	{
		if(myCircles.Count <= 1)
			return;
		
		ShapeComponent shape = myCircles[Random.Range(0, myCircles.Count)];
		myCircles.Remove(shape);
		shape.transform.parent = null;
		shape.LaunchIntoSpace();
		
		RealignShapes();
	}
	
	/// <summary>
	/// Same cap and flow as the square version. Triangles start on the hull; RealignShapes moves
	/// them to the turret in tank form.
	/// </summary>
	void Debug_AddTriangle()
	{
		if(myTriangles.Count > 8)
			return;
		
		GameObject newTriangle = Instantiate(Resources.Load("prefabs/prefab_triangle")) as GameObject;
		newTriangle.transform.position = transform.position;
		newTriangle.transform.parent = transform;
		myTriangles.Add(newTriangle.GetComponent<ShapeComponent>());
		RealignShapes();
	}
	
	/// <summary>
	/// Same rule as the square version: keeps at least one triangle and removes a random one.
	/// </summary>
	void Debug_SubtractTriangle()
	{
		if(myTriangles.Count <= 1)
			return;
		
		ShapeComponent shape = myTriangles[Random.Range(0, myTriangles.Count)];
		myTriangles.Remove(shape);
		shape.transform.parent = null;
		shape.LaunchIntoSpace();
		
		RealignShapes();
	}
	#endregion

	/// <summary>
	/// Puts the ship at the origin (z −2) with no parts, so NotStartGameAssembledYet returns true
	/// until parts are added again. currentForm, vGamePosition.z, the camera size, the turret angle
	/// and the switch cooldown are left as they are.
	/// </summary>
	public void PrepareForNewGame()
	{
		this.transform.position = new Vector3(0, 0, -2);
		
		foreach(ShapeComponent circle in myCircles)
			Object.Destroy(circle.gameObject);
		foreach(ShapeComponent square in mySquares)
			Object.Destroy(square.gameObject);
		foreach(ShapeComponent triangle in myTriangles)
			Object.Destroy(triangle.gameObject);
		
		// Destroy takes effect at the end of the frame; replacing the lists drops the references
		// to the destroyed parts at once.
		myCircles = new List<ShapeComponent>();
		mySquares = new List<ShapeComponent>();
		myTriangles = new List<ShapeComponent>();

		vJetInertia = Vector3.zero;

		fCurrentBeamCharge = 0;
		bShipDisabled = false;
	}

	/// <summary>
	/// Recomputes the circle speed bonus and then lays out every part for the current form. Offsets
	/// are matched to parts by list index, so the list order decides which part takes which slot.
	/// </summary>
	public void RealignShapes()
	{
		fTankSpeedBonusFromCircles = myCircles.Count * BonusTankSpeedPerCircle;

		List<Vector3> squarePositions = new List<Vector3>();
		List<Vector3> circlePositions = new List<Vector3>();
		List<Vector3> trianglePositions = new List<Vector3>();

		switch(currentForm)
		{
		case EShipForm.square:
			GetSquareOffsets(ref squarePositions, ref circlePositions, ref trianglePositions);
			break;
		case EShipForm.triangle:
			GetTriangleOffsets(ref squarePositions, ref circlePositions, ref trianglePositions);
			break;
		}

		int iTotalParts = 0;
		for(int i = 0; i < mySquares.Count; i ++)
		{
			ShapeComponent thisShape = mySquares[i];
			// Reparenting and the z and rotation resets below come after this call on every pass.
			thisShape.MoveToNewTransformOffset(squarePositions[i]);

			if(currentForm == EShipForm.square)
				thisShape.transform.localScale = Vector3.one;
			else
				thisShape.transform.localScale = new Vector3(.75f, .75f, .75f);

			// In jet form the squares move to the turret and block shots; in tank form they return
			// to the hull with blocking off.
			if(currentForm == EShipForm.triangle)
			{
				thisShape.transform.parent = TankTurret.transform;
				thisShape.EnableSquareShieldBlockingAction();
			}
			else
			{
				thisShape.transform.parent = transform;
				thisShape.DisableSquareShieldBlockingAction();
			}

			// After a parent change, local z is forced to 0 and rotation is reset, so each part
			// lies flat in its parent's plane.
			Vector3 vposition = thisShape.transform.localPosition;
			vposition.z = 0;
			thisShape.transform.localPosition = vposition;
			thisShape.transform.localRotation = Quaternion.identity;

			iTotalParts ++;
		}
		
		for(int i = 0; i < myCircles.Count; i ++)
		{
			ShapeComponent thisShape = myCircles[i];
			// Circles keep the parent they were given when added (the hull) and the 0.75 scale in
			// both forms.
			thisShape.MoveToNewTransformOffset(circlePositions[i]);
			thisShape.transform.localScale = new Vector3(.75f, .75f, .75f);
			iTotalParts ++;
		}

		for(int i = 0; i < myTriangles.Count; i ++)
		{
			ShapeComponent thisShape = myTriangles[i];
			thisShape.MoveToNewTransformOffset(trianglePositions[i]);

			if(currentForm == EShipForm.triangle)
			{
				if(i == 0)
					thisShape.transform.localScale = new Vector3(2, 2, 2);
				else
					thisShape.transform.localScale = Vector3.one;
			}
			else
				thisShape.transform.localScale = new Vector3(.75f, .75f, .75f);


			// In tank form the triangles ride the turret, so their guns turn with it; in jet form
			// they form the hull, with index 0 at double scale.
			if(currentForm == EShipForm.square)
				thisShape.transform.parent = TankTurret.transform;
			else
				thisShape.transform.parent = transform;

			Vector3 vposition = thisShape.transform.localPosition;
			vposition.z = 0;
			thisShape.transform.localPosition = vposition;
			thisShape.transform.localRotation = Quaternion.identity;
			iTotalParts ++;
		}

		// Shadow scale grows by 0.1 per part from 0.7: 3 squares, 3 circles and 3 triangles give
		// 0.7 + 0.9 = 1.6.
		float fSize = 0.7f + iTotalParts * 0.1f;
		shadow.transform.localScale = new Vector3(fSize, fSize, fSize);
	}

	/// <summary>
	/// Tank layout. Squares sit in a block around the origin, circles sit on the edges of the
	/// squares' box padded by 0.75, and triangles form a small cluster near the origin on the
	/// turret. A count of 0 or above 9 matches no case and adds no positions.
	/// </summary>
	public void GetSquareOffsets(ref List<Vector3> squarePositions, ref List<Vector3> circlePositions, ref List<Vector3> trianglePositions)
	{

		switch(mySquares.Count)
		{
		case 1:
			squarePositions.Add(new Vector3(0, 0, 0));
			break;
		case 2:
			squarePositions.Add(new Vector3(0, -0.5f, 0));
			squarePositions.Add(new Vector3(0, 0.5f, 0));
			break;
		case 3:
			squarePositions.Add(new Vector3(0, -1, 0));
			squarePositions.Add(new Vector3(0, 0, 0));
			squarePositions.Add(new Vector3(0, 1, 0));
			break;
		case 4:
			squarePositions.Add(new Vector3(-0.5f, -0.5f, 0));
			squarePositions.Add(new Vector3(-0.5f, 0.5f, 0));
			squarePositions.Add(new Vector3(0.5f, -0.5f, 0));
			squarePositions.Add(new Vector3(0.5f, 0.5f, 0));
			break;
		case 5:
			squarePositions.Add(new Vector3(-0.75f, -0.75f, 0));
			squarePositions.Add(new Vector3(-0.75f, 0.75f, 0));
			squarePositions.Add(new Vector3(0, 0, 0));
			squarePositions.Add(new Vector3(0.75f, -0.75f, 0));
			squarePositions.Add(new Vector3(0.75f, 0.75f, 0));
			break;
		case 6:
			squarePositions.Add(new Vector3(-0.5f, -1, 0));
			squarePositions.Add(new Vector3(-0.5f, 1, 0));
			squarePositions.Add(new Vector3(0.5f, -1, 0));
			squarePositions.Add(new Vector3(0.5f, 1, 0));
			squarePositions.Add(new Vector3(-0.5f, 0, 0));
			squarePositions.Add(new Vector3(0.5f, 0, 0));
			break;
		case 7:
			squarePositions.Add(new Vector3(-0.5f, -1, 0));
			squarePositions.Add(new Vector3(-0.5f, 1, 0));
			squarePositions.Add(new Vector3(0.5f, -1, 0));
			squarePositions.Add(new Vector3(0.5f, 1, 0));
			squarePositions.Add(new Vector3(-1, 0, 0));
			squarePositions.Add(new Vector3(1, 0, 0));
			squarePositions.Add(new Vector3(0, 0, 0));
			break;
		case 8:
			squarePositions.Add(new Vector3(-1, -1, 0));
			squarePositions.Add(new Vector3(-1, 1, 0));
			squarePositions.Add(new Vector3(1, -1, 0));
			squarePositions.Add(new Vector3(1, 1, 0));
			squarePositions.Add(new Vector3(-1, 0, 0));
			squarePositions.Add(new Vector3(1, 0, 0));
			squarePositions.Add(new Vector3(0, -0.5f, 0));
			squarePositions.Add(new Vector3(0, 0.5f, 0));
			break;
		case 9:
			squarePositions.Add(new Vector3(1, 1, 0));
			squarePositions.Add(new Vector3(-1, -1, 0));
			squarePositions.Add(new Vector3(1, 0, 0));
			squarePositions.Add(new Vector3(-1, 0, 0));
			squarePositions.Add(new Vector3(0, -1, 0));
			squarePositions.Add(new Vector3(0, 1, 0));
			squarePositions.Add(new Vector3(0, 0, 0));
			squarePositions.Add(new Vector3(-1, 1, 0));
			squarePositions.Add(new Vector3(1, -1, 0));
			break;
		}

		// The box starts at 0, so it always contains the origin even when all squares lie on one
		// side of it.
		float fMinX = 0;
		float fMaxX = 0;
		float fMinY = 0;
		float fMaxY = 0;
		for(int i = 0; i < squarePositions.Count; i ++)
		{
			Vector3 vPos = squarePositions[i];
			if(vPos.x < fMinX)
				fMinX = vPos.x; 
			if(vPos.x > fMaxX)
				fMaxX = vPos.x; 
			if(vPos.y < fMinY)
				fMinY = vPos.y; 
			if(vPos.y > fMaxY)
				fMaxY = vPos.y; 
		}

		// Example: 3 squares at y −1, 0 and 1 give a box of x −0.75 to 0.75 and y −1.75 to 1.75,
		// so a single circle goes to (0, 1.75).
		fMinX -= 0.75f;
		fMaxX += 0.75f;
		fMinY -= 0.75f;
		fMaxY += 0.75f;

		
		switch(myCircles.Count)
		{
		case 1:
			circlePositions.Add(new Vector3(0,  fMaxY, 0));
			break;
		case 2:
			circlePositions.Add(new Vector3(fMinX, 0, 0));
			circlePositions.Add(new Vector3(fMaxX, 0, 0));
			break;
		case 3:
			circlePositions.Add(new Vector3(fMaxX, 0, 0));
			circlePositions.Add(new Vector3(0, fMaxY, 0));
			circlePositions.Add(new Vector3(fMinX, 0, 0));
			break;
		case 4:
			circlePositions.Add(new Vector3(fMinX, 0.5f, 0));
			circlePositions.Add(new Vector3(fMaxX, 0.5f, 0));
			circlePositions.Add(new Vector3(fMinX, -0.5f, 0));
			circlePositions.Add(new Vector3(fMaxX, -0.5f, 0));
			break;
		case 5:
			circlePositions.Add(new Vector3(fMinX, -0.5f, 0));
			circlePositions.Add(new Vector3(fMaxX, 0.5f, 0));
			circlePositions.Add(new Vector3(0, fMaxY, 0));
			circlePositions.Add(new Vector3(fMaxX, -0.5f, 0));
			circlePositions.Add(new Vector3(fMinX, 0.5f, 0));
			break;
		case 6:
			circlePositions.Add(new Vector3(fMinX, fMinY + 0.25f, 0));
			circlePositions.Add(new Vector3(fMaxX, fMaxY - 0.25f, 0));
			circlePositions.Add(new Vector3(fMaxX, fMinY + 0.25f, 0));
			circlePositions.Add(new Vector3(fMinX, fMaxY - 0.25f, 0));
			circlePositions.Add(new Vector3(fMaxX, 0, 0));
			circlePositions.Add(new Vector3(fMinX, 0, 0));
			break;
		case 7:
			circlePositions.Add(new Vector3(fMinX, fMinY + 0.25f, 0));
			circlePositions.Add(new Vector3(fMaxX, 0, 0));
			circlePositions.Add(new Vector3(fMaxX, fMinY + 0.25f, 0));
			circlePositions.Add(new Vector3(fMinX, fMaxY - 0.25f, 0));
			circlePositions.Add(new Vector3(fMaxX, fMaxY - 0.25f, 0));
			circlePositions.Add(new Vector3(fMinX, 0, 0));
			circlePositions.Add(new Vector3(0, fMaxY, 0));
			break;
		case 8:
			circlePositions.Add(new Vector3(fMinX + 0.12f, fMinY + 0.12f, 0));
			circlePositions.Add(new Vector3(fMinX, fMinY + 1.35f, 0));
			circlePositions.Add(new Vector3(fMinX, fMaxY - 1.35f, 0));
			circlePositions.Add(new Vector3(fMinX + 0.12f, fMaxY - 0.12f, 0));
			circlePositions.Add(new Vector3(fMaxX - 0.12f, fMinY + 0.12f, 0));
			circlePositions.Add(new Vector3(fMaxX, fMinY + 1.35f, 0));
			circlePositions.Add(new Vector3(fMaxX, fMaxY - 1.35f, 0));
			circlePositions.Add(new Vector3(fMaxX - 0.12f, fMaxY - 0.12f, 0));
			break;
		case 9:
			circlePositions.Add(new Vector3(fMaxX, fMaxY - 1.35f, 0));
			circlePositions.Add(new Vector3(fMinX + 0.12f, fMinY + 0.12f, 0));
			circlePositions.Add(new Vector3(fMaxX - 0.12f, fMaxY - 0.12f, 0));
			circlePositions.Add(new Vector3(fMaxX - 0.12f, fMinY + 0.12f, 0));
			circlePositions.Add(new Vector3(fMinX, fMinY + 1.35f, 0));
			circlePositions.Add(new Vector3(fMinX, fMaxY - 1.35f, 0));
			circlePositions.Add(new Vector3(fMaxX, fMinY + 1.35f, 0));
			circlePositions.Add(new Vector3(fMinX + 0.12f, fMaxY - 0.12f, 0));
			circlePositions.Add(new Vector3(0, fMaxY, 0));
			break;
		}

		// These offsets are local to the turret, because RealignShapes parents the triangles there
		// in tank form.
		switch(myTriangles.Count)
		{
		case 1:
			trianglePositions.Add(new Vector3(0, 0, 0));
			break;
		case 2:
			trianglePositions.Add(new Vector3(-0.33f, 0, 0));
			trianglePositions.Add(new Vector3(0.33f, 0, 0));
			break;
		case 3:
			trianglePositions.Add(new Vector3(0.33f, -0.33f, 0));
			trianglePositions.Add(new Vector3(-0.33f, -0.33f, 0));
			trianglePositions.Add(new Vector3(0, 0.4f, 0));
			break;
		case 4:
			trianglePositions.Add(new Vector3(0, -0.05f, 0));
			trianglePositions.Add(new Vector3(0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(-0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(0, 0.6f, 0));
			break;
		case 5:
			trianglePositions.Add(new Vector3(0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(-0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(0, -0.05f, 0));
			trianglePositions.Add(new Vector3(0.63f, 0.5f, 0));
			trianglePositions.Add(new Vector3(-0.63f, 0.5f, 0));
			break;
		case 6:
			trianglePositions.Add(new Vector3(0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(-0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(0, -0.5f, 0));
			trianglePositions.Add(new Vector3(-0.3f, -0.1f, 0));
			trianglePositions.Add(new Vector3(0.3f, -0.1f, 0));
			trianglePositions.Add(new Vector3(0, 0.4f, 0));
			break;
		case 7:
			trianglePositions.Add(new Vector3(0, 0.4f, 0));
			trianglePositions.Add(new Vector3(-0.3f, -0.1f, 0));
			trianglePositions.Add(new Vector3(0.3f, -0.1f, 0));
			trianglePositions.Add(new Vector3(0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(0, 0.8f, 0));
			trianglePositions.Add(new Vector3(-0.63f, -0.5f, 0));
			trianglePositions.Add(new Vector3(0, -0.5f, 0));
			break;
		case 8:
			trianglePositions.Add(new Vector3(0.63f, -0.2f, 0));
			trianglePositions.Add(new Vector3(-0.63f, -0.2f, 0));
			trianglePositions.Add(new Vector3(0, -0.2f, 0));
			trianglePositions.Add(new Vector3(-0.3f, -0.6f, 0));
			trianglePositions.Add(new Vector3(0.3f, -0.6f, 0));
			trianglePositions.Add(new Vector3(-0.3f, 0.2f, 0));
			trianglePositions.Add(new Vector3(0.3f, 0.2f, 0));
			trianglePositions.Add(new Vector3(0, 0.8f, 0));
			break;
		case 9:
			trianglePositions.Add(new Vector3(0.75f, -0.2f, 0));
			trianglePositions.Add(new Vector3(-0.75f, -0.2f, 0));
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(0, 1.4f, 0));
			trianglePositions.Add(new Vector3(-0.3f, -0.6f, 0));
			trianglePositions.Add(new Vector3(0.3f, -0.6f, 0));
			trianglePositions.Add(new Vector3(0.75f, 0.6f, 0));
			trianglePositions.Add(new Vector3(-0.75f, 0.6f, 0));
			trianglePositions.Add(new Vector3(0, 0.8f, 0));
			break;
		}
	}

	/// <summary>
	/// Jet layout. Triangles form the body from the origin backward, squares sit on the turret in a
	/// fixed arc at y 2 to 3, and circles stack below the triangles' lowest point. Only fMinY from
	/// the triangle box is used.
	/// </summary>
	public void GetTriangleOffsets(ref List<Vector3> squarePositions, ref List<Vector3> circlePositions, ref List<Vector3> trianglePositions)
	{
		switch(myTriangles.Count)
		{
		case 1:
			trianglePositions.Add(new Vector3(0, 0, 0));
			break;
		case 2:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(0, 1.2f, 0));
			break;
		case 3:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			break;
		case 4:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(0, 1.2f, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			break;
		case 5:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(1, -1.25f, 0));
			trianglePositions.Add(new Vector3(-1, -1.25f, 0));
			break;
		case 6:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(0, 1.2f, 0));
			trianglePositions.Add(new Vector3(-1, -1.25f, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(1, -1.25f, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			break;
		case 7:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(-1.5f, -1.75f, 0));
			trianglePositions.Add(new Vector3(1.5f, -1.75f, 0));
			trianglePositions.Add(new Vector3(-1, -1.25f, 0));
			trianglePositions.Add(new Vector3(1, -1.25f, 0));
			break;
		case 8:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(0, 1.2f, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(-1, -1.25f, 0));
			trianglePositions.Add(new Vector3(1, -1.25f, 0));
			trianglePositions.Add(new Vector3(-1.5f, -1.75f, 0));
			trianglePositions.Add(new Vector3(1.5f, -1.75f, 0));
			break;
		case 9:
			trianglePositions.Add(new Vector3(0, 0, 0));
			trianglePositions.Add(new Vector3(-1, -1.25f, 0));
			trianglePositions.Add(new Vector3(1, -1.25f, 0));
			trianglePositions.Add(new Vector3(-0.75f, 0.6f, 0));
			trianglePositions.Add(new Vector3(0.75f, 0.6f, 0));
			trianglePositions.Add(new Vector3(-1.9f, -1.05f, 0));
			trianglePositions.Add(new Vector3(1.9f, -1.05f, 0));
			trianglePositions.Add(new Vector3(-0.5f, -0.75f, 0));
			trianglePositions.Add(new Vector3(0.5f, -0.75f, 0));
			break;
		}

		float fMinX = 0;
		float fMaxX = 0;
		float fMinY = 0;
		float fMaxY = 0;
		for(int i = 0; i < trianglePositions.Count; i ++)
		{
			Vector3 vPos = trianglePositions[i];
			if(vPos.x < fMinX)
				fMinX = vPos.x; 
			if(vPos.x > fMaxX)
				fMaxX = vPos.x; 
			if(vPos.y < fMinY)
				fMinY = vPos.y; 
			if(vPos.y > fMaxY)
				fMaxY = vPos.y; 
		}

		// Example: 3 triangles whose lowest y is −0.75 give fMinY = −1.5, so a single circle goes
		// to (0, −1.5).
		fMinX -= 0.75f;
		fMaxX += 0.75f;
		fMinY -= 0.75f;
		fMaxY += 0.75f;

		// Square slots do not depend on the triangles. Each new pair spreads 0.7 wider and drops
		// 0.25 lower: 5 squares span x −1.4 to 1.4.
		switch(mySquares.Count)
		{
		case 1:
			squarePositions.Add(new Vector3(0, 3, 0));
			break;
		case 2:
			squarePositions.Add(new Vector3(-0.35f, 3, 0));
			squarePositions.Add(new Vector3(0.35f, 3, 0));
			break;
		case 3:
			squarePositions.Add(new Vector3(0, 3, 0));
			squarePositions.Add(new Vector3(-0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(0.7f, 2.75f, 0));
			break;
		case 4:
			squarePositions.Add(new Vector3(-0.35f, 3, 0));
			squarePositions.Add(new Vector3(0.35f, 3, 0));
			squarePositions.Add(new Vector3(-1.05f, 2.75f, 0));
			squarePositions.Add(new Vector3(1.05f, 2.75f, 0));
			break;
		case 5:
			squarePositions.Add(new Vector3(0, 3, 0));
			squarePositions.Add(new Vector3(-0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(-1.4f, 2.5f, 0));
			squarePositions.Add(new Vector3(1.4f, 2.5f, 0));
			break;
		case 6:
			squarePositions.Add(new Vector3(-0.35f, 3, 0));
			squarePositions.Add(new Vector3(0.35f, 3, 0));
			squarePositions.Add(new Vector3(-1.05f, 2.75f, 0));
			squarePositions.Add(new Vector3(1.05f, 2.75f, 0));
			squarePositions.Add(new Vector3(-1.75f, 2.75f, 0));
			squarePositions.Add(new Vector3(1.75f, 2.75f, 0));
			break;
		case 7:
			squarePositions.Add(new Vector3(0, 3, 0));
			squarePositions.Add(new Vector3(-0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(-1.4f, 2.5f, 0));
			squarePositions.Add(new Vector3(1.4f, 2.5f, 0));
			squarePositions.Add(new Vector3(-2.1f, 2.25f, 0));
			squarePositions.Add(new Vector3(2.1f, 2.25f, 0));
			break;
		case 8:
			squarePositions.Add(new Vector3(-0.35f, 3, 0));
			squarePositions.Add(new Vector3(0.35f, 3, 0));
			squarePositions.Add(new Vector3(-1.05f, 2.75f, 0));
			squarePositions.Add(new Vector3(1.05f, 2.75f, 0));
			squarePositions.Add(new Vector3(-1.75f, 2.5f, 0));
			squarePositions.Add(new Vector3(1.75f, 2.5f, 0));
			squarePositions.Add(new Vector3(-2.45f, 2.25f, 0));
			squarePositions.Add(new Vector3(2.45f, 2.25f, 0));
			break;
		case 9:
			squarePositions.Add(new Vector3(0, 3, 0));
			squarePositions.Add(new Vector3(-0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(0.7f, 2.75f, 0));
			squarePositions.Add(new Vector3(-1.4f, 2.5f, 0));
			squarePositions.Add(new Vector3(1.4f, 2.5f, 0));
			squarePositions.Add(new Vector3(-2.1f, 2.25f, 0));
			squarePositions.Add(new Vector3(2.1f, 2.25f, 0));
			squarePositions.Add(new Vector3(-2.8f, 2, 0));
			squarePositions.Add(new Vector3(2.8f, 2, 0));
			break;
		}

		// Circles spread at most 0.3 to either side and drop in 0.2 steps below fMinY, so they
		// stay in a narrow column under the body.
		switch(myCircles.Count)
		{
		case 1:
			circlePositions.Add(new Vector3(0, fMinY, 0));
			break;
		case 2:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			break;
		case 3:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0, fMinY - 0.2f, 0));
			break;
		case 4:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(-0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0.3f, fMinY - 0.2f, 0));
			break;
		case 5:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(-0.3f, fMinY - 0.4f, 0));
			circlePositions.Add(new Vector3(0.3f, fMinY - 0.4f, 0));
			break;
		case 6:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(-0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(-0.2f, fMinY - 0.4f, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY - 0.4f, 0));
			break;
		case 7:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(-0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(-0.2f, fMinY - 0.4f, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY - 0.4f, 0));
			break;
		case 8:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(-0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(-0.2f, fMinY - 0.4f, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY - 0.4f, 0));
			break;
		case 9:
			circlePositions.Add(new Vector3(-0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(0, fMinY, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY, 0));
			circlePositions.Add(new Vector3(-0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0.3f, fMinY - 0.2f, 0));
			circlePositions.Add(new Vector3(0, fMinY - 0.6f, 0));
			circlePositions.Add(new Vector3(-0.2f, fMinY - 0.4f, 0));
			circlePositions.Add(new Vector3(0.2f, fMinY - 0.4f, 0));
			break;
		}
	}

}
