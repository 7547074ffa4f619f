/*
 * Drives a 2D side-scrolling player character from button input. Update samples each named button
 * into a four-phase state with a time-since-edge counter. FixedUpdate then probes walls and ground
 * with short raycasts, turns the sampled input into jump, walk, slash and roll actions, folds one
 * signed horizontal speed into the rigidbody velocity, and picks an animator trigger. Coroutines
 * run the timed actions (held jump, rolled jump, slash combo, damage knockback), and each
 * coroutine's handle field also serves as an "in progress" flag that other code checks. Shared
 * flags such as IsNotControlable, IsRolling, IsHangingWall and IsCrouching link these pieces, so
 * the order of steps inside FixedUpdate matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Number of steps in the slash combo. doSlash wraps m_AttackType back to 0 at this value, so
    /// ATTACK_SEC and ATTACK_STATE must each hold this many entries.
    /// </summary>
    const int ATTACK_NUM = 3;

    private enum CharacterState
    {
        NEAUTRAL = 0,
        WALK,
        RUN,
        RUNNING_JUMP,
        JUMP_UP,
        FALL,
        ROLL,
        WALL,
        SLASH_A,
        SLASH_B,
        SLASH_C,
        CROUCH,
        DAMAGE
    }

    /// <summary>
    /// Animator trigger name for each state. Every enum value needs an entry, or setState throws
    /// KeyNotFoundException when that state is requested.
    /// </summary>
    private readonly Dictionary<CharacterState, string> DIC_STATE = new Dictionary<CharacterState, string>()
    {
        { CharacterState.NEAUTRAL, "tNeautral" },
        { CharacterState.WALK, "tWalk" },
        { CharacterState.RUN, "tRun" },
        { CharacterState.RUNNING_JUMP, "tRunningJump" },
        { CharacterState.JUMP_UP, "tJump" },
        { CharacterState.FALL, "tFall" },
        { CharacterState.ROLL, "tRolling" },
        { CharacterState.WALL, "tWall" },
        { CharacterState.SLASH_A, "tSlashA" },
        { CharacterState.SLASH_B, "tSlashB" },
        { CharacterState.SLASH_C, "tSlashC" },
        { CharacterState.CROUCH, "tCrouch" },
        { CharacterState.DAMAGE, "tDamage" },
    };

    /// <summary>
    /// Seconds a wall jump forces its velocity. doDamage also uses it as the blink half-period.
    /// </summary>
    private const float WALL_JUMP_UNCONTROL_COUNT = 0.05f;
    /// <summary>
    /// Seconds a jump out of a crouch forces its velocity before control returns.
    /// </summary>
    private const float ROLL_JUMP_UNCONTROL_COUNT = 0.2f;
    /// <summary>
    /// Window in seconds for two checks: Jump is still accepted this long after the last grounded
    /// step, and a held Jump press still counts if it is younger than this. At 60 Hz this is about
    /// four frames.
    /// </summary>
    private const float JUMP_INPUT_COUNT = 0.0667f;

    /// <summary>
    /// Duration in seconds of each combo step, indexed by m_AttackType. The third step lasts twice
    /// as long as the first two.
    /// </summary>
    private readonly float[] ATTACK_SEC = new float[] { 0.3f, 0.3f, 0.6f };
    private readonly CharacterState[] ATTACK_STATE = new CharacterState[] { CharacterState.SLASH_A, CharacterState.SLASH_B, CharacterState.SLASH_C };

    private SpriteRenderer m_spriteRenderer;
    private Rigidbody2D m_rigitbody;
    private Animator m_animator;
    private BoxCollider2D m_boxCollider;

    /// <summary>
    /// Speed cap for walking. When not running, a higher speed is decayed back down to it.
    /// </summary>
    public float m_WalkLimit = 0.75f;
    public float m_RunLimit = 1.5f;
    public float m_RollJumpLimit = 3.0f;
    public float m_WallDownSpeed = 1.15f;
    public float m_JumpForce = 3.0f;
    public float m_WalkingAccel = 1.0f;
    /// <summary>
    /// Decay rate per second. A speed v loses friction*v*deltaTime each step.
    /// </summary>
    public float m_friction = 32.0f;
    /// <summary>
    /// Longest time in seconds that holding Jump keeps resetting the upward velocity.
    /// </summary>
    public float m_jumpSec = 0.1f;
    public Color m_fooColor = Color.white;
    public Color m_doColor = Color.white;

    private CharacterState m_State = CharacterState.NEAUTRAL;

    private Coroutine m_DamageCoroutine = null;
    private Coroutine m_wallCoroutine = null;
    private Coroutine m_rollingCoroutine = null;
    private Coroutine m_AttackCoroutine = null;
    private Coroutine m_JumpCoroutine = null;

    /// <summary>
    /// Signed horizontal speed, with positive meaning right. FixedUpdate writes it into velocity.x
    /// unless the character is facing a wall or hanging on one.
    /// </summary>
    private float m_curMovingSpeed = 0.0f;

    /// <summary>
    /// -1 means no combo is running. doSlash increments the value before using it, so the first
    /// slash uses index 0.
    /// </summary>
    private int m_AttackType = -1;

    /// <summary>
    /// Seconds since any downward ray last found ground. It only grows while airborne and is
    /// checked by Jump for late presses.
    /// </summary>
    private float m_takeOffCount = 0.0f;

    private bool IsDamageMove { get; set; }
    /// <summary>
    /// True when the input does not push toward the facing side, including when it pushes the
    /// opposite way. Example: facing right with InputMoveDirection -1 gives true.
    /// </summary>
    private bool IsStop { get { return (InputMoveDirection <= 0 && IsDirectionRight) || (InputMoveDirection >= 0 && !IsDirectionRight); } }
    private bool IsRunning { get; set; }
    private bool IsRolling { get; set; }
    public bool IsDirectionRight { get; private set; }
    public bool IsOnTheGround { get; private set; }
    /// <summary>
    /// +1 when a wall is detected on the left, -1 when one is detected on the right, 0 for none.
    /// CollisionGround rebuilds it every physics step.
    /// </summary>
    private int OnTheWallSide { get; set; }

    private bool IsNotControlable { get; set; }
    private bool IsCrouching { get; set; }

    /// <summary>
    /// True only when the detected wall is on the side the character faces.
    /// </summary>
    private bool IsOnTheWall { get { return (IsDirectionRight && OnTheWallSide < 0) || (!IsDirectionRight && OnTheWallSide > 0); } }

    private bool IsPressedJumpAfterTakeOff { get; set; }

    private bool IsHangingWall { get; set; }

    /// <summary>
    /// Phase of each button, keyed by the Input Manager button name.
    /// </summary>
    Dictionary<string, InputCheck> m_dicInput;

    /// <summary>
    /// Seconds since each button's last press or release edge, measured in unscaled time.
    /// </summary>
    Dictionary<string, float> m_dicCount;

    enum InputCheck
    {
        INPUT_PRESS_NOW=0,
        INPUT_PRESSED,
        INPUT_RELEASE_NOW,
        INPUT_RELEASED
    }

    /// <summary>
    /// Raw horizontal axis truncated to an int, so -1, 0 or 1.
    /// </summary>
    int m_InputMoveState = 0;

    private int InputMoveDirection { get; set; }

    private float XDirectionVec { get { return IsDirectionRight ? 1.0f : -1.0f; } }

    int m_updateCount;

    /// <summary>
    /// Last rolling sound source, kept so Roll does not start a new sound while this one is still
    /// playing.
    /// </summary>
    private AudioSource RollSound;

    // Use this for initialization
    void Awake()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_rigitbody = gameObject.GetComponent<Rigidbody2D>();
        m_animator = gameObject.GetComponent<Animator>();
        m_boxCollider = gameObject.GetComponent<BoxCollider2D>();
        IsDirectionRight = true;
        IsDamageMove = false;
        IsRunning = false;
        IsRolling = false;
        IsNotControlable = false;
        IsCrouching = false;

        InputMoveDirection = 0;

        m_curMovingSpeed = 0.0f;

        m_State = CharacterState.NEAUTRAL;

        m_JumpCoroutine = null;
        m_wallCoroutine = null;
        m_rollingCoroutine = null;
        m_DamageCoroutine = null;
        m_AttackCoroutine = null;

        m_AttackType = -1;

        // Only the four buttons added here are sampled by setPadInput. m_dicCount must hold the
        // same keys, or the += in setPadInput throws.
        m_dicInput = new Dictionary<string, InputCheck>();
        m_dicInput["Dush"] = InputCheck.INPUT_RELEASED;
        m_dicInput["Jump"] = InputCheck.INPUT_RELEASED;
        m_dicInput["Attack"] = InputCheck.INPUT_RELEASED;
        m_dicInput["Rolling"] = InputCheck.INPUT_RELEASED;

        m_dicCount = new Dictionary<string, float>();
        m_dicCount["Dush"] = 0.0f;
        m_dicCount["Jump"] = 0.0f;
        m_dicCount["Attack"] = 0.0f;
        m_dicCount["Rolling"] = 0.0f;

        m_InputMoveState = 0;
    }

    /// <summary>
    /// Input is sampled every rendered frame but consumed in FixedUpdate. A press edge can
    /// therefore be overwritten by PRESSED before a physics step sees it, and doPadAction's age
    /// checks cover that case.
    /// </summary>
    private void Update()
    {
        m_updateCount++;
        setPadInput();
    }

    private void FixedUpdate()
    {
        // The ground and wall probe runs first so the actions and transitions below see this
        // step's contacts.
        CollisionGround();

        doPadAction();

        if (!IsNotControlable)
        {
            // Holding roll while airborne against the faced wall turns into hanging. Holding roll
            // on the ground turns into crouching. Leaving the wall or the ground clears the
            // matching flag.
            if (IsOnTheWall)
            {
                if (IsRolling && !IsHangingWall&&!IsOnTheGround)
                {
                    IsHangingWall = true;
                    IsRunning = false;
                    IsRolling = false;
                    m_curMovingSpeed = 0.0f;
                }
            }
            else
            {
                IsHangingWall = false;
            }
            if (IsOnTheGround)
            {
                if (IsRolling && !IsCrouching)
                {
                    IsCrouching = true;
                    IsRunning = false;
                    IsRolling = false;
                    m_curMovingSpeed = 0.0f;
                }
            }
            else
            {
                IsCrouching = false;
            }
        }

        var vec = m_rigitbody.velocity;
        // While hanging, gravity is off and the character slides down at the fixed speed
        // m_WallDownSpeed.
        if (IsHangingWall)
        {
            m_rigitbody.gravityScale = 0;
            vec.y = -m_WallDownSpeed;
        }
        else
        {
            m_rigitbody.gravityScale = 1;
            if (!IsOnTheWall)
            {
                if (IsNotControlable)
                {
                    // During a rolled jump or knockback, the speed is only clamped to
                    // ±m_RollJumpLimit, with no friction applied.
                    m_curMovingSpeed = Mathf.Clamp(m_curMovingSpeed, -m_RollJumpLimit, m_RollJumpLimit);
                }
                else
                {
                    if (IsRunning)
                    {
                        // Above the cap, friction decays the speed, and once it falls below the
                        // cap it is set to exactly the cap toward the facing side. Example: 2.0
                        // with friction 32 and dt 0.02 gives 2.0-1.28=0.72, which is below 1.5, so
                        // the speed becomes 1.5.
                        if (Mathf.Abs(m_curMovingSpeed) > m_RunLimit)
                        {
                            m_curMovingSpeed -= m_friction * m_curMovingSpeed * Time.deltaTime;
                            if (Mathf.Abs(m_curMovingSpeed) < m_RunLimit)
                            {
                                m_curMovingSpeed = m_RunLimit * XDirectionVec;
                            }
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(m_curMovingSpeed) > m_WalkLimit)
                        {
                            m_curMovingSpeed -= m_friction * m_curMovingSpeed * Time.deltaTime;
                            if (Mathf.Abs(m_curMovingSpeed) < m_WalkLimit)
                            {
                                m_curMovingSpeed = m_WalkLimit * XDirectionVec;
                            }
                        }
                    }
                    // Braking applies only when no rolled jump is in progress and no input pushes
                    // toward the facing side. Crouching quarters the friction, so a crouch slides
                    // farther.
                    if (m_wallCoroutine == null && IsStop)
                    {
                        if (IsOnTheGround && Mathf.Abs(m_curMovingSpeed) > 0.5f)
                        {
                            CreateWalkSmoke();
                        }
                        var friction = m_friction / (IsCrouching ? 4.0f : 1.0f);
                        m_curMovingSpeed -= friction * m_curMovingSpeed * Time.deltaTime;
                        m_curMovingSpeed = m_curMovingSpeed > 0.0f ? Mathf.Max(m_curMovingSpeed, 0.0f) : Mathf.Min(m_curMovingSpeed, 0.0f);
                    }
                }
                vec.x = m_curMovingSpeed;
            }
            else
            {
                // When facing a wall without hanging, horizontal motion is zeroed.
                m_curMovingSpeed = 0.0f;
                vec.x = 0.0f;
            }
        }
        m_rigitbody.velocity = vec;

        // Mirrors the transform to match facing: x scale -1 when facing right, +1 when facing
        // left.
        transform.localScale = IsDirectionRight ? new Vector3(-1.0f, 1.0f, 1.0f) : new Vector3(1.0f, 1.0f, 1.0f);

		// Picks the animation by priority. Damage comes first. While an attack coroutine runs,
		// doSlash sets the state itself. Otherwise ground states are chosen, then wall, roll,
		// fall, and jump states. Blur afterimages are spawned in the faster states.
		if (IsDamageMove) {
			setState (CharacterState.DAMAGE);
		} else if (m_AttackCoroutine == null) {
			if (IsOnTheGround) {
				if (IsCrouching) {
					setState (CharacterState.CROUCH);
				} else if (IsStop) {
					setState (CharacterState.NEAUTRAL);
				} else {
					if (IsRunning) {
						createFooBlur ();
						setState (CharacterState.RUN);
					} else {
						setState (CharacterState.WALK);
					}
				}
			} else {
				if (IsHangingWall) {
					CreateWallSmoke ();
					createDoBlur ();
					setState (CharacterState.WALL);
				} else {
					if (IsRolling) {
						createDoBlur ();
						setState (CharacterState.ROLL);
					} else {
						if (m_rigitbody.velocity.y < 0.0f) {
							if (IsRunning) {
								createFooBlur ();
							}
							setState (CharacterState.FALL);
						} else {
							if (IsRunning) {
								if (IsNotControlable) {
									createDoBlur ();
								} else {
									createFooBlur ();
								}
								setState (CharacterState.RUNNING_JUMP);
							} else {
								setState (CharacterState.JUMP_UP);
							}
						}
					}
				}
			}
        }
    }
    /// <summary>
    /// Spawns an afterimage at the current position that copies the current sprite, tinted with
    /// m_fooColor. It is used while running and when falling or jumping from a run.
    /// </summary>
    void createFooBlur(){
		GameObject obj = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect (EffectManager.EffectType.EFFECT_BLUR, transform.position,IsDirectionRight,false);
		BlurEffectObject blur = obj.GetComponent<BlurEffectObject> ();
		blur.SetSprite (m_spriteRenderer.sprite);
		blur.SetColor (m_fooColor,Color.black);
    }
    /// <summary>
    /// Same as createFooBlur but tinted with m_doColor. It is used for wall hanging, rolling, and a
    /// running jump while uncontrollable.
    /// </summary>
    void createDoBlur(){
		GameObject obj = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect (EffectManager.EffectType.EFFECT_BLUR, transform.position,IsDirectionRight,false);
		BlurEffectObject blur = obj.GetComponent<BlurEffectObject> ();
		blur.SetSprite (m_spriteRenderer.sprite);
		blur.SetColor (m_doColor,Color.black);
    }

    /// <summary>
    /// A contact with a negative-y normal on a non-effector collider stops JumpRoutine. Holding
    /// Jump then no longer keeps resetting the upward velocity.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        for (var i = 0; i < col.contacts.Length; i++)
        {
            if (col.contacts[i].normal.y < 0.0f && !col.contacts[i].collider.usedByEffector)
            {
                if (m_JumpCoroutine != null)
                {
                    StopCoroutine(m_JumpCoroutine);
                    m_JumpCoroutine = null;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Stops all five action coroutines and re-shows the sprite, which the damage blink may have
    /// hidden. It then clears the movement flags and speed and returns to NEAUTRAL.
    /// </summary>
    public void InitializeCoroutines()
    {
        if (m_spriteRenderer != null)
        {
            m_spriteRenderer.enabled = true;
        }
        if (m_DamageCoroutine != null)
        {
            StopCoroutine(m_DamageCoroutine);
            m_DamageCoroutine = null;
        }
        if (m_wallCoroutine != null)
        {
            StopCoroutine(m_wallCoroutine);
            m_wallCoroutine = null;
        }
        if (m_rollingCoroutine != null)
        {
            StopCoroutine(m_rollingCoroutine);
            m_rollingCoroutine = null;
        }
        if (m_AttackCoroutine != null)
        {
            StopCoroutine(m_AttackCoroutine);
            m_AttackCoroutine = null;
            m_AttackType = -1;
        }
        if (m_JumpCoroutine != null)
        {
            StopCoroutine(m_JumpCoroutine);
            m_JumpCoroutine = null;
        }
        IsRunning = false;
        IsRolling = false;
        IsCrouching = false;
        IsNotControlable = false;
        IsDamageMove = false;
        m_curMovingSpeed = 0.0f;
        setState(CharacterState.NEAUTRAL);
    }

    /// <summary>
    /// Raises the spawn point by half of the collider height minus 0.24. Example: height 0.32 gives
    /// (0.32-0.24)/2=0.04, the same as the default used when there is no collider.
    /// </summary>
    public void ResetPlayer(Vector3 pos,bool dirRight){
        var y_offset = 0.04f;
        if (m_boxCollider != null){
            y_offset = (m_boxCollider.size.y - (0.4f - 0.16f)) / 2.0f;
        }
        transform.position = pos + Vector3.up*y_offset;
        IsDirectionRight = dirRight;
        InitializeCoroutines();
    }

    /// <summary>
    /// Fires the trigger only when the state changes, so calling this every step does not restart
    /// the animation.
    /// </summary>
    private void setState(CharacterState state)
    {
        if (m_State != state)
        {
            m_State = state;
            m_animator.SetTrigger(DIC_STATE[state]);
        }
    }

    /// <summary>
    /// Casts three 0.03-long rays from each side and from the bottom, at the corners and the
    /// midpoint. Each ray starts 0.01 inside the box, so it reaches 0.02 past the edge. Walls must
    /// be non-effector colliders. Effector colliders count as ground only when the character is not
    /// rising and their top is less than 0.03 above the character's bottom.
    /// </summary>
    private void CollisionGround()
    {
        var minX = m_boxCollider.bounds.min.x;
        var minY = m_boxCollider.bounds.min.y;
        var maxX = m_boxCollider.bounds.max.x;
        var maxY = m_boxCollider.bounds.max.y;

        Vector2 offsetLeft = new Vector2(0.01f, 0.0f);
        Vector2 offsetRight = new Vector2(-0.01f, 0.0f);
        Vector2 offsetDown = new Vector2(0.0f, 0.01f);

        Vector2[] posXLeft = new Vector2[]{
            new Vector2(minX, maxY) + offsetLeft,
            new Vector2(minX, (minY + maxY) / 2.0f) + offsetLeft,
            new Vector2(minX, minY) + offsetLeft
        };

        Vector2[] posXRight = new Vector2[]{
            new Vector2(maxX, maxY) + offsetRight,
            new Vector2(maxX, (minY + maxY) / 2.0f) + offsetRight,
            new Vector2(maxX, minY) + offsetRight
        };

        Vector2[] posYDown = new Vector2[]{
            new Vector2(minX, minY) + offsetDown,
            new Vector2((minX + maxX) / 2.0f, minY) + offsetDown,
            new Vector2(maxX, minY) + offsetDown
        };

        IsOnTheGround = false;
        m_takeOffCount += Time.fixedDeltaTime;
        OnTheWallSide = 0;

        
        // Bit mask for the "Map" and "EnemyGimick" layers. Adding the two bits equals OR-ing them
        // as long as the layers differ.
        var layerMask = (1 << LayerMask.NameToLayer("Map")) + (1 << LayerMask.NameToLayer("EnemyGimick"));

        for (var i = 0; i < 3; i++)
        {
            var hitXLeft = Physics2D.Raycast(posXLeft[i], Vector2.left, 0.03f, layerMask);

            if (hitXLeft.collider != null && !hitXLeft.collider.usedByEffector)
            {
                // A hit counts only if the physics collision matrix lets this object's layer
                // collide with the hit object's layer.
                if (hitXLeft.normal.x > 0.0f && !Physics2D.GetIgnoreLayerCollision(gameObject.layer, hitXLeft.collider.gameObject.layer))
                {
                    OnTheWallSide = 1;

                }
            }

            var hitXRight = Physics2D.Raycast(posXRight[i], Vector2.right, 0.03f, layerMask);
            if (hitXRight.collider != null && !hitXRight.collider.usedByEffector)
            {
                if (hitXRight.normal.x < 0.0f && !Physics2D.GetIgnoreLayerCollision(gameObject.layer, hitXRight.collider.gameObject.layer))
                {
                    OnTheWallSide = -1;

                }
            }

            var hitYDown = Physics2D.Raycast(posYDown[i], Vector2.down, 0.03f, layerMask);
            if (hitYDown.collider != null)
            {
                if (hitYDown.normal.y > 0.0f && !Physics2D.GetIgnoreLayerCollision(gameObject.layer, hitYDown.collider.gameObject.layer))
                {
                    if (hitYDown.collider.usedByEffector)
                    {
                        if (hitYDown.collider.bounds.max.y - 0.03f < m_boxCollider.bounds.min.y)
                        {
                            if (m_rigitbody.velocity.y <= 0.0f)
                            {
                                IsOnTheGround = true;
                                m_takeOffCount = 0.0f;
                            }
                        }
                    }
                    else
                    {
                        IsOnTheGround = true;
                        m_takeOffCount = 0.0f;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Accepted within JUMP_INPUT_COUNT seconds of the last grounded step, and only when no jump is
    /// already in progress. The upward velocity is set here, and JumpRoutine extends it while Jump
    /// is held.
    /// </summary>
    public void Jump()
    {
        if (m_takeOffCount < JUMP_INPUT_COUNT && m_JumpCoroutine == null)
        {
            IsPressedJumpAfterTakeOff = false;
            PlayJumpSound();
            CreateWalkSmoke();
            var vec = m_rigitbody.velocity;
            vec.y = m_JumpForce;
            m_rigitbody.velocity = vec;
            m_JumpCoroutine = StartCoroutine(JumpRoutine());
            IsPressedJumpAfterTakeOff = false;
        }
    }

    /// <summary>
    /// For up to m_jumpSec seconds, each frame with Jump held resets the vertical velocity to
    /// m_JumpForce. The loop stops on release, or when the character lands after having left the
    /// ground. Clearing the handle at the end allows the next jump.
    /// </summary>
    private IEnumerator JumpRoutine()
    {
        var startTime = Time.time;
        var isTakeOff = false;
        while (Time.time - startTime < m_jumpSec)
        {
            if(m_dicInput["Jump"]==InputCheck.INPUT_PRESSED||m_dicInput["Jump"]==InputCheck.INPUT_PRESS_NOW)
            {
                var v = m_rigitbody.velocity;
                v.y = m_JumpForce;
                m_rigitbody.velocity = v;
            }
            else
            {
                break;
            }
            if (!IsOnTheGround)
            {
                isTakeOff = true;
            }
            else
            {
                if (isTakeOff)
                {
                    break;
                }
            }
            yield return null;
        }
        m_JumpCoroutine = null;
    }

    /// <summary>
    /// Acceleration is dir*m_WalkingAccel*deltaTime, scaled to two-thirds in the air. Facing
    /// follows the sign of the speed, not the input. Example: speed 0.3 with left input, accel 1
    /// and dt 0.02 gives 0.28, so the character still faces right.
    /// </summary>
    public void Walk(int dir, bool isRunningFlag)
    {
        InputMoveDirection = dir;
        if (!IsNotControlable)
        {
            if (InputMoveDirection != 0)
            {
                IsRunning = isRunningFlag;
                var accelRatio = IsOnTheGround ? 1.0f : 0.666f;
                m_curMovingSpeed += InputMoveDirection * m_WalkingAccel * accelRatio * Time.deltaTime;
                IsDirectionRight = m_curMovingSpeed > 0.0f;
            }
            else
            {
                // Releasing direction on the ground ends running, while in the air the running
                // flag is kept.
                if (IsOnTheGround)
                {
                    IsRunning = false;
                }
            }
        }
    }

    public void Roll()
    {
        if (!IsNotControlable)
        {
            // The roll sound starts only if no earlier roll sound is still playing and the
            // character is not hanging on a wall.
            if(RollSound==null || !RollSound.isPlaying)
            {
                if (!IsHangingWall)
                {
                    RollSound = SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_ROLLING, 1.0f);
                }
            }
            IsRolling = true;
        }
    }

    /// <summary>
    /// Releasing roll while hanging jumps off the wall, and releasing it while crouching jumps
    /// forward. The first branch clears IsCrouching and sets m_wallCoroutine, so the second branch
    /// cannot also run in the same call.
    /// </summary>
    public void RollCancel()
    {
        if (IsHangingWall && m_wallCoroutine == null)
        {
            IsNotControlable = true;
            IsCrouching = false;
            IsHangingWall = false;
            OnTheWallSide = 0;
            m_wallCoroutine = StartCoroutine(doRolledJump(true));
        }
        if (IsCrouching && m_wallCoroutine == null)
        {
            IsNotControlable = true;
            IsCrouching = false;
            IsHangingWall = false;
            IsOnTheGround = false;
            m_wallCoroutine = StartCoroutine(doRolledJump(false));
        }
        IsRolling = false;
    }

    /// <summary>
    /// A wall jump flips facing and uses full jump force, while a crouch jump uses half. Both
    /// launch at m_RollJumpLimit. The velocity is re-forced each frame for the uncontrolled period
    /// unless ground or a wall is touched. The handle stays set until the character lands or meets
    /// a faced wall, which keeps FixedUpdate from braking the carried momentum.
    /// </summary>
    IEnumerator doRolledJump(bool isWall)
    {
        PlayJumpSound();
        if (isWall)
        {
            IsDirectionRight = !IsDirectionRight;
        }
        m_curMovingSpeed = XDirectionVec * m_RollJumpLimit;
        var vec = new Vector2(m_curMovingSpeed, isWall ? m_JumpForce : m_JumpForce / 2.0f);
        m_rigitbody.velocity = vec;
        IsRunning = true;

        CreateWalkSmoke();
        yield return null;
        var startTime = Time.time;
        while (Time.time - startTime < (isWall ? WALL_JUMP_UNCONTROL_COUNT : ROLL_JUMP_UNCONTROL_COUNT))
        {
            m_rigitbody.velocity = vec;
            yield return null;
            if (IsOnTheGround || IsHangingWall || IsOnTheWall)
            {
                break;
            }
        }
        IsNotControlable = false;
        while (!IsOnTheGround && !IsOnTheWall)
        {
            yield return null;
        }
        m_wallCoroutine = null;
    }

    /// <summary>
    /// Advances the combo index, wrapping at ATTACK_NUM. It spawns a wind slash whose x speed is
    /// 3.2 in the facing direction plus half the moving speed. Example: facing right at 1.5 gives
    /// 3.2+0.75=3.95.
    /// </summary>
    IEnumerator doSlash()
    {
        m_AttackType++;
        if (m_AttackType >= ATTACK_NUM)
        {
            m_AttackType = 0;
        }

        setState(ATTACK_STATE[m_AttackType]);
        SingletonMonoBehaviour<AttackManager>.Instance.CreateAtk(
            AttackManager.AttackType.ATK_WIND_SLASH,
            transform.position,
            new Vector3(XDirectionVec * 3.2f+m_curMovingSpeed/2, 0.0f, 0.0f),
            !IsDirectionRight);
        
        CreateWalkSmoke();

        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_SWING, 1.0f);

        var startTime = Time.time;
        while (Time.time - startTime < ATTACK_SEC[m_AttackType])
        {
            yield return null;
            // During an event or pause, the chain check is skipped for that frame.
            if(SingletonMonoBehaviour<GameEventManager>.Instance.IsPlayingEvent)
            {
                continue;
            }
            if(SingletonMonoBehaviour<PauseManager>.Instance.IsGamePause){
                continue;
            }

            // A fresh Attack press before the last step chains the next step. The old coroutine
            // exits without resetting m_AttackType, so the new one continues the count.
            if(m_dicInput["Attack"]==InputCheck.INPUT_PRESS_NOW)
            if(m_AttackType < ATTACK_NUM - 1)
            {
                m_AttackCoroutine = StartCoroutine(doSlash());
                yield break;
            }
        }
        m_AttackType = -1;
        m_AttackCoroutine = null;
    }

    /// <summary>
    /// Ignored while the object is inactive or while doDamage is running, which makes a 2-second
    /// window with no further damage.
    /// </summary>
    public void Damage(int damagePoint, bool isDamagedFromRight)
    {
        if(!gameObject.activeInHierarchy){
            return;
        }
        if (m_DamageCoroutine == null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_DAMAGE, 1f);
            SingletonMonoBehaviour<GameDataManager>.Instance.AddLife(-damagePoint);
			if (SingletonMonoBehaviour<GameDataManager>.Instance.Life <= 0)//やられ演出再生
            {
				SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundManager.AudioSE.AUDIO_PLAYER_DEAD, 1.0f);
				SingletonMonoBehaviour<BGMManager>.Instance.Stop();
				InitializeCoroutines ();
				gameObject.SetActive (false);
				// At zero life, spawns death effects in 8 directions 45 degrees apart, two per
				// direction, at speeds 0.5 and 1.0.
				for (var i = 0; i < 4 * 2; i++) {
					for (var j = 0; j < 2; j++) {
						var effect = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(EffectManager.EffectType.EFFECT_DEAD, transform.position, false,false);
						var ge = effect.GetComponent<GameEffectObject> ();
						var vec = Quaternion.Euler (Vector3.forward * 45.0f * i) * Vector3.up * (j + 1) * 0.5f;
						ge.m_Velocity = vec;
					}
				}
				SingletonMonoBehaviour<GameEventManager>.Instance.PlayEvent(GameEventManager.GameEventType.EVENT_DEAD);
			} else {
				m_DamageCoroutine = StartCoroutine (doDamage (isDamagedFromRight));
			}
        }
    }

    /// <summary>
    /// Knocks the character away from the hit side while it faces the source, at velocity (±1, 2).
    /// Control returns on landing or after 0.5 seconds airborne. Blinking continues for the full 2
    /// seconds.
    /// </summary>
    private IEnumerator doDamage(bool isDamagedFromRight)
    {
        IsDamageMove = true;
        IsNotControlable = true;
        IsOnTheGround = false;
        IsDirectionRight = isDamagedFromRight;
        m_curMovingSpeed = isDamagedFromRight ? -1.0f : 1.0f;
        m_rigitbody.velocity = new Vector2(m_curMovingSpeed, 2.0f);
        yield return null;
        var startTime = Time.time;
        while (Time.time - startTime < 2.0f)
        {
            // The sprite is visible when floor(elapsed/0.05) is even. Example: 0.07 seconds gives
            // 1.4, which floors to 1, so the sprite is hidden.
            var visible = (int)(((Time.time - startTime) / WALL_JUMP_UNCONTROL_COUNT) % 2.0f) == 0;
            m_spriteRenderer.enabled = visible;
            yield return null;
            if (IsDamageMove)
            {
                if (IsOnTheGround)
                {
                    IsNotControlable = false;
                    IsDamageMove = false;
                }
                else
                {
                    if (Time.time - startTime > 0.5f)
                    {
                        IsNotControlable = false;
                        IsDamageMove = false;
                    }
                }
            }
        }

        IsNotControlable = false;
        IsDamageMove = false;
        m_spriteRenderer.enabled = true;
        m_DamageCoroutine = null;
    }

    /// <summary>
    /// Edge frames set PRESS_NOW or RELEASE_NOW and reset the counter. Steady frames set PRESSED or
    /// RELEASED and add unscaled time, so the counter always measures time since the last edge. The
    /// loop writes to m_dicInput, so it iterates a copied key list.
    /// </summary>
    void setPadInput()
    {
        var keys = new List<string>(m_dicInput.Keys);
        foreach(var key in keys)
        {
            if (Input.GetButtonDown(key))
            {
                m_dicInput[key] = InputCheck.INPUT_PRESS_NOW;
                m_dicCount[key] = 0.0f;
            }
            else if(Input.GetButtonUp(key))
            {
                m_dicInput[key] = InputCheck.INPUT_RELEASE_NOW;
                m_dicCount[key] = 0.0f;
            }
            else
            {
                if (Input.GetButton(key))
                {
                    m_dicInput[key] = InputCheck.INPUT_PRESSED;
                }
                else
                {
                    m_dicInput[key] = InputCheck.INPUT_RELEASED;
                }
                m_dicCount[key] += Time.unscaledDeltaTime;
            }
        }
        m_InputMoveState = (int)Input.GetAxisRaw("Horizontal");
    }

    void doPadAction()
    {
        // Input is skipped while an event plays, unless the game is also paused.
        if(SingletonMonoBehaviour<GameEventManager>.Instance.IsPlayingEvent && !SingletonMonoBehaviour<PauseManager>.Instance.IsGamePause)
        {
            return;
        }
        var isRunning = false;
        if (!IsCrouching)
        {
            // Running requires Dush to be held and the FLAG_GET_FUU flag to be set.
            if (m_dicInput["Dush"]==InputCheck.INPUT_PRESSED && SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU])
            {
                isRunning = true;
            }

            // A held press younger than JUMP_INPUT_COUNT still counts as a fresh press that Update
            // had already turned into PRESSED.
            if(m_dicInput["Jump"]==InputCheck.INPUT_PRESS_NOW||(m_dicInput["Jump"]==InputCheck.INPUT_PRESSED && m_dicCount["Jump"] < JUMP_INPUT_COUNT))
            {
                Jump();
            }

            Walk(m_InputMoveState, isRunning);

            // Same as the Jump check, but the press must be younger than one physics step.
            if(m_dicInput["Attack"]==InputCheck.INPUT_PRESS_NOW||(m_dicInput["Attack"]==InputCheck.INPUT_PRESSED && m_dicCount["Attack"] < Time.fixedDeltaTime))
            if(m_AttackCoroutine==null)
            {
                m_AttackCoroutine = StartCoroutine(doSlash());
            }

            if (SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO])
            {
                if(m_dicInput["Rolling"]==InputCheck.INPUT_PRESSED||m_dicInput["Rolling"]==InputCheck.INPUT_PRESS_NOW)
                {
                    Roll();
                }
                else
                {
                    RollCancel();
                }
            }
        }
        else
        {
			// While crouching, the only action is releasing roll, which jumps out of the crouch.
			if (SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO])
            {
                if (m_dicInput["Rolling"]==InputCheck.INPUT_RELEASE_NOW||m_dicInput["Rolling"]==InputCheck.INPUT_RELEASED)
				{
					RollCancel();
				}
			}
            
        }
    }

    public void CreateWalkSmoke()
    {
        // Puts smoke 0.18 below the character and 0.05 behind its facing side.
        var pos = transform.position + Vector3.down * 0.18f + (Vector3.left*(XDirectionVec))*0.05f;
        SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(EffectManager.EffectType.EFFECT_SMOKE, pos, false,true);
    }

    public void CreateWallSmoke()
    {
        // Puts smoke 0.18 below the character and 0.06 toward the faced wall.
        var pos = transform.position + Vector3.down * 0.18f + (Vector3.right * (XDirectionVec)) * 0.06f;
        SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(EffectManager.EffectType.EFFECT_SMOKE, pos, false,true);
    }


    public void PlayWalkSound()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_WALK, 1.0f);
            
    }

    public void PlayJumpSound()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_JUMP, 1.0f);
    }

}
