/*
 * Moves a third-person character through a CharacterController each physics step, turning
 * camera-relative input into a smoothed horizontal speed, a buffered jump under gravity, extra air
 * drift and roll impulses. FixedUpdate sets the order: ApplyGravity, then either a bare Move while
 * sitting or ApplyJumping and UpdateSmoothedMovementDirection, then the landing, fall and
 * terrain-edge checks. Move stores the collision flags that IsGrounded reads, so grounding
 * reflects the previous Move. Key handlers registered in Start feed jump timing, rolling, sitting
 * and walking, and jumping or sitting switches the body's IK off. The static LastDirection and
 * IsControllable are shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RootMotion.FinalIK;
using RootMotion;
using System;
using RPGBox.Beings;
using Utils;

[RequireComponent(typeof(CharacterController))]
public class LocomotionController : MonoBehaviour
{
	/// <summary>
	/// Child body that must carry both GrounderFBBIK and FullBodyBipedIK; its IK is toggled and its
	/// local pose zeroed here.
	/// </summary>
	public Transform myBody;
	Transform CameraTransform;
	Vector3 TargetDirection;

    /// <summary>
    /// Shared by every instance; SetRollDirection writes it and SmallImpulse and the repeating
    /// impulse methods push along it.
    /// </summary>
    public static Vector3 LastDirection = new Vector3();
    /// <summary>
    /// Read by IsLocked; false freezes input for every instance at once.
    /// </summary>
    public static bool IsControllable = true;
    
	/// <summary>
	/// Normalized heading used by Move; it keeps its last value when input stops, so GetDirection
	/// still reports the previous heading.
	/// </summary>
	Vector3 MoveDirection = Vector3.zero;
	public bool CanJump = true;
	public bool CanRun = false;
	public bool InSpiritMode = false;

	/// <summary>
	/// Horizontal velocity gathered while airborne; cleared each step the character is grounded.
	/// </summary>
	Vector3 InAirVelocity = Vector3.zero;
	
	public bool IsMoving;

	bool IsWalking = false;
	bool IsMovingBack = false;
	bool jumping = false;
	bool JumpingReachedApex = false;
	bool sit = false;
	public bool IsRolling { get; set;}

	float WalkTimeStart = 0.0f;
	/// <summary>
	/// -10 means no pending press, far enough back that the 0.15 s JumpTimeout window is closed at
	/// startup.
	/// </summary>
	float LastJumpButtonTime = -10.0f;
	float LastJumpTime = -1.0f;
	float LastJumpStartHeight = 0.0f;
	float LastGroundedTime = 0.0f;
	float FallStartHeight;
    
	public float WalkBackSpeed = 0.5f; 
	public float WalkSpeed = 1.0f; 
	public float RunSpeed = 2.5f; 
	float InAirControlAcceleration = 3.0f; 

	/// <summary>
	/// Downward acceleration in units per second squared; it also sets the launch speed in
	/// CalculateJumpVerticalSpeed.
	/// </summary>
	float Gravity = 20.0f;
	/// <summary>
	/// With a 0.02 s step the Lerp closes 20% of the gap to the target speed each step.
	/// </summary>
	float SpeedSmoothing = 10.0f;
	float RotateSpeed = 500.0f;
	public float JumpHeight = 0.5f;
	/// <summary>
	/// A press at t = 1.00 can start a jump on any step up to t = 1.15, and no jump may start
	/// within 0.05 s of the last one.
	/// </summary>
	float JumpRepeatTime = 0.05f;
	float JumpTimeout = 0.15f;
	float GroundedTimeout = 0.25f;

	float pushPower = 2.0f;
	public float moveSpeed = 0f;
	float verticalSpeed = 0.0f;

	/// <summary>
	/// Input after animator scaling; rewritten from input only on unlocked steps, so when locked
	/// the last values persist.
	/// </summary>
	public float v = 0.0f;
	public float h = 0.0f;

	CollisionFlags collisionFlags;
	Animator MyAnimator;

    /// <summary>
    /// Receives the height where the fall started; Awake subscribes Player.TakeFallDamage.
    /// </summary>
    public Action<float> FallLandNotification;
    public Action JumpLandNotification;
    public Action JumpApexNotification;
	public Action JumpStartNotification;

    /// <summary>
    /// Setting true disables IK and setting false enables it, so IK follows jump state without
    /// separate calls.
    /// </summary>
    private bool Jumping
    {
        get
        {
            return jumping; 
        }
        set
        {
            jumping = value;

            if (jumping)
                DisableIK();
            else
                EnableIK();
        }

    }

    /// <summary>
    /// True turns both IK components off; false turns them back on only when the grounder is
    /// disabled.
    /// </summary>
    public bool Sit
    {
        set
        {
            sit = value;

            if (!value)
            {
                if (!myBody.GetComponent<GrounderFBBIK>().enabled)
                {
                    myBody.GetComponent<GrounderFBBIK>().enabled = true;
                    myBody.GetComponent<FullBodyBipedIK>().enabled = true;
                }
            }
            else
            {
                myBody.GetComponent<GrounderFBBIK>().enabled = false;
                myBody.GetComponent<FullBodyBipedIK>().enabled = false;
            }
        }
        get
        {
            return sit;
        }
    }

    /// <summary>
    /// Removes the four handlers added in Start, which only the local player (tagged Player) runs.
    /// </summary>
    void OnDestroy()
    {
        if(tag == "Player")
        {
            GOD.InputHolder.Remove("Roll", SetRollDirection);
            GOD.InputHolder.Remove("Jump", UpdateJumpTime);
            GOD.InputHolder.Remove("Sit", ToggleSit);
            GOD.InputHolder.Remove("Walk", ToggleWalking);
        }
    }

	/// <summary>
	/// Expects Player and AnimationController on the same object; the initial heading is the
	/// object's world forward.
	/// </summary>
	void Awake()
	{
        MoveDirection = transform.TransformDirection(Vector3.forward);

        FallLandNotification += GetComponent<Player>().TakeFallDamage;
        JumpStartNotification += GetComponent<AnimationController>().SetJumping;

        MyAnimator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Runs once this component is enabled, which happens for the local player only, so remote
	/// copies add no keys.
	/// </summary>
	void Start()
	{
        // Roll and Sit fire on key release; Jump fires each held frame, Walk once a press.
        GOD.InputHolder.Add("Roll", SetRollDirection, KeyState.Up);
        GOD.InputHolder.Add("Jump", UpdateJumpTime, KeyState.Click);
        GOD.InputHolder.Add("Sit", ToggleSit, KeyState.Up);
        GOD.InputHolder.Add("Walk", ToggleWalking, KeyState.Down);
	}
	
	void FixedUpdate () 
	{
		// Gravity runs first so it can zero vertical speed on the ground before ApplyJumping sets
		// a launch speed; the other order would cancel a jump started this step before Move uses
		// it.
		ApplyGravity();

        // Sitting skips input and jumping; Move still applies gravity and any remaining speed and
        // air drift.
        if (Sit)
        {
            Move();
        }
        else
        {
            ApplyJumping();
            UpdateSmoothedMovementDirection();
        }

		// Checked after Move, so a jump ends on the first step whose movement ends grounded;
		// LastGroundedTime feeds IsGroundedWithTimeout.
		if (IsGrounded()) 
		{
			LastGroundedTime = Time.time;
			InAirVelocity = Vector3.zero;
			
			if(Jumping)
            {
				Jumping = false;

                if (JumpLandNotification != null)
                    JumpLandNotification();
            }
		}

        FallingCheck();

        TerrainLoopCheck();
	}

    /// <summary>
    /// Applies a force to any rigidbody that the character encounters.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;

        if (body == null || body.isKinematic)
        {
            return;
        }

        // Moves pointing down by more than 0.3 are skipped, so objects underfoot are not shoved.
        if (hit.moveDirection.y < -0.3f)
        {
            return;
        }

        // Only the horizontal part pushes, and it replaces the body's velocity rather than adding
        // to it.
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        body.velocity = pushDir * pushPower;
    }

    public void ApplyJumping()
    {
        if (LastJumpTime + JumpRepeatTime > Time.time)
            return;

        // The Animator "Jump" flag must be false, so a jump still playing in the animator blocks a
        // new one.
        if (IsGrounded() && CanJump && Time.time < LastJumpButtonTime + JumpTimeout && GetComponentInChildren<Animator>().GetBool("Jump") == false)
        {
            GetComponent<SoundController>().Play(PlayerSoundEffects.Jump, 0.4f);
            verticalSpeed = CalculateJumpVerticalSpeed(JumpHeight);
            StartJump();
        }
    }

    public void UpdateJumpTime()
    {
        LastJumpButtonTime = Time.time;
    }

    public void StartJump()
    {
        Jumping = true;
        // Invoked without a null check; it relies on the AnimationController subscription made in
        // Awake.
        JumpStartNotification();
        JumpingReachedApex = false;
        LastJumpTime = Time.time;
        LastJumpStartHeight = transform.position.y;
        // Consumes the buffered press so one press starts at most one jump.
        LastJumpButtonTime = -10;
    }

    public float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        // From v² = 2gh, so gravity stops the rise at targetJumpHeight: 0.5 and 20 give about
        // 4.47, and the apex is flagged roughly 0.22 s later once speed falls to 0.1.
        return Mathf.Sqrt(2 * targetJumpHeight * Gravity);
    }

    public bool IsJumping()
    {
        return Jumping;
    }

    public bool HasJumpReachedApex()
    {
        return JumpingReachedApex;
    }

	/// <summary>
	/// Places the root directly and resets the body's world rotation to identity.
	/// </summary>
	public void AugmentPosition(Vector3 pos, Quaternion rotation)
	{
        transform.position = pos;
        transform.rotation = rotation;
		myBody.rotation = Quaternion.identity;
	}

	public void UpdateSmoothedMovementDirection()
	{
		// Found once by tag and cached; AlignBody uses this cache, so it must be set here first.
		if(!CameraTransform)
		{
			CameraTransform = GameObject.FindWithTag("MainCamera").transform;
		}

		if(MyAnimator == null)
		{
			MyAnimator = GetComponentInChildren<Animator>();
		}

		bool Grounded = IsGrounded();

		Vector3 CamForward = CameraTransform.TransformDirection(Vector3.forward);
		CamForward.y = 0;
		CamForward = CamForward.normalized;
		// Turns CamForward 90° clockwise about the vertical: (0,0,1) becomes (1,0,0), the camera's
		// right on the ground plane.
		Vector3 Right = new Vector3(CamForward.z, 0, -CamForward.x); 

		if(!IsLocked())
		{
			  // Vertical is negated, so Vertical = 1 gives v = -1 and a TargetDirection along
			  // -CamForward.
			  v = -cInput.GetAxisRaw("Vertical");
			  h = cInput.GetAxisRaw("Horizontal");
        }

		// While rolling, the animator's MoveSpeed replaces one axis by its Direction code: ±1 sets
		// v, ±2 sets h, the sign giving the direction.
		if(IsRolling && (0f != MyAnimator.GetFloat("MoveSpeed")))
		{
			if(1 == MyAnimator.GetInteger("Direction")) 
			{
				v = MyAnimator.GetFloat("MoveSpeed");
			}
			else if(-1 == MyAnimator.GetInteger("Direction"))
			{
				v = -MyAnimator.GetFloat("MoveSpeed");
			}
			else if(2 == MyAnimator.GetInteger("Direction"))
			{
				h = MyAnimator.GetFloat("MoveSpeed");
			}
			else if(-2 == MyAnimator.GetInteger("Direction"))
			{
				h = -MyAnimator.GetFloat("MoveSpeed");
			}
		}
		else if(h != 0f && (0f != MyAnimator.GetFloat("MoveSpeed")))
		{
			h *= MyAnimator.GetFloat("MoveSpeed");
		}
		else if(v != 0f && (0f != MyAnimator.GetFloat("MoveSpeed")))
		{
			v *= MyAnimator.GetFloat("MoveSpeed");
		}

        #region Ambient sounds if player is walking
        // Footsteps start only when none of the three walk sounds is playing, so a new clip begins
        // after the last ends.
        if (v > 0.1f)
        {
            SoundController soundController = GetComponent<SoundController>();

            bool isSoundPlaying = soundController.IsSoundEffectPlaying(PlayerSoundEffects.WoodWalk) ||
                                        soundController.IsSoundEffectPlaying(PlayerSoundEffects.PavementWalk) ||
                                        soundController.IsSoundEffectPlaying(PlayerSoundEffects.SandWalk);

            if (!isSoundPlaying)
            {
                RaycastHit hit;

                // The surface comes from the tag of whatever lies within one unit below; unknown
                // tags fall back to pavement, and a miss plays nothing.
                if (Physics.Raycast(transform.position, Vector3.down, out hit, 1f))
                {
                    if (hit.transform.tag == "wood")
                        soundController.Play(PlayerSoundEffects.WoodWalk, 0.1f);
                    else if (hit.transform.tag == "pavement")
                        soundController.Play(PlayerSoundEffects.PavementWalk, 0.1f);
                    else if (hit.transform.tag == "sand")
                        soundController.Play(PlayerSoundEffects.SandWalk, 0.1f);
                    else
                        soundController.Play(PlayerSoundEffects.PavementWalk, 0.1f);
                }
            }
        }
        #endregion

        if (v < -0.2f)
        {
            IsMovingBack = true;
        }
        else
        {
            IsMovingBack = false;
        }

		IsMoving = Mathf.Abs (h) > 0.1f || Mathf.Abs (v) > 0.1f;
		
		TargetDirection = h * Right + v * CamForward;

        #region Character direction handling
        // With a combat target the character faces it and key-based turning is skipped.
        if (CombatController.Target != null)
        {
            CenterBody();
        }
        else
        {
            if (!IsLocked())
            {
                // Up alone faces the movement direction; the other listed combinations face the
                // flattened camera forward, and any other combination leaves facing unchanged.
                if (IsMoving && cInput.GetKey("Up") && !cInput.GetKey("Left") && !cInput.GetKey("Right"))
                {
                    AlignBody(false);
                }
                else if (IsMoving && cInput.GetKey("Up") && (cInput.GetKey("Left") || cInput.GetKey("Right")) && !cInput.GetKey("Down"))
                {
                    AlignBody(true);
                }
                else if (IsMoving && cInput.GetKey("Left") && !cInput.GetKey("Up") && !cInput.GetKey("Right") && !cInput.GetKey("Down"))
                {
                    AlignBody(true);
                }
                else if (IsMoving && cInput.GetKey("Right") && !cInput.GetKey("Up") && !cInput.GetKey("Left") && !cInput.GetKey("Down"))
                {
                    AlignBody(true);

                }
                else if (IsMoving && cInput.GetKey("Down") && !cInput.GetKey("Up") && !cInput.GetKey("Left") && !cInput.GetKey("Right"))
                {
                    AlignBody(true);
                }
            }
        }
        #endregion

        // Zero input leaves MoveDirection as it was, so the heading survives a stop.
        if (TargetDirection != Vector3.zero) 
		{
			if((moveSpeed < (WalkSpeed * 0.9f)) && (false != Grounded)) 
			{
				MoveDirection = TargetDirection.normalized;
			}
			else
			{
				MoveDirection = TargetDirection.normalized;
			}
		}
		
		float smoothingStep = SpeedSmoothing * Time.deltaTime;
        float targetSpeed = Mathf.Min(TargetDirection.magnitude, 1.0f);

        // The animator's MoveSpeed sets the pace whenever either axis is nonzero.
        if (v != 0f || h != 0f)
            targetSpeed = MyAnimator.GetFloat("MoveSpeed");
        else
            targetSpeed = 0f;
     
		// From 0 toward 1 with a 0.2 step, speed goes 0.2, 0.36, 0.49 over three steps.
		moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, smoothingStep);
		
		// Reset walk time start when we slow down
		if (moveSpeed < WalkSpeed * 0.3f) 
		{
			WalkTimeStart = Time.time;
		}

		// In air, we have less directional control
		if (!Grounded && IsMoving)
		{
			// Three units per second squared of air steering: half a second of steady input adds
			// about 1.5 units/s.
			InAirVelocity += TargetDirection.normalized * Time.deltaTime * InAirControlAcceleration;
        }


		Move();
	}
	
	/// <summary>
	/// On the ground the vertical speed is reset; in the air gravity is subtracted every step.
	/// </summary>
	public void ApplyGravity() 
	{
		// Apply gravity
		
		if (Jumping && !JumpingReachedApex && verticalSpeed <= 0.1f) 
		{
			// Furthest point in jump before character will start to fall
			JumpingReachedApex = true;

            if(JumpApexNotification != null)
                JumpApexNotification();
		}
		
		// The apex test above reads the previous step's speed, so the apex is flagged on the step
		// after speed first falls to 0.1 or less.
		if (IsGrounded())
			verticalSpeed = 0.0f;
		else
			verticalSpeed -= Gravity * Time.deltaTime;
	}

	public void Move()
	{
	    CharacterController controller = GetComponent<CharacterController>();
		// Heading times speed, plus vertical speed, plus air drift, all per second; deltaTime
		// turns them into one step's displacement.
		Vector3 movement = MoveDirection * moveSpeed + new Vector3 (0, verticalSpeed, 0) + InAirVelocity;
		collisionFlags = controller.Move( movement * Time.deltaTime);
	}

	void CenterBody()
	{
		// The look point takes the target's x and z at the character's own height, so only yaw
		// changes.
		Vector3 position = CombatController.Target.transform.position - CombatController.Target.transform.forward;
        position.Set(CombatController.Target.transform.position.x, transform.position.y, CombatController.Target.transform.position.z);

		transform.rotation = Quaternion.LookRotation((position - transform.position).normalized);

        InteriorCenter();
	}

	public void InteriorCenter()
	{
		myBody.transform.localEulerAngles = Vector3.zero;
		myBody.transform.localPosition = Vector3.zero;
    }

    public IEnumerator Dash()
    {
        // Run with StartCoroutine; the 15 check stops a dash during a dash from saving 15 as the
        // speed to restore 0.4 s later.
        if (WalkSpeed != 15f)
        {
            float originalSpeed = WalkSpeed;

            WalkSpeed = 15f;

            yield return new WaitForSeconds(0.4f);

            WalkSpeed = originalSpeed;
        }
    }
	
	public void SmallImpulse()
	{
		 // SimpleMove takes units per second and applies gravity itself.
		 GetComponent<CharacterController>().SimpleMove(LastDirection * 3f);
    }

    public void SmoothImpulse()
    {
        AnimationController animationController = GetComponent<AnimationController>();
        Animator myAnimator = GetComponentInChildren<Animator>();

        // Animator "Vertical" strictly between -0.9 and 0.9 picks a 0.5 s push at 1.5 units/s;
        // otherwise a 1 s push at 1.2, both ticking every 0.05 s.
        if (myAnimator.GetFloat("Vertical") < 0.9 && myAnimator.GetFloat("Vertical") > -0.9)
        {
            animationController.RollingStartTime = Time.time;
            // Invoked by name, so renaming either impulse method silently stops the impulses.
            InvokeRepeating("ConsistentSmoothImpulse", 0, 0.05f);
        }
        else
        {
            animationController.RollingStartTime = Time.time;
            InvokeRepeating("ConsistentSmoothImpulseActive", 0, 0.05f);
        }
    }

    void ConsistentSmoothImpulse()
    {
        // Each tick pushes along LastDirection until 0.5 s past RollingStartTime, then cancels its
        // own repetition.
        if (Time.time < GetComponent<AnimationController>().RollingStartTime + 0.5f)
        {
            GetComponent<CharacterController>().SimpleMove(LastDirection * 1.5f);
        }
        else
        {
            CancelInvoke("ConsistentSmoothImpulse");
        }
    }

    void ConsistentSmoothImpulseActive()
    {
        if (Time.time < GetComponent<AnimationController>().RollingStartTime + 1f)
        {
            GetComponent<CharacterController>().SimpleMove(LastDirection * 1.2f);
        }
        else
        {
            CancelInvoke("ConsistentSmoothImpulseActive");
        }
    }

    public void FreezePlayer()
    {
        IsControllable = false;
    }
    
    public void UnfreezePlayer()
    {
        IsControllable = true;
    }

    void FallingCheck()
    {
        Animator myanim = GetComponentInChildren<Animator>();
        
        // Uses only the controller's grounded state, not collisionFlags.
        if (GetComponent<CharacterController>().isGrounded)
        {
            if (myanim.GetBool("Falling"))
            {
                AnimatorStateInfo currentBaseState = myanim.GetCurrentAnimatorStateInfo(0);

                if (!currentBaseState.IsName("Base Layer.jump"))
                {
                    // A landing counts only outside the "Base Layer.jump" state; the handler gets
                    // the recorded start height.
                    FallLandNotification(FallStartHeight);
                    NetworkSyncAnimation.SetBool("Falling", false); // one landing, one charge
                }
            }
        }
        else
        {
            // True when ground lies within 0.5 below a point 0.2 under the character, up to 0.7
            // below its position, so small drops record no fall start.
            bool shortdistance = Physics.Raycast(new Vector3(transform.position.x, transform.position.y - 0.2f, transform.position.z), -Vector3.up, 0.5f);
        
            if (!myanim.GetBool("Falling") && !Jumping)
            {
                if (!GetComponent<AnimationController>().GetBaseState().IsName("Base Layer.jump") && !shortdistance)
                {
                    // Rewritten each airborne step until the Falling flag is set, so it holds the
                    // last height before the fall began.
                    FallStartHeight = transform.position.y;
                }
            }
        }
    }

	void TerrainLoopCheck()
	{
		if(GOD.warpHolder.IsCurrentlyInRootTown)
		{
			return;
		}

		// TerrainBorders[0] is the minimum corner and [1] the maximum, with y standing for world
		// z.
		if(Terrain.activeTerrain != null && Terrain.activeTerrains.Length == 1)
		{
            float minx = GOD.warpHolder.TerrainBorders[0].x;
            float minz = GOD.warpHolder.TerrainBorders[0].y;
            float maxx = GOD.warpHolder.TerrainBorders[1].x;
            float maxz = GOD.warpHolder.TerrainBorders[1].y;

			// Within 20 of a minimum edge the character moves to 30 inside the opposite edge: for
			// x from 0 to 1000, x = 15 becomes 970, outside the far 20-unit band so it does not
			// wrap straight back.
			if( transform.position.x <= minx + 20 || transform.position.z <= minz + 20 )
			{
				transform.position = new Vector3( (transform.position.x <= minx + 20) ? GOD.warpHolder.TerrainBorders[1].x- 30 : transform.position.x, transform.position.y, (transform.position.z <= minz + 20) ? GOD.warpHolder.TerrainBorders[1].y- 30 : transform.position.z);
				// SampleHeight is relative to the terrain, so the terrain's world y is added to
				// land on its surface.
				transform.position = new Vector3(transform.position.x, Terrain.activeTerrain.SampleHeight(transform.position)+Terrain.activeTerrain.GetPosition().y, transform.position.z);
			}

			if( transform.position.x >= maxx - 20 || transform.position.z >= maxz - 20 )
			{
				// Mirror case: on the same terrain x = 985 becomes 30.
				transform.position = new Vector3( (transform.position.x >= maxx - 20) ? GOD.warpHolder.TerrainBorders[0].x + 30 : transform.position.x, transform.position.y, (transform.position.z >= maxz - 20) ? GOD.warpHolder.TerrainBorders[0].y + 30 : transform.position.z);
				transform.position = new Vector3(transform.position.x, Terrain.activeTerrain.SampleHeight(transform.position)+Terrain.activeTerrain.GetPosition().y, transform.position.z);
			}
		}
	}

    void SetRollDirection()
    {
        if (MyAnimator.GetBool("Roll") || IsJumping() || !IsGrounded() || centralGUI.isTyping || GetComponent<Player>().IsDead)
            return;

        // When locked the roll still fires but reuses the previous LastDirection; keys are checked
        // A, D, S, W in order, and the camera vectors are not flattened.
        if (!IsLocked())
        {
            if (Input.GetKey(KeyCode.A))
                LastDirection = -GameObject.FindWithTag("MainCamera").transform.right;
            else if (Input.GetKey(KeyCode.D))
                LastDirection = GameObject.FindWithTag("MainCamera").transform.right;
            else if (Input.GetKey(KeyCode.S))
                LastDirection = -GameObject.FindWithTag("MainCamera").transform.forward;
            else if (Input.GetKey(KeyCode.W))
                LastDirection = GameObject.FindWithTag("MainCamera").transform.forward;
            else
                LastDirection = GameObject.FindWithTag("MainCamera").transform.forward;
        }

        GetComponentInChildren<Animator>().SetTrigger("Roll");
        // Stays true until ExitRoll, and meanwhile the animator drives v or h.
        IsRolling = true;
    }
    
    public void AlignBody(bool horizontal)
    {
        if (horizontal)
        {
            Vector3 CamForward = CameraTransform.TransformDirection(Vector3.forward);
            CamForward.y = 0;
            CamForward = CamForward.normalized;

            // Faces the camera's ground-plane forward; false faces TargetDirection instead.
            transform.forward = CamForward;
        }
        else
        {
            transform.forward = TargetDirection;
        }
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; the Player tag is what
    /// OnDestroy checks before removing handlers.
    /// </summary>
    public void Reset()
    {
        tag = "Player";
    }

    public void EnableIK()
    {
        myBody.GetComponent<GrounderFBBIK>().enabled = true;
        myBody.GetComponent<FullBodyBipedIK>().enabled = true;
    }

    public void DisableIK()
    {
        myBody.GetComponent<GrounderFBBIK>().enabled = false;
		myBody.GetComponent<FullBodyBipedIK>().Disable();
    }

    public void ToggleSit()
    {
        // Toggles only while grounded and standing still.
        if (IsGrounded() && !IsMoving)
            Sit = !Sit;
    }

    public void ToggleWalking()
    {
        IsWalking = !IsWalking;
        GetComponent<AnimationController>().SetWalk(IsWalking);
    }

    public float GetMoveSpeed()
    {
        return moveSpeed;
    }

    public bool IsRunning()
    {
        // True only once the smoothed speed has settled on RunSpeed.
        return Mathf.Approximately(moveSpeed, RunSpeed);
    }

    public bool IsGrounded()
    {
        return ((collisionFlags & CollisionFlags.CollidedBelow) != 0) || GetComponent<CharacterController>().isGrounded;
    }

    public void ExitRoll()
    {
        IsRolling = false;
    }

    public bool IsLanded()
    {
        RaycastHit lowerhit;
        // Colliders on any layer but Player and weapon within 0.2 units count.
        if (Physics.Raycast(transform.position, Vector3.down, out lowerhit, 0.2f, ~LayerMaskExtensions.NamesToMask("Player", "weapon").value))
        {
            return true;
        }
        return false;
    }

    public bool IsMovingBackwards()
    {
        return IsMovingBack;
    }

    public bool IsGroundedWithTimeout()
    {
        // Stays true for 0.25 s after the last grounded step.
        return LastGroundedTime + GroundedTimeout > Time.time;
    }

    public static bool IsPressingMoveKeys()
    {
        // Static so MouseLook can call it; the summed absolute axes must exceed 0.1, so 0.05 on
        // each axis is not enough.
        return (Mathf.Abs(cInput.GetAxisRaw("Vertical")) + Mathf.Abs(cInput.GetAxisRaw("Horizontal")) > 0.1f);
    }

    public Vector3 GetDirection()
    {
        return MoveDirection;
    }

    public bool IsLocked()
    {
        // Requires a Player component on the same object.
        if (GetComponent<Player>().IsDead || centralGUI.isTyping || !IsControllable)
            return true;

        return false;
    }
}
