/*
 * Drives a player camera made of a base transform that tracks the player, with this camera as its
 * child at a local offset. Nothing runs until Initialize caches the player's components. After
 * that, each FixedUpdate releases a dead lock target, measures the distance to the target, turns
 * the player and camera in Look, then moves the base and camera in Follow. Without a lock the
 * player turns to the camera's heading; with one it turns toward the target while the camera
 * frames a point between them.
 */
using UnityEngine;
using System.Collections;

public class UIGameCamera : MonoBehaviour {
	
	/// <summary>
	/// Selects offsetLockedNear2 instead of offsetLockedNear as the near end of the locked offset
	/// range.
	/// </summary>
	public bool altOffsetNear;

	public bool smoothFollowing;
	public bool smoothTargeting;

	[Header ("Tracking")]
	public float followRate;
	public float lookRate;
	public float lockLookRate;

	[Header ("Offsets")]
	public Vector3 offsetFree;
	public Vector3 offsetLockedNear;
	public Vector3 offsetLockedNear2;
	public Vector3 offsetLockedFar;

	[Header ("Locking")]
	public float lockDistanceMin;
	public float lockDistanceMax;
	
	[Header ("Misc")]
	public Camera mainCamera;
	public UnityEngine.UI.Image lockSprite;
	public SmoothMouseLook smoothMouse;
	public UIGameSpeedLines speedLines;
	public UIGameCanvas playerCanvas;
	public Transform mainCameraBase;
	[HideInInspector] public bool boosting;
	[HideInInspector] public bool isDead;

	[Header ("Flags")]
	public bool allowInput = true;
	public float deadTargetUnlockDelay = 0.2f;

	private bool initialized;
	
	/// <summary>
	/// This component's own on/off switch, set by Initialize and SetEnabled; FixedUpdate does
	/// nothing while it is false.
	/// </summary>
	private bool enabled;
	private bool unlocking;

	private float followDistance;
	private float yDifference;
	private Vector3 offsetCurrent;
	
	private Transform followTarget;
	private Transform lockTarget;
	private PlayerNetwork followTargetNetwork;
	private PlayerCamera followTargetCamera;
	private PlayerMovement followTargetMovement;
	private PlayerHealth followTargetHealth;
	private PlayerHealth lockTargetHealth;

	public bool isLockedOn {
		get {
			return lockTarget != null;
		}
	}
	
