/*
 * Runs one controllable block character in a platformer where each character has its own gravity
 * sign. Awake reads shared settings from the scene's controller and camera objects, then builds
 * the character's visible mesh and two sensor children. Each PlayerControl call builds a fresh
 * velocity and writes it to the rigidbody. The steps run in order: downward raycasts for
 * grounding, gravity, bounce and water, input (only when its argument is truthy), sideways wall
 * raycasts, then carrying by a parent character or platform. The touch-input helpers share static
 * joypad state and write button scales and debounce flags on GuiController and gameController.
 * lightUp and darkDown switch the mesh between full white and the character's colour.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class playerScript : MonoBehaviour
{
	/// <summary>
	/// Gravity sign for this character: -1 falls toward negative y and 1 toward positive y. It
	/// flips the sensor offsets, the jump and bounce directions and the terminal-speed clamp.
	/// </summary>
	public float gravityDirection = -1f;

	/// <summary>
	/// Limit on the magnitude of intendedMovement.x; horizontal input is clamped to the range
	/// -moveSpeed to moveSpeed.
	/// </summary>
	public float moveSpeed = 20f;

	/// <summary>
	/// Amount added to the horizontal speed on each call while input is held, scaled by the input
	/// value.
	/// </summary>
	public float moveAcceleration = 2f;

	public float jumpStrength = 40f;

	public float bounceStrength = 30f;

	public bool doubleJump;

	public bool jetPack;

	public bool canSwim;

	public bool isBouncePad;

	/// <summary>
	/// Passed to squ.jumpStretch on jumps and bounces.
	/// </summary>
	public float squashAmount = 0.2f;

	public float spawnDelaySecs;

	public GameObject footprintPrefab;

	public GameObject headSensePrefab;

	/// <summary>
	/// Before the velocity is written, a vertical speed strictly between -vertCap and vertCap is
	/// snapped to zero.
	/// </summary>
	public float vertCap = 0.05f;

	public Color characterColor;

	public bool startsAntigrav;

	public AudioSource jumpSound;

	public AudioSource landSound;

	public AudioSource dieSound;

	public float soundPitch = 1f;

	public GameObject charArt;

	public bool unParentable;

	/// <summary>
	/// When set, Awake creates colorZone, and lightUp and darkDown change its alpha.
	/// </summary>
	public bool blank;

	public bool match;

	public GameObject colorZoneMesh;

	public GameObject trailArt;

	public GameObject lightObject;

	public Color characterBlankColor;

	/// <summary>
	/// Set by any jump. Cleared once the vertical speed has turned toward gravity. While it is set
	/// and jump is released, rising speed is damped.
	/// </summary>
	private bool jumpUp;

	/// <summary>
	/// Factor applied to rising speed on each released-button call during a short hop.
	/// </summary>
	private float jumpFalloff = 0.85f;

	public bool jumping;

	public bool inWater;

	private Vector4 hittingSides = new Vector4(0f, 0f, 0f, 0f);

	/// <summary>
	/// One-shot request. PlayerControl consumes it only when headColiders is zero.
	/// </summary>
	public bool shouldBounce;

	private float baseR;

	private float baseG;

	private float baseB;

	public bool grounded;

	/// <summary>
	/// Cleared by a jump and re-armed only on a call where jump is not held, so holding the button
	/// cannot chain ground jumps.
	/// </summary>
	public bool canJump = true;

	/// <summary>
	/// Set whenever grounded and cleared by a double jump, so only one air jump is allowed per
	/// landing.
	/// </summary>
	public bool canJumpAgain;

	public bool secondJump = true;

	private bool jumpReleased = true;

	private Vector3 lastMovement = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Velocity assembled during PlayerControl and written to the rigidbody at its end.
	/// </summary>
	private Vector3 nextMovement = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Horizontal run speed kept between calls, so input accelerates it step by step.
	/// </summary>
	private Vector3 intendedMovement = new Vector3(0f, 0f, 0f);

	public Vector3 waterForce = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Vertical speed added per airborne call, copied once from gameController.gravityStrength in
	/// Awake.
	/// </summary>
	private float globalGravity;

	private object originalSize;

	public GameObject currentParent;

	private GameObject currentChild;

	public GameObject currentPlatform;

	public GameObject visibleMesh;

	public GameObject colorZone;

	private GameObject cam;

	public float zoomSize;

	private bool isSelected;

	/// <summary>
	/// Jumps, double jumps and bounces happen only while this is zero.
	/// </summary>
	public int headColiders;

	public string blankState = "blank";

	private GameObject trail;

	public Vector2 respawnLocation = new Vector2(0f, 0f);

	private GameObject controllerObject;

	public GameObject footprint;

	public GameObject headSense;

	public GameObject jetpackParticles;

	public GameObject jetpack2Particles;

	public bool JumpBug = true;

	public gameCamera gameCam;

	/// <summary>
	/// Raised when an analog-mode jump touch is found and GuiController.JumpButtonAnimDebounce is
	/// not set.
	/// </summary>
	[NonSerialized]
	public static bool DoJumpAnim;

	/// <summary>
	/// Last jump-touch position with y flipped to a top-left origin. An x of positive infinity
	/// marks no press.
	/// </summary>
	[NonSerialized]
	public static Vector2 JumpButtonPress = new Vector2(0f, 0f);

	public bool JumpFound;

	[NonSerialized]
	public static bool JoypadStarted;

	public bool FingerSelected;

	/// <summary>
	/// Pixel radius over which the virtual stick's output ramps from 0 to 1.
	/// </summary>
	[NonSerialized]
	public static float JoypadWidth = 50f;

	[NonSerialized]
	public static Vector2 JoypadOrigin;

	/// <summary>
	/// Finger id that the virtual stick follows after it starts.
	/// </summary>
	public int JoypadFingerID;

	[NonSerialized]
	public static float JoypadDist;

	/// <summary>
	/// Last horizontal direction (-1, 0 or 1), written by the input readers and again from the
	/// final velocity in PlayerControl.
	/// </summary>
	[NonSerialized]
	public static int JoypadDirection;

	public squashStretch squ;

	public achievements ach;

	public GameObject marker;

	public playerScript currentParentPS;

	public virtual void Awake()
	{
		// Objects named Controller and standardGameCamera must exist when Awake runs, because
		// their components are read at once.
		controllerObject = GameObject.Find("Controller");
		ach = (achievements)controllerObject.GetComponent(typeof(achievements));
		characterBlankColor = characterColor;
		characterBlankColor.a = 0f;
		respawnLocation = new Vector2(rigidbody.position.x, rigidbody.position.y);
		cam = GameObject.Find("standardGameCamera");
		gameCam = (gameCamera)cam.GetComponent(typeof(gameCamera));
		// A random delay between 0 and the camera's opening delay plus duration plus wait, minus
		// one second. For example 1 + 2 + 1 - 1 gives a range of 0 to 3.
		spawnDelaySecs = UnityEngine.Random.Range(0f, gameCam.openingCamDelay + gameCam.openingCamDuration + gameCam.openingCamWait - 1f);
		// Camera size applied to gameCam.targetCamSize whenever this character is selected.
		zoomSize = cam.camera.orthographicSize;
		GameObject controller = GameObject.Find("Controller");
		gameController controllerScript = (gameController)controller.GetComponent(typeof(gameController));
		globalGravity = controllerScript.gravityStrength;
		originalSize = new Vector3(1f, 1f, 1f);
		// The footprint sits half a unit toward gravity and headSense half a unit against it, both
		// 0.95 wide. With gravityDirection -1, footprint is at local y -0.5 and headSense at +0.5.
		footprint = (GameObject)UnityEngine.Object.Instantiate(footprintPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		footprint.transform.parent = base.transform;
		footprint.transform.localPosition = new Vector3(0f, 0.5f * gravityDirection, 0f);
		footprint.transform.localScale = new Vector3(0.95f, footprint.transform.localScale.y, footprint.transform.localScale.z);
		footprint.name = "footprint";
		headSense = (GameObject)UnityEngine.Object.Instantiate(headSensePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		headSense.transform.parent = base.transform;
		headSense.transform.localPosition = new Vector3(0f, -0.5f * gravityDirection, 0f);
		headSense.transform.localScale = new Vector3(0.95f, headSense.transform.localScale.y, headSense.transform.localScale.z);
		headSense.name = "headSense";
		// The mesh is spawned at the body's position with its scale and colour, then parented so
		// it moves with the body. squ is taken from it for jump stretches.
		visibleMesh = (GameObject)UnityEngine.Object.Instantiate(charArt, new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z), Quaternion.identity);
		visibleMesh.transform.localScale = base.transform.localScale;
		visibleMesh.renderer.material.color = characterColor;
		visibleMesh.transform.parent = base.transform;
		squ = (squashStretch)visibleMesh.GetComponent(typeof(squashStretch));
		if (blank)
		{
			// Placed 6 units toward negative z from the body and parented to the visible mesh.
			colorZone = (GameObject)UnityEngine.Object.Instantiate(colorZoneMesh, new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z - 6f), Quaternion.identity);
			colorZone.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, 1f);
			colorZone.transform.parent = visibleMesh.transform.transform;
			colorZone.renderer.material.color = characterColor;
		}
		// A stored value of 0 selects the analog virtual stick (JoypadMotion); any other value
		// selects the digital buttons (DigitalJoypadMotion).
		if (PlayerPrefs.GetInt("TouchControlType") == 0)
		{
			Joypad.TouchControlOption = false;
		}
		else
		{
			Joypad.TouchControlOption = true;
		}
		// When PerformanceLimiter.CrapDevice is false, Awake ends here; otherwise jetpack particle
		// output is cut.
		if (!PerformanceLimiter.CrapDevice)
		{
			return;
		}
		if (jetpackParticles != null)
		{
			// Minimum and maximum emission both become half the old minimum and particle lifetime
			// is halved. The second emitter drops to a quarter of its old minimum.
			jetpackParticles.particleEmitter.minEmission = (jetpackParticles.particleEmitter.maxEmission = jetpackParticles.particleEmitter.minEmission * 0.5f);
			jetpackParticles.particleEmitter.maxEnergy *= 0.5f;
		}
		if (jetpack2Particles != null)
		{
			jetpack2Particles.particleEmitter.minEmission = (jetpack2Particles.particleEmitter.maxEmission = jetpack2Particles.particleEmitter.minEmission * 0.25f);
			jetpack2Particles.particleEmitter.maxEnergy *= 0.5f;
		}
	}

	/// <summary>
	/// Returns whether jump is held on this call. Any touch inside a GuiController.CharacterButtons
	/// rect suppresses jump entirely. Touch checks for the current control mode come next, and a
	/// physical controller is checked last.
	/// </summary>
	public virtual bool GetJumpButton()
	{
		if (GuiController.CharacterButtons != null)
		{
			for (int i = 0; i < GuiController.CharacterButtons.Length; i++)
			{
				for (int j = 0; j < Input.touchCount; j++)
				{
					Vector2 pos = Input.touches[j].position;
					// Touch positions use a bottom-left origin while the GUI rects use top-left,
					// so y is flipped before the Contains test.
					pos.y = Screen.height - pos.y;
					if (GuiController.CharacterButtons[i].Contains(pos))
					{
						return false;
					}
				}
			}
		}
		if (!Joypad.TouchControlOption)
		{
			if (Input.touchCount > 0)
			{
				JumpFound = false;
				for (int k = 0; k < Input.touchCount; k++)
				{
					// The analog-mode jump zone is the lower-right quarter of the screen in touch
					// coordinates. On a 1024x768 screen, a touch at (800, 100) qualifies and (800,
					// 500) does not.
					if (!(Input.touches[k].position.x <= (float)(Screen.width / 2)) && !(Input.touches[k].position.y >= (float)(Screen.height / 2)))
					{
						if (!GuiController.JumpButtonAnimDebounce)
						{
							GuiController.JumpButtonAnimPlaying = false;
							DoJumpAnim = true;
						}
						JumpFound = true;
						JumpButtonPress = Input.touches[k].position;
						JumpButtonPress.y = Screen.height - JumpButtonPress.y;
						gameController.CDetDebounce = true;
						return true;
					}
				}
				// No touch is in the zone, so the animation debounce is reset and the press is
				// marked with the infinity sentinel.
				if (!JumpFound)
				{
					GuiController.JumpButtonAnimDebounce = false;
					JumpButtonPress = new Vector2(float.PositiveInfinity, 0f);
				}
			}
			else
			{
				GuiController.JumpButtonAnimDebounce = false;
				JumpButtonPress = new Vector2(float.PositiveInfinity, 0f);
			}
		}
		else if (Input.touchCount > 0)
		{
			bool onJumpButton = false;
			for (int i = 0; i < Input.touchCount; i++)
			{
				Vector2 pos = Input.touches[i].position;
				pos.y = Screen.height - pos.y;
				if (Joypad.JumpButton.Contains(pos))
				{
					// The on-screen button grows by 0.05 per held call up to MaxScaleJump.
					// Otherwise it shrinks by 0.05 down to MinScaleJump.
					GuiController.JumpButtonScale += 0.05f;
					if (!(GuiController.JumpButtonScale <= GuiController.MaxScaleJump))
					{
						GuiController.JumpButtonScale = GuiController.MaxScaleJump;
					}
					gameController.CDetDebounce = true;
					onJumpButton = true;
					return true;
				}
			}
			if (!onJumpButton)
			{
				GuiController.JumpButtonScale -= 0.05f;
				if (!(GuiController.JumpButtonScale >= GuiController.MinScaleJump))
				{
					GuiController.JumpButtonScale = GuiController.MinScaleJump;
				}
			}
		}
		else
		{
			GuiController.JumpButtonScale -= 0.05f;
			if (!(GuiController.JumpButtonScale >= GuiController.MinScaleJump))
			{
				GuiController.JumpButtonScale = GuiController.MinScaleJump;
			}
		}
		// Reached only when no touch reported a jump. A controller counts only when
		// Joypad.Connected is true and "Jump" is held.
		return Joypad.Connected && Input.GetButton("Jump");
	}

	/// <summary>
	/// Virtual analog stick. A touch in the lower-left quarter starts it at that point, and later
	/// calls follow the same finger id. The result is the distance from the origin divided by
	/// JoypadWidth, signed by side, or ±1 beyond the radius. A physical stick is consulted only
	/// when the touch path returned nothing.
	/// </summary>
	public virtual float JoypadMotion()
	{
		if (Input.touchCount > 0)
		{
			if (!JoypadStarted)
			{
				int touchIndex = -1;
				for (int i = 0; i < Input.touchCount; i++)
				{
					// If several touches qualify, the last one in the array becomes the stick
					// finger.
					if (!(Input.touches[i].position.x >= (float)(Screen.width / 2)) && !(Input.touches[i].position.y >= (float)(Screen.height / 2)) && !FingerSelected)
					{
						JoypadFingerID = Input.touches[i].fingerId;
						touchIndex = i;
						gameController.CDetDebounce = true;
					}
				}
				if (touchIndex != -1)
				{
					JoypadStarted = true;
					JoypadOrigin = Input.touches[touchIndex].position;
					// The x value of positive infinity marks InitialJoypad as unset, so only the
					// first origin after all fingers lift is recorded.
					if (GuiController.InitialJoypad.x == float.PositiveInfinity)
					{
						GuiController.InitialJoypad = JoypadOrigin;
					}
					FingerSelected = true;
				}
			}
			else
			{
				int touchIndex = -1;
				for (int j = 0; j < Input.touchCount; j++)
				{
					if (Input.touches[j].fingerId == JoypadFingerID)
					{
						gameController.CDetDebounce = true;
						touchIndex = j;
					}
				}
				if (touchIndex != -1)
				{
					// Beyond the radius, the origin is dragged along x by the overshoot and y is
					// snapped to the finger. With a width of 50 and the finger 70 px to the left,
					// the origin moves 20 px left and -1 is returned.
					if (Vector2.Distance(Input.touches[touchIndex].position, JoypadOrigin) > JoypadWidth)
					{
						if (Input.touches[touchIndex].position.x < JoypadOrigin.x)
						{
							JoypadOrigin.x -= Vector2.Distance(Input.touches[touchIndex].position, JoypadOrigin) - JoypadWidth;
							JoypadOrigin.y = Input.touches[touchIndex].position.y;
							return -1f;
						}
						if (Input.touches[touchIndex].position.x > JoypadOrigin.x)
						{
							JoypadOrigin.x += Vector2.Distance(Input.touches[touchIndex].position, JoypadOrigin) - JoypadWidth;
							JoypadOrigin.y = Input.touches[touchIndex].position.y;
							return 1f;
						}
					}
					else
					{
						if (Input.touches[touchIndex].position.x < JoypadOrigin.x)
						{
							// Uses the full 2D distance, so a vertical offset also counts. A
							// finger 25 px right of the origin gives 25 / 50 = 0.5.
							JoypadDist = -(1f / JoypadWidth * Vector2.Distance(Input.touches[touchIndex].position, JoypadOrigin));
							return JoypadDist;
						}
						if (Input.touches[touchIndex].position.x > JoypadOrigin.x)
						{
							JoypadDist = 1f / JoypadWidth * Vector2.Distance(Input.touches[touchIndex].position, JoypadOrigin);
							return JoypadDist;
						}
						// The finger is level with the origin in x, so the output is zero and
						// control falls through to the physical stick check.
						JoypadDist = 0f;
					}
				}
				else
				{
					// The stick finger has lifted, so the next call starts a new stick.
					FingerSelected = false;
					JoypadStarted = false;
				}
			}
		}
		else
		{
			FingerSelected = false;
			JoypadStarted = false;
			GuiController.InitialJoypad = new Vector2(float.PositiveInfinity, 0f);
		}
		if (Joypad.Connected && !ColMenu.IsPaused)
		{
			// The cast to int truncates, so only full deflection counts: 0.9 becomes 0.
			// Horizontal2 is read when the first axis gives 0.
			int stickDirection = (int)Input.GetAxis("Horizontal");
			if (stickDirection == 0)
			{
				stickDirection = (int)Input.GetAxis("Horizontal2");
			}
			switch (stickDirection)
			{
			case 0:
				JoypadDirection = 0;
				break;
			case -1:
				JoypadDirection = -1;
				return stickDirection;
			case 1:
				JoypadDirection = 1;
				return stickDirection;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Digital buttons. The first touch in the array that lies in LeftButton or RightButton
	/// decides, returning -1 or 1. The pressed button grows and the other shrinks by 0.05 within
	/// their limits. Returns 0 at once while gameController.DbounceSelect is set.
	/// </summary>
	public virtual int DigitalJoypadMotion()
	{
		if (gameController.DbounceSelect)
		{
			return 0;
		}
		if (Input.touchCount > 0)
		{
			Vector2 pos = default(Vector2);
			for (int i = 0; i < Input.touchCount; i++)
			{
				pos = Input.touches[i].position;
				pos.y = Screen.height - pos.y;
				if (Joypad.LeftButton.Contains(pos))
				{
					gameController.CDetDebounce = true;
					JoypadDirection = -1;
					GuiController.LeftButtonScale += 0.05f;
					if (!(GuiController.LeftButtonScale <= GuiController.MaxScaleLeftRight))
					{
						GuiController.LeftButtonScale = GuiController.MaxScaleLeftRight;
					}
					GuiController.RightButtonScale -= 0.05f;
					if (!(GuiController.RightButtonScale >= GuiController.MinScaleLeftRight))
					{
						GuiController.RightButtonScale = GuiController.MinScaleLeftRight;
					}
					return -1;
				}
				if (!Joypad.RightButton.Contains(pos))
				{
					continue;
				}
				gameController.CDetDebounce = true;
				JoypadDirection = 1;
				GuiController.RightButtonScale += 0.05f;
				if (!(GuiController.RightButtonScale <= GuiController.MaxScaleLeftRight))
				{
					GuiController.RightButtonScale = GuiController.MaxScaleLeftRight;
				}
				GuiController.LeftButtonScale -= 0.05f;
				if (!(GuiController.LeftButtonScale >= GuiController.MinScaleLeftRight))
				{
					GuiController.LeftButtonScale = GuiController.MinScaleLeftRight;
				}
				return 1;
			}
		}
		else
		{
			// Both button scales shrink only when there are no touches at all. Touches outside
			// both buttons leave the scales unchanged.
			JoypadDirection = 0;
			GuiController.LeftButtonScale -= 0.05f;
			if (!(GuiController.LeftButtonScale >= GuiController.MinScaleLeftRight))
			{
				GuiController.LeftButtonScale = GuiController.MinScaleLeftRight;
			}
			GuiController.RightButtonScale -= 0.05f;
			if (!(GuiController.RightButtonScale >= GuiController.MinScaleLeftRight))
			{
				GuiController.RightButtonScale = GuiController.MinScaleLeftRight;
			}
		}
		// Same physical-stick fallback as JoypadMotion, with the same truncation to whole
		// directions.
		if (Joypad.Connected && !ColMenu.IsPaused)
		{
			int stickDirection = (int)Input.GetAxis("Horizontal");
			if (stickDirection == 0)
			{
				stickDirection = (int)Input.GetAxis("Horizontal2");
			}
			switch (stickDirection)
			{
			case 0:
				JoypadDirection = 0;
				break;
			case -1:
				JoypadDirection = -1;
				return stickDirection;
			case 1:
				JoypadDirection = 1;
				return stickDirection;
			}
		}
		return 0;
	}

	/// <summary>
	/// One movement step. selected is tested through RuntimeServices.ToBool, and only a truthy
	/// value reads input. Every branch edits nextMovement, and the result replaces the rigidbody's
	/// velocity at the end.
	/// </summary>
	public virtual void PlayerControl(object selected)
	{
		// Captured before input, so a jetpack jump that clears the parent also skips parent
		// carrying later in this call.
		bool noParent = currentParent == null;
		lastMovement = nextMovement;
		// The ray length is 0.17 when a light object exists and 0.11 otherwise, giving the longer
		// reach for that case.
		float rayLength = ((!(lightObject == null)) ? 0.17f : 0.11f);
		if (lightObject != null)
		{
			// lightObject is on layer 0 only during the downward probes and is then put on layer
			// 2, Unity's Ignore Raycast layer, so only the grounding rays can hit it.
			lightObject.layer = 0;
		}
		int hits = 0;
		// Starts 0.05 inside the left edge and 0.1 inside the face toward gravity. With scale 1 at
		// (0, 0) and gravity -1, the origin is (-0.45, -0.4) and the ray ends at -0.51 or -0.57.
		Vector3 leftCornerOrigin = new Vector3(rigidbody.position.x - base.transform.localScale.x / 2f + 0.05f, rigidbody.position.y + gravityDirection * (0.5f * base.transform.localScale.y - 0.1f), 0f);
		float verticalSpeed = rigidbody.velocity.y;
		if (Physics.Raycast(leftCornerOrigin, gravityDirection * base.transform.up, rayLength))
		{
			// A hit counts only if the body is not moving away from the surface faster than 5 (7
			// for the other probes). A rising jump therefore does not register as grounded.
			if (!(gravityDirection >= 0f) && !(verticalSpeed > 5f))
			{
				hits++;
			}
			else if (!(gravityDirection <= 0f) && !(verticalSpeed < -5f))
			{
				hits++;
			}
		}
		Vector3 edgeOrigin;
		if (hits <= 0)
		{
			// The right corner is probed only when the left corner missed.
			edgeOrigin = new Vector3(rigidbody.position.x + base.transform.localScale.x / 2f - 0.05f, rigidbody.position.y + gravityDirection * (0.5f * base.transform.localScale.y - 0.1f), 0f);
			if (Physics.Raycast(edgeOrigin, gravityDirection * base.transform.up, rayLength))
			{
				if (!(gravityDirection >= 0f) && !(verticalSpeed > 7f))
				{
					hits++;
				}
				else if (!(gravityDirection <= 0f) && !(verticalSpeed < -7f))
				{
					hits++;
				}
			}
		}
		int probesPerUnit = 3;
		Vector3 probeOrigin;
		if (hits <= 0)
		{
			// Interior probes every third of a unit: width 1 gives offsets 1/3 and 2/3 from the
			// left edge, and width 2 gives five probes.
			for (int i = 1; i < base.transform.localScale.x * probesPerUnit; i++)
			{
				probeOrigin = new Vector3(rigidbody.position.x - base.transform.localScale.x / 2f + (i + 0f) / probesPerUnit, rigidbody.position.y + gravityDirection * (0.5f * base.transform.localScale.y - 0.1f), 0f);
				if (Physics.Raycast(probeOrigin, gravityDirection * base.transform.up, rayLength))
				{
					if (!(gravityDirection >= 0f) && !(verticalSpeed > 7f))
					{
						hits++;
					}
					else if (!(gravityDirection <= 0f) && !(verticalSpeed < -7f))
					{
						hits++;
					}
				}
			}
		}
		if (lightObject != null)
		{
			lightObject.layer = 2;
		}
		if (hits > 0)
		{
			grounded = true;
			jumping = false;
		}
		else
		{
			grounded = false;
		}
		if (grounded)
		{
			canJumpAgain = true;
			nextMovement.y = 0f;
			// On the ground, vertical speed follows the parent's vertical speed unless both this
			// character and the parent are unParentable.
			if (!noParent && (!unParentable || !currentParentPS.unParentable))
			{
				nextMovement.y = currentParent.rigidbody.velocity.y;
			}
		}
		else
		{
			// In the air, one gravity step is added and the speed is clamped to 25 toward gravity.
			// With a step of 2 and a speed of -24, the result is -26, clamped to -25. Speed away
			// from gravity is not clamped here.
			nextMovement.y = verticalSpeed + globalGravity * gravityDirection;
			if (gravityDirection == -1f && !(nextMovement.y >= -25f))
			{
				nextMovement = new Vector3(nextMovement.x, -25f, nextMovement.z);
			}
			if (gravityDirection == 1f && !(nextMovement.y <= 25f))
			{
				nextMovement = new Vector3(nextMovement.x, 25f, nextMovement.z);
			}
		}
		if (shouldBounce && headColiders == 0)
		{
			ach.achievementTicker(AchievementManager.PART_OF_THE_PROBLEM);
			// The bounce launches away from gravity: with gravityDirection -1 the speed becomes
			// +bounceStrength.
			nextMovement.y = -bounceStrength * gravityDirection;
			jumping = false;
			canJump = false;
			squ.jumpStretch(squashAmount, -1f);
			shouldBounce = false;
			grounded = false;
		}
		if (inWater)
		{
			if (canSwim)
			{
				nextMovement += waterForce;
			}
			else if (!grounded)
			{
				// A non-swimmer off the ground sinks at a fixed 14 gravity steps instead of
				// accelerating.
				nextMovement.y = globalGravity * 14f * gravityDirection;
			}
		}
		if (jetPack)
		{
			// Jetpack particles are switched off on every call and switched back on only while
			// jump is held this call.
			jetpackParticles.particleEmitter.emit = false;
			jetpack2Particles.particleEmitter.emit = false;
		}
		if (RuntimeServices.ToBool(selected))
		{
			isSelected = true;
			gameCam.targetCamSize = zoomSize;
			if (marker == null)
			{
				marker = GameObject.Find("PlayerMarker(Clone)");
			}
			// Keeps the marker above the mesh top, with 0.5 divided by the body's y scale because
			// the offset is in local space, and at z -20.
			marker.transform.localPosition = new Vector3(0f, visibleMesh.transform.localPosition.y + visibleMesh.transform.localScale.y / 2f + 0.5f / base.transform.localScale.y, -20f);
			gameController.CDetDebounce = false;
			float padInput = ((!Joypad.TouchControlOption) ? JoypadMotion() : DigitalJoypadMotion());
			if (padInput == 0f)
			{
				intendedMovement.x = 0f;
			}
			else
			{
				// Reversing direction restarts from a single step instead of decelerating; holding
				// the same direction accumulates. With acceleration 2 and input 1, speed goes 2,
				// 4, 6 up to 20. Input -0.5 while at 20 gives -1.
				if (!(padInput >= 0f) && intendedMovement.x > 0f || !(padInput <= 0f) && !(intendedMovement.x >= 0f))
				{
					intendedMovement.x = padInput * moveAcceleration;
				}
				else
				{
					intendedMovement.x += padInput * moveAcceleration;
				}
				if (!(intendedMovement.x <= moveSpeed))
				{
					intendedMovement.x = moveSpeed;
				}
				else if (!(intendedMovement.x >= 0f - moveSpeed))
				{
					intendedMovement.x = 0f - moveSpeed;
				}
			}
			nextMovement.x = intendedMovement.x;
			if (GetJumpButton())
			{
				if (jetPack)
				{
					jumping = true;
					jumpUp = true;
					if (currentPlatform != null)
					{
						// Jetpack takeoff from a rising platform first sets vertical speed to six
						// times the platform's rise. The character then detaches from the platform
						// and the parent and adds jumpStrength away from gravity on every held
						// call.
						float platformRise = ((!(currentPlatform.rigidbody == null)) ? currentPlatform.rigidbody.velocity.y : 0f);
						if (platformRise > 0f)
						{
							nextMovement.y = platformRise * 6f;
						}
					}
					currentPlatform = null;
					currentParent = null;
					currentParentPS = null;
					noParent = true;
					nextMovement.y -= jumpStrength * gravityDirection;
					jetpackParticles.particleEmitter.emit = true;
					jetpack2Particles.particleEmitter.emit = true;
				}
				else
				{
					if (grounded)
					{
						// A ground jump needs the button to have been released since the last jump
						// and nothing touching headSense.
						if (canJump && headColiders == 0)
						{
							jumping = true;
							canJump = false;
							nextMovement.y = 0f - jumpStrength * gravityDirection;
							jumpSound.audio.pitch = soundPitch;
							jumpSound.audio.Play();
							ach.achievementTicker(AchievementManager.ON_THE_HOP);
							ach.achievementTicker(AchievementManager.EXPERIENCED_JUMPER);
							ach.achievementTicker(AchievementManager.MARIO);
							jumpUp = true;
							squ.jumpStretch(squashAmount, gravityDirection);
						}
					}
					else if (doubleJump && canJumpAgain && canJump && headColiders == 0)
					{
						jumpUp = true;
						jumpSound.audio.pitch = soundPitch + 1f;
						jumpSound.audio.Play();
						nextMovement.y = -jumpStrength * gravityDirection;
						squ.jumpStretch(squashAmount, gravityDirection);
						canJumpAgain = false;
					}
					// A swimmer in water gets full jump speed on every held call, whether grounded
					// or not.
					if (inWater && canSwim)
					{
						nextMovement.y = -jumpStrength * gravityDirection;
						jumping = true;
						canJump = false;
					}
				}
			}
			else
			{
				// Releasing jump gives variable height. jumpUp ends once motion turns toward
				// gravity. While rising below 85% of jumpStrength, speed is scaled by jumpFalloff.
				// With a strength of 40, a rise of 30 (below 34) becomes 25.5.
				canJump = true;
				if (!inWater && jumpUp)
				{
					if (!(gravityDirection >= 0f) && !(nextMovement.y >= 0f))
					{
						jumpUp = false;
					}
					else if (!(gravityDirection <= 0f) && !(nextMovement.y <= 0f))
					{
						jumpUp = false;
					}
					if (!(gravityDirection >= 0f))
					{
						if (!(nextMovement.y <= 0f) && !(nextMovement.y >= jumpStrength * 0.85f) && jumping)
						{
							nextMovement = new Vector3(nextMovement.x, nextMovement.y * jumpFalloff, nextMovement.z);
						}
					}
					else if (!(nextMovement.y >= 0f) && !(0f - nextMovement.y >= jumpStrength * 0.85f) && jumping)
					{
						nextMovement = new Vector3(nextMovement.x, nextMovement.y * jumpFalloff, nextMovement.z);
					}
				}
			}
		}
		else
		{
			isSelected = false;
			// An unselected character gets no horizontal input, but intendedMovement keeps its
			// value for the next selection.
			nextMovement.x = 0f;
		}
		hits = 0;
		// Right-side probes run from 0.01 above the bottom face, then 0.01 below the top, then
		// every third of a unit. They reach half the width plus 0.1 and block only rightward
		// motion.
		probeOrigin = new Vector3(rigidbody.position.x, rigidbody.position.y - base.transform.localScale.y / 2f + 0.01f, 0f);
		if (Physics.Raycast(probeOrigin, base.transform.right, base.transform.localScale.x / 2f + 0.1f) && !(nextMovement.x <= 0f))
		{
			hits++;
		}
		edgeOrigin = new Vector3(rigidbody.position.x, rigidbody.position.y + base.transform.localScale.y / 2f - 0.01f, 0f);
		if (hits == 0 && Physics.Raycast(edgeOrigin, base.transform.right, base.transform.localScale.x / 2f + 0.1f) && !(nextMovement.x <= 0f))
		{
			hits++;
		}
		if (hits == 0)
		{
			for (int j = 1; j < base.transform.localScale.y * probesPerUnit; j++)
			{
				probeOrigin = new Vector3(rigidbody.position.x, rigidbody.position.y - base.transform.localScale.y / 2f + (j + 0f) / probesPerUnit, 0f);
				if (Physics.Raycast(probeOrigin, base.transform.right, base.transform.localScale.x / 2f + 0.1f) && !(nextMovement.x <= 0f))
				{
					hits++;
				}
				if (hits > 0)
				{
					break;
				}
			}
		}
		if (hits > 0)
		{
			nextMovement.x = 0f;
		}
		else
		{
			// An unblocked side check adds the water current's horizontal part.
			nextMovement.x += waterForce.x;
		}
		hits = 0;
		probeOrigin = new Vector3(rigidbody.position.x, rigidbody.position.y - base.transform.localScale.y / 2f + 0.01f, 0f);
		// The left side mirrors the right-side probes and blocks only leftward motion.
		if (Physics.Raycast(probeOrigin, -base.transform.right, base.transform.localScale.x / 2f + 0.1f) && !(nextMovement.x >= 0f))
		{
			hits++;
		}
		edgeOrigin = new Vector3(rigidbody.position.x, rigidbody.position.y + base.transform.localScale.y / 2f - 0.01f, 0f);
		if (hits == 0 && Physics.Raycast(edgeOrigin, -base.transform.right, base.transform.localScale.x / 2f + 0.1f) && !(nextMovement.x >= 0f))
		{
			hits++;
		}
		if (hits == 0)
		{
			// This uses 3 where the right-side loop uses probesPerUnit. Both are three probes per
			// unit of height.
			for (int k = 1; k < base.transform.localScale.y * 3f; k++)
			{
				probeOrigin = new Vector3(rigidbody.position.x, rigidbody.position.y - base.transform.localScale.y / 2f + (k + 0f) / probesPerUnit, 0f);
				if (Physics.Raycast(probeOrigin, -base.transform.right, base.transform.localScale.x / 2f + 0.1f) && !(nextMovement.x >= 0f))
				{
					hits++;
				}
				if (hits > 0)
				{
					break;
				}
			}
		}
		if (hits > 0)
		{
			nextMovement.x = 0f;
		}
		else
		{
			nextMovement.x += waterForce.x;
		}
		if (!noParent)
		{
			// A character carried by an unParentable parent, or one that is itself unParentable,
			// gets only 75% of the parent's horizontal speed.
			if (unParentable || currentParentPS.unParentable == true)
			{
				nextMovement = new Vector3(nextMovement.x + currentParent.rigidbody.velocity.x * 0.75f, nextMovement.y, nextMovement.z);
			}
			else
			{
				nextMovement = new Vector3(nextMovement.x + currentParent.rigidbody.velocity.x, nextMovement.y, nextMovement.z);
			}
			// An unselected character on a jetpacking parent takes the parent's vertical speed
			// outright.
			if (currentParentPS.jetPack && !isSelected)
			{
				nextMovement = new Vector3(nextMovement.x, currentParent.rigidbody.velocity.y, nextMovement.z);
			}
		}
		if (currentPlatform != null)
		{
			float platformSpeedX = 0f;
			float platformSpeedY = 0f;
			if (currentPlatform.rigidbody != null)
			{
				platformSpeedX = currentPlatform.rigidbody.velocity.x;
				platformSpeedY = currentPlatform.rigidbody.velocity.y;
			}
			// Platform horizontal speed is always added. Vertical speed is added only when the
			// platform moves in the gravity direction, for example descending under gravity -1.
			if (!(gravityDirection <= 0f) && platformSpeedY > 0f || !(gravityDirection >= 0f) && !(platformSpeedY >= 0f))
			{
				nextMovement = new Vector3(nextMovement.x + platformSpeedX, nextMovement.y + platformSpeedY, nextMovement.z);
			}
			else
			{
				nextMovement = new Vector3(nextMovement.x + platformSpeedX, nextMovement.y, nextMovement.z);
			}
		}
		// With vertCap 0.05, a vertical speed of 0.03 is written as 0.
		if (!(nextMovement.y <= 0f - vertCap) && !(nextMovement.y >= vertCap))
		{
			nextMovement = new Vector3(nextMovement.x, 0f, nextMovement.z);
		}
		rigidbody.velocity = nextMovement;
		// Direction follows the final velocity. Zero velocity resets it only when no finger is
		// down.
		if (rigidbody.velocity.x < 0f)
		{
			JoypadDirection = -1;
		}
		else if (rigidbody.velocity.x > 0f)
		{
			JoypadDirection = 1;
		}
		else if (Input.touchCount == 0)
		{
			JoypadDirection = 0;
		}
	}

	/// <summary>
	/// Sets red, green and blue to 1 one channel at a time, keeping the mesh's alpha. A blank
	/// character's colour zone also becomes fully transparent.
	/// </summary>
	public virtual void lightUp()
	{
		Color color = visibleMesh.renderer.material.color;
		color.r = 1f;
		visibleMesh.renderer.material.color = color;
		Color color2 = visibleMesh.renderer.material.color;
		color2.g = 1f;
		visibleMesh.renderer.material.color = color2;
		Color color3 = visibleMesh.renderer.material.color;
		color3.b = 1f;
		visibleMesh.renderer.material.color = color3;
		if (blank)
		{
			Color color4 = colorZone.renderer.material.color;
			color4.a = 0f;
			colorZone.renderer.material.color = color4;
		}
	}

	/// <summary>
	/// Restores characterColor, including its alpha. A blank character's colour zone returns to
	/// half alpha.
	/// </summary>
	public virtual void darkDown()
	{
		if (!blank)
		{
			visibleMesh.renderer.material.color = characterColor;
		}
		else
		{
			visibleMesh.renderer.material.color = characterColor;
			Color color = colorZone.renderer.material.color;
			color.a = 0.5f;
			colorZone.renderer.material.color = color;
		}
	}

	/// <summary>
	/// Hides this object's own renderer. The visible mesh is the separate child built in Awake.
	/// </summary>
	public virtual void Main()
	{
		renderer.enabled = false;
	}
}
