using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Camera that follows a target with player-controlled rotation, a kart mode, an underwater blur and camera shake
/// </summary>
public class CameraFollow : MonoBehaviour
{
	[Header("General Configuration")]
	public bool allowDebugFunctions = true;
	public Transform target;
	public Vector3 targetOffset = new Vector3(0, 3.5f, 7);
	[SerializeField]
	private float followSpeed = 6;
	[SerializeField]
	private float kartFollowSpeed = 0.1f;
	[SerializeField]
	public bool sidescrollerMode;
	public bool kartMode;
	public bool invertXAxis;
	public bool invertYAxis;

	[Header ("Camera Rotation Variables")]
	[SerializeField]
	private float sensitivityX = 5;                                    // Player Horizontal Controller Sensitivity
	[SerializeField]
	private float sensitivityY = 5;                                    // Player Vertical Controller Senstivity
	[SerializeField]
	private float maxVert = 20;                                        // Camera Maximum Vertical Look Angle
	[SerializeField]
	private float minVert = -25;                                       // Camera Minimum Vertical Look Angle
	private float startingAngle;
	[HideInInspector]
	public bool cameraOverride;
	[HideInInspector]
	public bool lockRotation;
	[HideInInspector]
	public Quaternion preFlyingRotation;
	private bool canSnapCamera = true;
	[HideInInspector]
	public bool camPositionOverride;
	[HideInInspector]
	public bool camOnPath;
	private float camNewSpeed = 2;
	private Transform camNewTransform;

	private BlurOptimized blur;
	
	private bool camShakePlay;
	private float camShakeLength;
	private float camShakeStrength;

	[HideInInspector]
	public Transform followTarget;     // The transform the Camera checks against to constantly follow the Player
	
	private bool camColliding;         // A check to see if the Camera's Raycast is Colliding with a Parent Object	
	private PlayerMove player;         // A reference to the Player Controller

	private Vector3 velocity = Vector3.zero;


	private void Awake()
	{
		// Needs an object tagged Player with PlayerMove, and a BlurOptimized on this camera, when
		// Awake runs.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMove>();
		blur = GetComponent<BlurOptimized>();
		// Blur is on only while the camera is inside a Water-tagged trigger.
		blur.enabled = false;

		if(!target)
			target = player.transform;

		// Creates the Transform that the Camera uses to Constantly Follow the Player
		followTarget = new GameObject().transform;
		followTarget.name = "Camera Target";
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Water"))
			blur.enabled = true;
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Water"))
			blur.enabled = false;
	}

	private void FixedUpdate()
	{
		// Kart mode moves in the physics step with SmoothDamp, where kartFollowSpeed is roughly
		// the smoothing time in seconds. LateUpdate skips following in kart mode, so the two never
		// fight.
		if(kartMode)
		{
			Vector3 dest = transform.position;
			dest = Vector3.SmoothDamp(dest, target.TransformPoint(targetOffset), ref velocity, kartFollowSpeed);
			transform.position = dest;
			transform.LookAt(target.position);
		}
	}

	/// <summary>
	/// Updates the Camera's position, as well as the Camera Shake on some attacks
	/// </summary>
	private void LateUpdate()
	{
		// On a path, in kart mode or under cameraOverride, something else places the camera, but
		// the shake below still applies.
		if(!camOnPath && !kartMode && !cameraOverride)
		{
			if(camPositionOverride)
			{
				followTarget.position = camNewTransform.position;
				// The lerp factor is frame-based. At 60 fps and speed 2 the camera covers about
				// 3.3% of the remaining distance each frame.
				transform.position = Vector3.Lerp(transform.position, camNewTransform.position, Time.deltaTime * camNewSpeed);
				transform.rotation = Quaternion.Slerp(transform.rotation, camNewTransform.rotation, Time.deltaTime * camNewSpeed);
			}
			else
			{
				SmoothFollow();
				SmoothLookAt();
			}
		}

		// CAMERA SHAKE
		if(camShakePlay)
		{
			// Shake is added after positioning. The next frame's lerp pulls the camera back from
			// the offset.
			transform.localPosition += Random.insideUnitSphere * camShakeStrength;
			camShakeLength -= Time.deltaTime;

			if(camShakeLength <= 0)
				camShakePlay = false;
		}
	}

	/// <summary>
	/// Rotates the Camera's rotation to where it is focusing in the game world
	/// </summary>
	private void SmoothLookAt()
	{
		Quaternion rot = Quaternion.LookRotation(target.position - transform.position);
		// Turns at twice followSpeed, so aiming settles faster than position.
		transform.rotation = Quaternion.Slerp(transform.rotation, rot, followSpeed * 2 * Time.deltaTime);
	}