	/// <summary>
	/// Must be called before the camera does anything. It clears any lock and reads the smoothing
	/// settings last, after any split-screen setup.
	/// </summary>
	public void Initialize (Transform target) {
		enabled = true;
		allowInput = true;
		followTarget = target;
		initialized = true;
		lockTarget = null;

		followTargetNetwork = Utility.GetComponent <PlayerNetwork>(target.gameObject);
		followTargetCamera = Utility.GetComponent <PlayerCamera>(target.gameObject);
		followTargetMovement = Utility.GetComponent <PlayerMovement>(target.gameObject);
		followTargetHealth = Utility.GetComponent <PlayerHealth>(target.gameObject);

		speedLines.Initialize (followTarget.gameObject);

		if (GameSession.Instance.mpType == MultiplayerType.Solo) {
			InitializeCameras ();
		}
		else if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen) {
			ApplySplitScreen ();
		}
		smoothFollowing = Settings.CameraSmoothingFollow;
		smoothTargeting = Settings.CameraSmoothingLook;
	}

	public void SetEnabled (bool val) {
		enabled = val;
	}
	
	void InitializeCameras () {
	}

	void ApplySplitScreen () {
		Camera cameraComponent = Utility.GetComponent <Camera>(gameObject);
		int id = followTargetNetwork.playerNumber;

		float rectX = 0;
		float rectY = 0;
		float rectWidth = 1;
		float rectHeight = 1;
		
		altOffsetNear = Settings.AlternateCameraOffset;

		// Viewport rects are normalized from the bottom-left. With two players, a horizontal split
		// puts player 1 on top; a vertical split puts player 1 on the left and the other player on
		// the right.
		if (GameSession.Instance.humanPlayers == 2) {
			if (GameSession.Instance.splitScreenType == SplitScreenType.Horizontal) {
				rectHeight = 0.5f;
				rectY = id == 1 ? 0.5f : 0;
			}
			else {
				rectWidth = 0.5f;
				rectX = id == 1 ? 0f : 0.5f;
			}
		}
		else if (GameSession.Instance.humanPlayers == 3) {
			// Three players use quarters: player 1 top-left, 2 top-right, and 3 bottom-centre at x
			// 0.25; the field of view widens by 15 degrees.
			rectWidth = 0.5f;
			rectHeight = 0.5f;
			if (id == 1) {
				rectY = 0.5f;
			}
			else if (id == 2) {
				rectX = 0.5f;
				rectY = 0.5f;
			}
			else if (id == 3) {
				rectX = 0.25f;
			}

			cameraComponent.fieldOfView += 15;
		}
		else if (GameSession.Instance.humanPlayers == 4) {
			// Four players: 1 top-left, 2 top-right, 3 keeps the bottom-left default, 4
			// bottom-right; the field of view widens by 30 degrees.
			rectWidth = 0.5f;
			rectHeight = 0.5f;
			if (id == 1) {
				rectY = 0.5f;
			}
			else if (id == 2) {
				rectX = 0.5f;
				rectY = 0.5f;
			}
			else if (id == 3) {
				
			}
			else if (id == 4) {
				rectX = 0.5f;
			}

			cameraComponent.fieldOfView += 30;
		}

		cameraComponent.rect = new Rect (rectX,rectY,rectWidth,rectHeight);

		mainCameraBase.gameObject.name = followTarget.gameObject.name + " Camera Base";
		gameObject.name = followTarget.gameObject.name + " Camera";
		// Moving the base to the scene root leaves its world position to Follow alone.
		mainCameraBase.SetParent (null);
	}
	
	public void SetLockTarget (Transform target) {
		// Lock requests are ignored while this component or its object is inactive.
		if (!isActiveAndEnabled) {
			return;
		}
		
		if (unlocking) {
			StopCoroutine (UnlockCoroutine ());
			unlocking = false;
		}

		// Null releases the lock and hands rotation back to mouse look; a target turns mouse look
		// off and is passed to the stats display.
		if (target == null) {
			smoothMouse.enabled = true;
			lockTarget = null;
			lockTargetHealth = null;
			playerCanvas.statsDisplay.SetTarget (null);
		}
		else {
			smoothMouse.enabled = false;
			lockTarget = target;
			lockTargetHealth = Utility.GetComponent <PlayerHealth>(lockTarget.gameObject);
			playerCanvas.statsDisplay.SetTarget (lockTarget.gameObject);
		}
	}
	
	void FixedUpdate () {
		if (!initialized) {
			return;
		}
		
		if (!enabled) {
			return;
		}

		// While the game runs, a dead lock target is released through the player's movement
		// component rather than here.
		if (!GameMain.Logic.gameOver) {
			if (lockTargetHealth != null) {
				if (!lockTargetHealth.Alive) {
					followTargetMovement.SetLockTarget (null);
				}
			}
		}

		ClampDistance ();
		Look ();
		Follow ();
	}

	void ClampDistance () {
		if (lockTarget == null) {
			return;
		}

		followDistance = Vector3.Distance (lockTarget.position,followTarget.position);
		followDistance = Mathf.Clamp (followDistance,0,Mathf.Infinity);

		yDifference = Mathf.Abs (lockTarget.transform.position.y - followTarget.transform.position.y);
		yDifference = Mathf.Clamp (yDifference,0,Mathf.Infinity);
	}
	
	void Follow () {
		if (!isLockedOn) {
			Vector3 targetPos = followTarget.position;
			if (smoothFollowing) {
				// In FixedUpdate, deltaTime is the fixed step, so with followRate 10 and a 0.02
				// step the base closes 20% of the gap each step; a t above 1 makes it snap.
				mainCameraBase.position = Vector3.Lerp (mainCameraBase.position,targetPos,(Time.deltaTime * followRate));
			}
			else {
				mainCameraBase.position = targetPos;
			}
			
			transform.localPosition = offsetFree;
		}
		else {
			Vector3 followPos = followTarget.position;
			if (smoothFollowing) {
				mainCameraBase.position = Vector3.Lerp (mainCameraBase.position,followPos,(Time.deltaTime * followRate));
			}
			else {
				mainCameraBase.position = followPos;
			}

			if (!altOffsetNear) {
				// Farther targets pull the offset toward offsetLockedFar, and it stays there once
				// lockDistanceMin plus the distance reaches lockDistanceMax.
				offsetCurrent = Vector3.Lerp (offsetLockedNear,offsetLockedFar,Mathf.Clamp ((lockDistanceMin + followDistance) / lockDistanceMax,0,1));
			}
			else {
				offsetCurrent = Vector3.Lerp (offsetLockedNear2,offsetLockedFar,Mathf.Clamp ((lockDistanceMin + followDistance) / lockDistanceMax,0,1));
			}
			transform.localPosition = offsetCurrent;
		}
	}

	void Look () {
		if (!isLockedOn) {
			if (followTarget.GetComponent <PlayerAnimation>().canTrack && followTargetHealth.Alive) {
				// Only the player's yaw follows the camera; pitch and roll are zeroed.
				Vector3 eulerAngles = transform.eulerAngles;
				eulerAngles.x = 0;
				eulerAngles.z = 0;
				Quaternion targetRotation = Quaternion.Euler (eulerAngles);
				followTarget.rotation = Quaternion.Lerp (followTarget.rotation,targetRotation,Time.deltaTime * lookRate);
			}

			transform.localRotation = Quaternion.identity;
		}
		else {
			if (followTarget.GetComponent <PlayerAnimation>().canTrack && followTargetHealth.Alive) {
				Quaternion targetRotation;
				// With prediction, the player faces the point Utility.GetPredictiveAim returns for
				// both rigidbodies and 100; otherwise it faces straight at the target.
				if (followTarget.GetComponent <PlayerAnimation>().canPredict) {
					targetRotation = Quaternion.LookRotation (Utility.GetPredictiveAim (followTarget.GetComponent <Rigidbody>(),100,lockTarget.GetComponent <Rigidbody>()) - followTarget.position);
				}
				else {
					targetRotation = Quaternion.LookRotation (lockTarget.position - followTarget.position);
				}

				followTarget.rotation = Quaternion.Lerp (followTarget.rotation,targetRotation,Time.deltaTime * lockLookRate);
			}
			else if (!followTargetHealth.Alive && !isDead) {
				Vector3 eulerAngles = transform.eulerAngles;
				eulerAngles.x = 0;
				eulerAngles.z = 0;
				Quaternion targetRotation = Quaternion.Euler (eulerAngles);
				followTarget.rotation = targetRotation;
				isDead = true;
			}
					
			// The camera looks at the midpoint and the base at the target itself, both using the
			// player's up.
			if (smoothTargeting) {
				Quaternion lookRotation = Quaternion.LookRotation (GetMidpoint () - transform.position,followTarget.up);
				Quaternion mainLookRotation = Quaternion.LookRotation (lockTarget.position - mainCameraBase.position,followTarget.up);
				transform.rotation = Quaternion.Lerp (transform.rotation,lookRotation,Time.deltaTime * lockLookRate);
				mainCameraBase.rotation = Quaternion.Lerp (mainCameraBase.rotation,mainLookRotation,Time.deltaTime * lockLookRate);
			}
			else {
				transform.LookAt (GetMidpoint (),followTarget.up);
				mainCameraBase.LookAt (lockTarget.position,followTarget.up);
			}
			smoothMouse.ApplyRotation (transform.localEulerAngles,followTarget.forward);
		}
	}
	
	/// <summary>
	/// Gives a point toward the target at half the distance when near and a tenth when far; with t
	/// 0.5 the factor is 0.3, so a target 20 away gives a point 6 out.
	/// </summary>
	Vector3 GetMidpoint () {
		Vector3 direction = lockTarget.position - followTarget.position;
		direction.Normalize ();
		float distFactor = Mathf.Lerp (0.5f,0.1f,Mathf.Clamp ((lockDistanceMin + followDistance) / lockDistanceMax,0,1));
		return followTarget.position + (direction * followDistance * distFactor);
	}

	void StartUnlockTimer () {
		unlocking = true;
		StartCoroutine (UnlockCoroutine ());
	}

	/// <summary>
	/// Releases the lock after deadTargetUnlockDelay only if the target is still dead;
	/// lockTargetHealth must be set.
	/// </summary>
	IEnumerator UnlockCoroutine () {
		yield return new WaitForSeconds (deadTargetUnlockDelay);
		if (!lockTargetHealth.Alive) {
			followTargetMovement.SetLockTarget (null);
		}
		unlocking = false;
	}
}