	/// <summary>
	/// Smothly rotates and repositions the Camera in the game world
	/// </summary>
	private void SmoothFollow()
	{
		// Follow the position and rotation of the player with an offset
		followTarget.position = target.position;
		// The offset is in followTarget's own space. Its rotation persists between frames, so the
		// orbit from stick input keeps the offset swung around the player.
		followTarget.Translate(targetOffset, Space.Self);

		// Don't allow free camera rotation while player control is disabled
		if(!player.disableControl)
		{
			// This is checking if the Camera is locked behind the Player
			if(lockRotation)
			{
				// While locked, the orbit eases toward the player's facing at a rate of 4.
				followTarget.rotation = Quaternion.Slerp(followTarget.rotation, target.rotation, 4 * Time.deltaTime);
				Vector3 angles = preFlyingRotation.eulerAngles;
				angles.y = player.transform.eulerAngles.y;
				preFlyingRotation = Quaternion.Euler(angles);
			}
			else if(!sidescrollerMode && !kartMode)
			{
				// This is the Left-Right camera movement controlled by the Player
				float moveXComp = TeamUtility.IO.InputManager.GetAxis("CameraX", TeamUtility.IO.PlayerID.One) * sensitivityX * 10 * Time.deltaTime;

				if(invertXAxis)
					moveXComp *= -1;

				followTarget.RotateAround(target.position, Vector3.up, -moveXComp);
				// This is the Up-Down camera movement controlled by the Player
				float moveYComp = TeamUtility.IO.InputManager.GetAxis("CameraY", TeamUtility.IO.PlayerID.One) * sensitivityY * 10 * Time.deltaTime;

				if(invertYAxis)
					moveYComp *= -1;

				// startingAngle tracks total pitch, clamped to [minVert, maxVert]. At a limit the
				// whole frame's pitch is dropped. For example, at 19 a move that would reach 21
				// clamps to 20 and applies nothing.
				startingAngle -= moveYComp;

				if(startingAngle > maxVert)
					startingAngle = maxVert;

				if(startingAngle < minVert)
					startingAngle = minVert;

				if(startingAngle <= minVert || startingAngle >= maxVert)
					moveYComp = 0;

				followTarget.RotateAround(target.position, transform.right, -moveYComp);				
				
				if(TeamUtility.IO.InputManager.GetButtonDown("CameraSnap", TeamUtility.IO.PlayerID.One))
					SnapBehindPlayer();
			}
		}

		// Lerp the Camera to the followTarget's position at the set speed
		Vector3 newPos = Vector3.Lerp(transform.position, followTarget.position, followSpeed * Time.deltaTime);

		// Copy the followTarget position to the camera position with a check if any colliders are blocking the view from the player
		Vector3 dir = newPos - target.position;
		RaycastHit hit;

		// Collide with walls
		if(Physics.Raycast(target.position, dir, out hit, dir.magnitude + 0.3f))
		{
			transform.position = newPos;
			
			// If the Camera's ray is colliding with something tagged as "Untagged"
			if(hit.transform.CompareTag("Untagged"))
				transform.position = hit.point - dir.normalized * 0.3f;
		}
		else
			transform.position = newPos;
	}

	/// <summary>
	/// Snaps the camera behind the Player
	/// </summary>
	private void SnapBehindPlayer()
	{
		if(canSnapCamera)
		{
			// Yaw difference in degrees. A camera at 200 and a player at 170 swing followTarget by
			// -30 around the player.
			float snapAmount = (transform.eulerAngles.y - player.transform.eulerAngles.y);
			followTarget.RotateAround(target.position, Vector3.up, -snapAmount);
			StartCoroutine(WaitForCameraSnap());
		}
	}

	/// <summary>
	/// Timer on how often the user can snap behind themselves
	/// </summary>
	private IEnumerator WaitForCameraSnap()
	{
		// Allows one snap per second.
		canSnapCamera = false;
		yield return new WaitForSeconds(1);
		canSnapCamera = true;
	}

	/// <summary>
	/// For attacks that cause a camera shake, like the ground pound
	/// </summary>
	/// <param name="shakeStrength">The strength of the camera shake</param>
	/// <param name="shakeLength">How long the camera shake lasts</param>
	public void CameraShake(float shakeStrength, float shakeLength)
	{
		// A new shake replaces any running one rather than adding to it.
		camShakeLength = shakeLength;
		camShakeStrength = shakeStrength;
		camShakePlay = true;
	}

	public void SetOverridePosition(Transform newTransform, float followSpeed)
	{
		// Stays on until something clears it; nothing in this class does.
		camPositionOverride = true;
		camNewTransform = newTransform;
		camNewSpeed = followSpeed;
	}
}
