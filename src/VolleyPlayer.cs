/*
 * Simulates one volleyball player on the court. The constructor wires up the character model, the
 * hand and body reference transforms, the animation clips and a controller brain chosen by player
 * type. Each frame, Update runs the brain, movement, the action state machine, the animation
 * manager, the effects and a passive ball-hit test, in that order. Commands such as Toque,
 * Manchete, Cortada or Block change actionState only from the states they accept; several start a
 * short Timer whose callback checks the ball's side, area and motion and dispatches a
 * PLAYER_HIT_BALL event carrying a Touch. Replay recording captures the collected bone transforms,
 * and playback interpolates between two captured frames.
 */
using jogo;
using System.Collections;
using UnityEngine;

public partial class VolleyPlayer : IReplayable
{
    #region Attributes
    //Players Attributes
    public PlayerType type;//Player type
    /// <summary>
    /// Root transform of the spawned object; position2D, GetArea and the movement code all read it,
    /// while the animated bones live under the model child.
    /// </summary>
    public Transform transform;//Player transform 
    public Animation animation;//Player animation component
    public VolleyPlayer partner;//Player partner
    /// <summary>
    /// Created in the constructor from the player type and updated first in each playing-state
    /// Update, so commands it issues take effect in that same frame.
    /// </summary>
    public IController brain;//Player brain
    /// <summary>
    /// IDLE, MOVING or MOVING_TO_POINT. Move and MoveToPoint set it, the UpdateMovement countdown
    /// returns it to IDLE, and UpdateAction reads it to pick the animation.
    /// </summary>
    public PlayerMovements movementState;//Player movement state
    /// <summary>
    /// Central state machine. Commands switch it, UpdateAction maps it to an animation, and Animate
    /// or a landing returns it to FREE. Most commands are ignored unless it holds a specific value.
    /// </summary>
    public VolleyActions actionState;//Player action state
    /// <summary>
    /// Per-frame velocity before scaling. x and z come from Move, MoveToPoint or the peixinho
    /// vector, and y from jump impulses and gravity. UpdateMovement multiplies the whole vector by
    /// atributtes.speed and Time.deltaTime.
    /// </summary>
    public Vector3 movement;//Player movement vector
    public CharacterController controller;//Player character controller
    public PlayerAtributtes atributtes;//Player atributtes
    public GameObject model;//Player model
    /// <summary>
    /// Taken from the spawn position through Court.GetSide. Serve uses it to choose the baseline,
    /// and the validators compare it with the ball's side.
    /// </summary>
    public CourtSides side;//Player side
    /// <summary>
    /// SetPartner pairs slots 0 and 1 as team 0 and slots 2 and 3 as team 1. The id is also the
    /// payload of the SNAP_BALL and SOUND_PLAYER_JUMP events.
    /// </summary>
    public int id;//Player id(unique pragmatically)
    /// <summary>
    /// Set only by SetPartner. It indexes Judge.teamTouches in PassTarget and is compared with the
    /// winning team in Cheer and FinalScreen.
    /// </summary>
    public int team;//Player team (0 or 1)
    /// <summary>
    /// Captured once at construction; WaitService teleports the player back to it.
    /// </summary>
    public Vector3 originalPosition;//Player original position

    //Ball touch references
    public Transform rightHand;//Right hand reference
    /// <summary>
    /// Found by a fixed path inside the model's bone hierarchy; if any bone on that path is
    /// renamed, Find returns null here.
    /// </summary>
    public Transform leftHand;//Left hand reference
    /// <summary>
    /// Alias of the hand dummy; cortada, largadinha and jumping-service touches snap to it
    /// according to handedness.
    /// </summary>
    public Transform rightCortadaRef;//Right spikevigger reference
    public Transform leftCortadaRef;//Left spikevigger reference
    public Transform toqueRef;//Toque reference
    public Transform mancheteRef;//Manchete reference
    public Transform rightMancheteRef;//Right manchete reference
    public Transform leftMancheteRef;//Left manchete reference
    public Transform peixinhoRef;//Peixinho reference
    /// <summary>
    /// Snap point for foot touches, under the left foot bone.
    /// </summary>
    public Transform footRef;//Toe reference
    public Transform serviceRef;//Service reference

    /// <summary>
    /// Reset to 0 by JumpingService and advanced only while actionState is JUMPING_SERVICE. At 0.7
    /// s the player starts running to the ball, and at 1 s the jump impulse is applied.
    /// </summary>
    public float jumpingServiceTimer;
    public ParticleEmitter footEmitter;//Foot particles emitter
    public ParticleEmitter fallEffect;//Final fall emitter
    /// <summary>
    /// Seconds left for a MoveToPoint run, computed as distance over atributtes.speed.
    /// UpdateMovement counts it down and stops the horizontal movement at zero.
    /// </summary>
    private float timeToReach;//Time to reach movement state
    /// <summary>
    /// Keeps the jumping-service impulse to a single application. It also stops the run toward the
    /// ball once the player has left the ground.
    /// </summary>
    private bool jumpedService;
    /// <summary>
    /// ValidateBlockHit dispatches only while this is false and sets it true afterwards. Block()
    /// without a target sets it true at once, so that block dispatches no hit.
    /// </summary>
    private bool blocked;//Can block
    /// <summary>
    /// Reset to false when a manchete starts and set true after its hit is dispatched. The manchete
    /// states call ValidateMancheteHit every frame, so this flag limits each manchete to one
    /// dispatch.
    /// </summary>
    private bool manchete;//Done manchete flag
    /// <summary>
    /// Set while in CORTADA or JUMPING_SERVICE_HIT and cleared in FREE. While it is set, a
    /// descending JUMPING player shows RIGHT_ATTACK_FALL instead of FALLING.
    /// </summary>
    private bool spike;
    //Auxiliar variables
    private Vector3 peixinhoMovementVector;//Peixinho movement aux
    /// <summary>
    /// Target given to the latest command. The validators overwrite it with the imprecise version
    /// before copying it into touch, and the action states turn the player toward it.
    /// </summary>
    private Vector3 currentActionTarget;//Target aux
    public NetworkView nv;//Network view
    /// <summary>
    /// Random value in 0..1 chosen in TestBallHit; below 0.5 the HITTED state plays BOLADA_1,
    /// otherwise BOLADA_2.
    /// </summary>
    private float hitAnimationSort; //AnimationMicroVariation
    /// <summary>
    /// Chosen in Cheer; it selects between the two cheer clips and also between the two sad clips,
    /// with the same 0.5 threshold.
    /// </summary>
    private float cheerAnimationSort; //AnimationMicroVariation
    private float finalScreenAnimationSort; //FinalScreenAnimationMicroVariation
    /// <summary>
    /// A single Touch instance is reused by most hit dispatches in this class. Any field a dispatch
    /// does not set keeps the value written by an earlier dispatch, for example the height written
    /// by TestBallHit, JumpingServiceHit or ValidateLargadinhaHit.
    /// </summary>
    private Touch touch;//VIRTUAL TOUCH
    /// <summary>
    /// Ball landing target captured by MancheteBaixa; the MANCHETE_BAIXA state turns the player
    /// toward it.
    /// </summary>
    private Vector3 lowMancheteTarget;


    //Animations
    public GenericKey<VolleyAnimations> animationKey;
    public AnimationManager<VolleyAnimations> animationManager;

    //Largadinha auxiliar
    public float largadinhaPower;
    /// <summary>
    /// Found under the child named powerBar and deactivated, together with its children, during
    /// construction.
    /// </summary>
    public LoadingBar powerBar;
    //Vector3 e Quaternion por osso
    // Armazenam o frame da animacao (posição em Vector3 e rotação em Quaternion)
    // Neste jogo isso serve para a repeticao da partida (Replay).
    private Vector3[] bonePos;
    /// <summary>
    /// Buffers reused by every ReplayREC call and indexed like allBones. rd ends up referencing
    /// these same arrays.
    /// </summary>
    private Quaternion[] boneRot;
    // Armazena o transform de todos os ossos do player
    // (Usado tanto na repeticao da partida (Replay), quanto no calculo de carga das bolas para a direção)
    private Transform[] allBones;
    /// <summary>
    /// Created once in the constructor; ReplayREC refills it and returns this same object on every
    /// call.
    /// </summary>
    private VolleyPlayerReplayData rd;


    #endregion

    //Construction
    public VolleyPlayer(GameObject p_object, PlayerType p_type, Characters p_character, int p_slotId, AnimationClip[] p_animations)
    {
        // Requires p_object to have a CharacterController, a child named after the lower-cased
        // character holding the model, and children named powerBar, footEmitter and fallEffect.
        // Game.ball must already exist, because its collider is used below.
        transform = p_object.transform;
        type = p_type;
        // Component looked up by its type name string and cast; if the object has none, the cast
        // yields null and later Move calls fail.
        controller = (CharacterController)p_object.GetComponent("CharacterController");
        atributtes = new PlayerAtributtes(p_character);
        // Side is fixed at spawn. Serve later moves the player to that side's baseline but never
        // recomputes it.
        side = Court.GetSide(transform.position);
        originalPosition = transform.position;
        id = p_slotId;
        // The model child name is the character enum's name in lower case, the same string later
        // used as the root of every bone path.
        model = transform.Find(p_character.ToString().ToLower()).gameObject;
        animation = model.animation;
        nv = model.networkView;
        powerBar = (LoadingBar)p_object.transform.Find("powerBar").GetComponent(typeof(LoadingBar));
        // Kept hidden from the start; nothing in this class shows it again.
        powerBar.gameObject.SetActiveRecursively(false);
        touch = new Touch();
        spike = false;
        lowMancheteTarget = Vector3.zero;
        // Girl characters get a 10% larger model, and InitializeAnimations picks the girl-suffixed
        // clips for them.
        if (atributtes.girl)
        {
            model.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        }
        //Creating animations mapping      
        animationKey = new GenericKey<VolleyAnimations>();

        // Sized by the number of supplied clips; the key lets the manager follow whatever
        // UpdateAction writes.
        animationManager = new AnimationManager<VolleyAnimations>(p_animations.Length, animation, animationKey);
		
		// Armazena os ossos dos players uma única vez, no inicio da partida,
		// para não repetir a busca a cada frame da animaçao de repetiçao (Replay)
		{
			// The bone list is built once here, so replay recording and playback reuse the same
			// fixed order instead of searching the hierarchy each frame.
			ArrayList list = new ArrayList();
			// The collection starts at the model's Bone Pelvis; the replay captures only
			// transforms at or below it.
			GetAllBones(model.transform.Find("Bone Pelvis"), list);
			allBones = new Transform[list.Count];
			bonePos = new Vector3[list.Count];
			boneRot = new Quaternion[list.Count];
			// One replay data object per player, refilled by each ReplayREC call.
			rd = new VolleyPlayerReplayData();

			// Copies the untyped ArrayList into the typed array that ReplayREC and ReplayPLAY walk
			// by index.
			for (int i = 0; i < list.Count; i++) {
				Transform bone = (Transform)list [i];
				allBones[i] = bone;
			}
		}

        // Physics.IgnoreCollision stops the ball's collider from colliding with this player's
        // controller. Contact is handled by the distance tests and events in this class instead.
        Physics.IgnoreCollision(controller, Game.ball.transform.collider);

        //Load touch references
        string name = p_character.ToString().ToLower();
        // Right hand dummy, reached through the model's bone chain starting at the character-named
        // child.
        rightHand = transform.Find(name + "/Bone Pelvis/Bone Spine 1/Bone Spine2/Bone R clav/Bone R Uparm/Bone R Forearm/Bone R Hand/Dummy cortada pulo direita");
        leftHand = transform.Find(name + "/Bone Pelvis/Bone Spine 1/Bone Spine2/Bone L Clav/Bone L Uparm/Bone L Forearm/Bone L Hand/Dummy cortada pulo esquerda");
        // The cortada references alias the hand dummies, so cortada, largadinha and
        // jumping-service touches snap to the hands.
        rightCortadaRef = rightHand;
        leftCortadaRef = leftHand;
        // Service snap point found under the left hand.
        serviceRef = transform.Find(name + "/Bone Pelvis/Bone Spine 1/Bone Spine2/Bone L Clav/Bone L Uparm/Bone L Forearm/Bone L Hand/Dummy idle saque");
        toqueRef = transform.Find(name + "/Bone Pelvis/Dummy toque");
        mancheteRef = transform.Find(name + "/Bone Pelvis/Dummy manchete");
        footRef = transform.Find(name + "/Bone Pelvis/Bone L Leg/Bone L Calf/Bone L Foot/Dummy pegada pe");
        peixinhoRef = transform.Find(name + "/Bone Pelvis/Dummy peixinho");
        rightMancheteRef = transform.Find(name + "/Bone Pelvis/Dummy manchete direita");
        leftMancheteRef = transform.Find(name + "/Bone Pelvis/Dummy manchete esquerda");
        // Particle emitters are direct children of the player object; UpdateEffects toggles them
        // each frame.
        footEmitter = transform.Find("footEmitter").particleEmitter;
        fallEffect = transform.Find("fallEffect").particleEmitter;


        //Add clips
        for (int i = 0; i < p_animations.Length; i++)
            animation.AddClip(p_animations[i], p_animations[i].name);

        // Runs after the loop that adds each clip under its own name, and it registers animations
        // by those names.
        InitializeAnimations();
        //Creating Brain
        switch (type)
        {
            // Only these three types create a brain. Update and the Initialize call at the end use
            // brain without a null check.
            case PlayerType.HUMAN:
                brain = new HumanUI();
                break;
            case PlayerType.IA:
                brain = new VolleyIA();
                break;
            case PlayerType.NETWORK:
                brain = new NetworkUI();
                break;
        }
        //Assigning states
        movementState = PlayerMovements.IDLE;
        // Starting in IDLE and FREE means the first UpdateAction selects the idle animation and
        // commands gated on FREE are accepted at once.
        actionState = VolleyActions.FREE;

        //Register
        ReplayManager.Add(this);

        //Initializing brain.**must be the last action
        brain.Initialize(this);
    }
    /// <summary>
    /// Planar view of the player position, used for distances and movement directions.
    /// </summary>
    public Vector3 position2D
    {
        set
        {
            // Writes x and z and keeps the current height, so value.y is ignored.
            transform.position = new Vector3(value.x, transform.position.y, value.z);
        }
        get
        {
            // Reads through MathHelper.Get2DPosition.
            return MathHelper.Get2DPosition(transform.position);
        }
    }

    //Assigning right partner
    public void SetPartner()
    {
        // Game.players must already hold all four players in slot order when this runs. An id
        // outside 0..3 leaves partner null and team at its default of 0.
        switch (id)
        {
            case 0:
                partner = Game.players[1];
                team = 0;
                break;
            case 1:
                partner = Game.players[0];
                team = 0;
                break;
            case 2:
                partner = Game.players[3];
                team = 1;
                break;
            case 3:
                partner = Game.players[2];
                team = 1;
                break;
        }
    }

    //Utils
    private void GetAllBones(Transform father, ArrayList list)
    {
        // Walks the hierarchy depth-first from father and appends transforms to list in visit
        // order. ReplayREC and ReplayPLAY rely on this order staying the same between recording
        // and playback.
        list.Add(father);
        for (int i = 0; i < father.childCount; i++)
        {
            Transform t = father.GetChild(i);
            list.Add(t);
            GetAllBones(t, list);
        }
    }
    /// <summary>
    /// Maps every VolleyAnimations value the state machine uses to a clip name, a number and a wrap
    /// mode. Any clip name that was not added in the constructor cannot play.
    /// </summary>
    void InitializeAnimations()
    {
        
        // Boys keep the plain names; for girls the suffix turns, for example, manchete into
        // mancheteGirl-style names built as manchete plus girl, giving manchetegirl.
        string gender="";
        if (atributtes.girl) gender = "girl";

        animationManager.Register(VolleyAnimations.IDLE, "idle1", 2f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.IDLE_SERVICE, "idleService" + gender, 2f, WrapMode.Loop);
        // The running animation's number scales with the speed attribute: _speed 0 gives 1.3, 1
        // gives 2.2, and 0.5 gives 1.75.
        animationManager.Register(VolleyAnimations.FORWARD, "forward", Mathf.Lerp(1.3f, 2.2f, atributtes._speed), WrapMode.Loop);
        // With ClampForever, the jump pose holds its last frame for as long as the key stays on
        // JUMP, instead of looping.
        animationManager.Register(VolleyAnimations.JUMP, "jump", 2f, WrapMode.ClampForever);
        animationManager.Register(VolleyAnimations.MANCHETE_RIGHT, "rightManchete"+gender, 3f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.MANCHETE_LEFT, "leftManchete"+gender, 3f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.MANCHETE, "manchete"+gender, 3f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.TOQUE, "toque", 3f, WrapMode.Default);
        // The RIGHT_JUMPING_SERVICE key is registered with the clip named leftJumpingService, and
        // LEFT_JUMPING_SERVICE with rightJumpingService. UpdateAction pairs these keys with
        // handedness accordingly.
        animationManager.Register(VolleyAnimations.RIGHT_JUMPING_SERVICE, "leftJumpingService", 2f, WrapMode.ClampForever);
        animationManager.Register(VolleyAnimations.RIGHT_CORTADA, new AnimationInfo("rightCortada", .1f), 1.9f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.LEFT_JUMPING_SERVICE, "rightJumpingService", 2f, WrapMode.ClampForever);
        animationManager.Register(VolleyAnimations.LEFT_CORTADA, new AnimationInfo("leftCortada", .1f), 1.9f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.LEFT_LARGADINHA, new AnimationInfo("leftLargadinha", .1f), 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.RIGHT_LARGADINHA, new AnimationInfo("rightLargadinha", .1f), 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.FOOT, "foot", 4f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.RIGHT_NORMAL_SERVICE, "rightNormalService", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.LEFT_NORMAL_SERVICE, "leftNormalService", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.PEIXINHO, "peixinho"+gender, 4f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.BLOCK, "block", 2.7f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.FALLING, "falling", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.BOLADA_1, "bolada", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.BOLADA_2, "bolada2", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.SERVICE_WALK_LEFT, "serviceWalkLeft"+gender, 3f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.SERVICE_WALK_RIGHT, "serviceWalkRight"+gender, 3f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.CHEER1, "cheer1"+gender, 3.5f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.CHEER2, "cheer2"+gender, 3.5f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.SAD1, "sad1"+gender, 3.5f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.SAD2, "sad2"+gender, 3.5f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.FINAL_VICTORY_1, "finalVictory1"+gender, 2.2f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.FINAL_VICTORY_2, "finalVictory2"+gender, 2.2f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.FINAL_DEFEAT_1, "finalDefeat1"+gender, 2.2f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.FINAL_DEFEAT_2, "finalDefeat2"+gender, 2.2f, WrapMode.Loop);
        animationManager.Register(VolleyAnimations.MANCHETE_FORTE_1,"mancheteForte1"+gender, 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.MANCHETE_FORTE_2, "mancheteForte2"+gender,3.5f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.JUMP_LEFT_ATTACK, new AnimationInfo("leftAttackJump",.1f), 3f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.JUMP_RIGHT_ATTACK, new AnimationInfo("rightAttackJump",.1f), 3f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.MANCHETE_LOW, "lowManchete"+gender, 2.5f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.LEFT_ATTACK_FALL, "leftAttackFall", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.RIGHT_ATTACK_FALL, "rightAttackFall", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.BLOCK_JUMP, "blockJump", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.BLOCK_FALL, "blockFall", 2f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.TACTIC_SERVICE_LEFT, "taticServiceLeft"+gender, 2.7f, WrapMode.Default);
        animationManager.Register(VolleyAnimations.TACTIC_SERVICE_RIGHT, "taticServiceRight"+gender, 2.7f, WrapMode.Default);
    }
	
    //Main player update
    public void Update()
    {
        // END still runs actions and animation for local players so victory and defeat poses play.
        // REPLAY stops the Animation so clips stop posing the bones while ReplayPLAY writes them.
        switch (Game.state)
        {
            case GameStates.END:
                if (type != PlayerType.NETWORK) UpdateAction();
                animationManager.Update();
                break;
            case GameStates.REPLAY: 
                animation.Stop(); 
                  break;
            default:
                {

                    // NETWORK players run none of the simulation steps here; only
                    // atributtes.Update runs for them.
                    if (type != PlayerType.NETWORK)
                    {
                        // Order matters: commands from the brain are applied before movement and
                        // actions, and UpdateEffects reads the animation key that UpdateAction
                        // just chose.
                        brain.Update();

                     UpdateMovement();
                     UpdateAction();
                     animationManager.Update();
                     UpdateEffects();
                     TestBallHit();
                    }
                    
                   break;
                }
        }
        // Runs in every game state, including replay.
        atributtes.Update();
    }

    //Main player movement updater
    public void UpdateMovement()
    {
        // Two action states drive movement directly. PEIXINHO copies its dive vector, and
        // JUMPING_SERVICE follows the toss timeline.
        switch (actionState)
        {
            case VolleyActions.PEIXINHO:
                PeixinhoLoop();
                break;
            case VolleyActions.JUMPING_SERVICE:
                {
                    // Runs under the toss once it is up (0.7 s) and jumps at 1 s.
                    jumpingServiceTimer += Time.deltaTime;
                    // From 0.7 s until the jump, MoveToPoint runs every frame, so the run re-aims
                    // at the ball's current position and restarts its countdown each time.
                    if (!jumpedService && jumpingServiceTimer >= .7f)
                        MoveToPoint(Game.ball.position);
                    if (!jumpedService && jumpingServiceTimer >= 1f)
                    {
                        jumpedService = true;
                        // Sets the vertical speed directly. ApplyGravity then lowers it by 4 per
                        // second while the player is airborne.
                        movement.y = atributtes.impulse;
                    }
                }
                break;
        }
        // The countdown ends the run even if the player has not arrived. For example, a target 6
        // units away at speed 3 gives 2 s, after which x and z are zeroed and the state becomes
        // IDLE.
        if (movementState == PlayerMovements.MOVING_TO_POINT)
        {
            timeToReach -= Time.deltaTime;
            if (timeToReach <= 0)
            {
                movement.x = 0;
                movement.z = 0;
                movementState = PlayerMovements.IDLE;
            }
        }
        // Gravity runs before the move, so a grounded player keeps its current y, such as a fresh
        // jump impulse, and leaves the ground this frame.
        ApplyGravity();
        // The vertical component is scaled by atributtes.speed as well, so the speed attribute
        // affects jump height and fall rate too.
        controller.Move(movement * atributtes.speed * Time.deltaTime);

        // Turns toward the travel direction only when free and not idle, so action states keep
        // whatever facing they set.
        if (actionState == VolleyActions.FREE && movementState != PlayerMovements.IDLE)
            transform.rotation = LookToDirection(movement);
        // An attack in the air ends when the player is back on the ground.
        if ((controller.collisionFlags & CollisionFlags.Below) != 0 && movement.y <= 0 &&
            (actionState == VolleyActions.CORTADA || actionState == VolleyActions.LARGADINHA || actionState == VolleyActions.JUMPING_SERVICE_HIT))
            actionState = VolleyActions.FREE;
    }

	//Main player action state updater
    public void UpdateAction()
    {
        // Chooses the animation for the current actionState every frame. The one-shot actions call
        // Animate, which turns the player toward a direction and, near the end of the clip, moves
        // the owner into the next state.
        switch (actionState)
        {
            case VolleyActions.FREE:
                {
                    if (movementState == PlayerMovements.IDLE)
                        animationKey.value = VolleyAnimations.IDLE;
                    else
                        animationKey.value = VolleyAnimations.FORWARD;
                    spike = false;
                }
                break;
            case VolleyActions.JUMPING:
                {
                    Vector3 jumpVector = transform.position;
                    // Once the player is at or below 1.5 and descending, the fall animation
                    // replaces the jump pose.
                    if (jumpVector.y <= 1.5f && movement.y < 0)
                    {
                        if (spike)
                            animationKey.value = VolleyAnimations.RIGHT_ATTACK_FALL;
                        else animationKey.value = VolleyAnimations.FALLING;
                    }
                    else
                        if (movementState == PlayerMovements.MOVING)
                        {
                            // A jump started while moving uses the attack jump for the player's
                            // handedness; a standing jump uses the plain JUMP clip.
                            if (atributtes.leftHanded) animationKey.value = VolleyAnimations.JUMP_LEFT_ATTACK;
                            else animationKey.value = VolleyAnimations.JUMP_RIGHT_ATTACK;
                        }
                        else
                            animationKey.value = VolleyAnimations.JUMP;

                    // Only the owner leaves JUMPING, and only when the controller reports ground
                    // contact below.
                    if (nv.isMine && (controller.collisionFlags & CollisionFlags.Below) != 0)
                        actionState = VolleyActions.FREE;

                }
                break;
            case VolleyActions.FOOT:
                {
                    animationKey.value = VolleyAnimations.FOOT;
                    // Turns toward the foot target until the clip is 95% done, then returns to
                    // FREE.
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.BLOCK:
                {
                    animationKey.value = VolleyAnimations.BLOCK;
                    if (nv.isMine)
                    {
                        // (0,0,z) minus the position gives (-x,-y,0), which faces the x = 0 plane;
                        // a player at x = 4 turns toward negative x.
                        Vector3 lookVector = new Vector3(0, 0, transform.position.z);
                        lookVector = lookVector - this.transform.position;
                        this.transform.rotation = LookToDirection(lookVector);
                        // The block check repeats every frame of the block; the blocked flag
                        // limits it to a single dispatch.
                        ValidateBlockHit();
                        // The block lasts until landing, not until the clip ends.
                        if ((controller.collisionFlags & CollisionFlags.Below) != 0)
                            actionState = VolleyActions.FREE;
                    }

                }
                break;
            case VolleyActions.MANCHETE:
                {
                    if (nv.isMine)
                        ValidateMancheteHit();
                    animationKey.value = VolleyAnimations.MANCHETE;
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.MANCHETE_BAIXA:
                {
                    animationKey.value = VolleyAnimations.MANCHETE_LOW;
                    // The low manchete has no per-frame check; its hit comes from the
                    // ValidatePeixinhoHit timer that MancheteBaixa starts.
                    Animate(VolleyActions.FREE, lowMancheteTarget - position2D);
                }
                break;
            case VolleyActions.MANCHETE_DIREITA:
                {
                    if (nv.isMine)
                        ValidateMancheteHit();
                    animationKey.value = VolleyAnimations.MANCHETE_RIGHT;
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.MANCHETE_ESQUERDA:
                {
                    if (nv.isMine)
                        ValidateMancheteHit();
                    animationKey.value = VolleyAnimations.MANCHETE_LEFT;
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.MANCHETE_FORTE1:
                {
                    if (nv.isMine)
                        ValidateMancheteHit();
                    animationKey.value = VolleyAnimations.MANCHETE_FORTE_1;
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.MANCHETE_FORTE2:
                {
                    if (nv.isMine)
                        ValidateMancheteHit();
                    animationKey.value = VolleyAnimations.MANCHETE_FORTE_2;
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.TOQUE:
                {
                    animationKey.value = VolleyAnimations.TOQUE;
                    Animate(VolleyActions.FREE, currentActionTarget - position2D);
                }
                break;
            case VolleyActions.JUMPING_SERVICE:
                {
                    // A right-handed player gets LEFT_JUMPING_SERVICE, whose registered clip is
                    // rightJumpingService. There is no Animate call, so the state is left by
                    // JumpingServiceHit.
                    if (!atributtes.leftHanded) animationKey.value = VolleyAnimations.LEFT_JUMPING_SERVICE;
                    else animationKey.value = VolleyAnimations.RIGHT_JUMPING_SERVICE;
                }
                break;
            case VolleyActions.NORMAL_SERVICE:
                {
                    // Both branches return to FREE at the end of the clip without changing the
                    // facing.
                    if(!atributtes.leftHanded)
                    {
                        animationKey.value = VolleyAnimations.TACTIC_SERVICE_RIGHT;
                        Animate(VolleyActions.FREE);
                    }
                    else 
                    {
                        animationKey.value = VolleyAnimations.TACTIC_SERVICE_LEFT;
                        Animate(VolleyActions.FREE);
                    }
                }
                break;
            case VolleyActions.JUMPING_SERVICE_HIT:
                {
                    // Both attack states loop into CORTADA when the clip ends. CORTADA is left
                    // only in UpdateMovement, when the player is grounded and not rising.
                    spike = true;
                    if (!atributtes.leftHanded)
                    {
                        animationKey.value = VolleyAnimations.RIGHT_CORTADA;
                        Vector3 cortadaTarget = new Vector3(0, 0, transform.position.z);
                        Animate(VolleyActions.CORTADA, cortadaTarget - transform.position);
                    }
                    else
                    {
                        animationKey.value = VolleyAnimations.LEFT_CORTADA;
                        Vector3 cortadaTarget = new Vector3(0, 0, transform.position.z);
                        Animate(VolleyActions.CORTADA, cortadaTarget - transform.position);
                    }
                }
                break;
            case VolleyActions.CORTADA:
                {
                    // Re-entering CORTADA at the end of its own clip keeps the spike pose until
                    // landing clears the state.
                    spike = true;
                    if (!atributtes.leftHanded)
                    {
                        animationKey.value = VolleyAnimations.RIGHT_CORTADA;
                        Vector3 cortadaTarget = new Vector3(0, 0, transform.position.z);
                        Animate(VolleyActions.CORTADA, cortadaTarget - transform.position);
                    }
                    else
                    {
                        animationKey.value = VolleyAnimations.LEFT_CORTADA;
                        Vector3 cortadaTarget = new Vector3(0, 0, transform.position.z);
                        Animate(VolleyActions.CORTADA, cortadaTarget - transform.position);
                    }

                }
                break;
            case VolleyActions.LARGADINHA:
                {
                    // A largadinha also moves to CORTADA at the end of its clip, but it does not
                    // set spike.
                    if (!atributtes.leftHanded)
                    {
                        animationKey.value = VolleyAnimations.RIGHT_LARGADINHA;
                        Vector3 cortadaTarget = new Vector3(0, 0, transform.position.z);
                        Animate(VolleyActions.CORTADA, cortadaTarget - transform.position);
                    }
                    else
                    {
                        animationKey.value = VolleyAnimations.LEFT_LARGADINHA;
                        Vector3 cortadaTarget = new Vector3(0, 0, transform.position.z);
                        Animate(VolleyActions.CORTADA, cortadaTarget - transform.position);
                    }

                }
                break;
            case VolleyActions.SERVING:
                {
                    // SERVING is left by NormalService or JumpingService. A MOVING_TO_POINT
                    // movement state matches neither case here, so the key keeps its previous
                    // value.
                    switch (movementState)
                    {
                        case PlayerMovements.IDLE:
                            animationKey.value = VolleyAnimations.IDLE_SERVICE;
                            break;

                        case PlayerMovements.MOVING:
                            // Only movement with a z component picks a walking clip; pure x
                            // movement shows the idle service pose.
                            if (movement.z != 0)
                            {
                                animationKey.value = VolleyAnimations.IDLE_SERVICE;
                                // A positive dot with transform.right means moving toward the
                                // player's right side, and that picks SERVICE_WALK_LEFT.
                                if (Vector3.Dot(movement, transform.right) > 0)//Left borderline
                                    animationKey.value = VolleyAnimations.SERVICE_WALK_LEFT;
                                else
                                    animationKey.value = VolleyAnimations.SERVICE_WALK_RIGHT;
                            }
                            else
                            {
                                animationKey.value = VolleyAnimations.IDLE_SERVICE;
                            }
                            break;
                    }
                }
                break;
            case VolleyActions.PEIXINHO:
                {
                    animationKey.value = VolleyAnimations.PEIXINHO;
                    // The dive faces its own movement vector, which PeixinhoLoop zeroes
                    // horizontally late in the clip, leaving the facing unchanged from then on.
                    Animate(VolleyActions.FREE, movement);
                }
                break;
            case VolleyActions.HITTED:
                {
                    // The roll chosen in TestBallHit picks one of two reaction clips; either one
                    // returns to FREE at the end.
                    if (hitAnimationSort < .5f)
                    {
                        animationKey.value = VolleyAnimations.BOLADA_1;

                        Animate(VolleyActions.FREE, transform.TransformDirection(Vector3.forward));
                    }
                    else
                    {
                        animationKey.value = VolleyAnimations.BOLADA_2;

                        Animate(VolleyActions.FREE, transform.TransformDirection(Vector3.forward));
                    }

                }
                break;
            case VolleyActions.CHEERING:
                {
                    if (cheerAnimationSort < .5f)
                    {
                        animationKey.value = VolleyAnimations.CHEER1;

                        Animate(VolleyActions.FREE, transform.TransformDirection(Vector3.forward));
                    }
                    else
                    {
                        animationKey.value = VolleyAnimations.CHEER2;

                        Animate(VolleyActions.FREE, transform.TransformDirection(Vector3.forward));
                    }
                }
                break;
            case VolleyActions.SAD:
                {
                    // The sad branch reuses cheerAnimationSort, which Cheer rolls before
                    // scheduling CHEERING or SAD.
                    if (cheerAnimationSort < .5f)
                    {
                        animationKey.value = VolleyAnimations.SAD1;

                        Animate(VolleyActions.FREE, transform.TransformDirection(Vector3.forward));
                    }
                    else
                    {
                        animationKey.value = VolleyAnimations.SAD2;

                        Animate(VolleyActions.FREE, transform.TransformDirection(Vector3.forward));
                    }
                }
                break;
            case VolleyActions.VICTORY:
                {
                    // The final poses call no Animate, so they stay until something else changes
                    // actionState.
                    if (finalScreenAnimationSort < .5f)
                        animationKey.value = VolleyAnimations.FINAL_VICTORY_1;
                    else
                        animationKey.value = VolleyAnimations.FINAL_VICTORY_2;
                }
                break;
            case VolleyActions.LOST:
                {
                    if (finalScreenAnimationSort < .5f)
                        animationKey.value = VolleyAnimations.FINAL_DEFEAT_1;
                    else
                        animationKey.value = VolleyAnimations.FINAL_DEFEAT_2;
                }
                break;
        }
    }
    public void UpdateEffects()
    {
        // Running enables the foot particles. While FALLING, the fall effect switches on once the
        // player is below 0.2 and stays on until the key changes. Every other animation turns both
        // emitters off.
        switch (animationKey.value)
        {
            case VolleyAnimations.FORWARD:
                footEmitter.emit = true;
                fallEffect.emit = false;
                break;
            case VolleyAnimations.FALLING:
                if (transform.position.y < .2f)
                    fallEffect.emit = true;
                footEmitter.emit = false;
                break;
            default:
                {
                    footEmitter.emit = false;
                    fallEffect.emit = false;
                }
                break;

        }
    }

    //The player test if he is hitting the ball
    private void TestBallHit()
    {
        // The passive hit reaction applies only during INGAME play to a player with no action in
        // progress.
        if (Game.state != GameStates.INGAME || actionState != VolleyActions.FREE)
            return;

        //Check distance
        if (MathHelper.GetPlanarDistance(Game.ball.position, position2D) <= atributtes.hitRadius && Game.ball.y <= atributtes.middleLimit)
        {
            //Check velocity
            if (Game.ball.velocity.magnitude >= 21 && Random.Range(0f, 1f) < .9f)
            {
                // Reached when the ball is within hitRadius on the plane, no higher than
                // middleLimit, moving at 21 or faster, and a 90% roll passes. The player then
                // takes the HITTED state.
                hitAnimationSort = Random.Range(0f, 1f);
                actionState = VolleyActions.HITTED;
                // Faces back along the ball's path toward Game.ball.start; this uses the full 3D
                // direction, not a flattened one.
                transform.rotation = Quaternion.LookRotation(Game.ball.start - Game.ball.position);
                // (start minus position) is normalized, so the rebound target lies exactly one
                // unit from the ball toward where it came from.
                touch.target = Game.ball.position + (Game.ball.start - Game.ball.position).normalized;
                touch.height = Game.ball.position.y;
                touch.player = this;
                touch.action = VolleyActions.HIT;
                touch.snapReference = Game.ball.transform;
                // The dispatched action is HIT, with the ball itself as the snap reference and the
                // current ball height as the touch height.
                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
        }
    }//Test if the player is hitting the ball
    /// <summary>
    /// The dive moves at peixinhoMovementVector until 85% of the PEIXINHO clip has played, then
    /// stops horizontally. y is left alone, so gravity keeps applying.
    /// </summary>
    private void PeixinhoLoop()
    {
        if (animationManager.GetNormalizedTime(VolleyAnimations.PEIXINHO) < .85f)
            movement = peixinhoMovementVector;
        else
        {
            movement.z = 0;
            movement.x = 0;
        }
    }
    /// <summary>
    /// Moves to p_nextState once the current clip's time reaches 95% of its length. Only the owner
    /// changes state here.
    /// </summary>
    private void Animate(VolleyActions p_nextState)
    {
        if (animation[animationManager.GetCurrent()].time >= animation[animationManager.GetCurrent()].length * .95f)
            if (nv.isMine) actionState = p_nextState;
    }
    /// <summary>
    /// Same end-of-clip rule, but it also eases the facing toward p_lookDirection on every call.
    /// </summary>
    private void Animate(VolleyActions p_nextState, Vector3 p_lookDirection)
    {
        transform.rotation = LookToDirection(p_lookDirection);

        if (animation[animationManager.GetCurrent()].time >= animation[animationManager.GetCurrent()].length * .95f)
            if (nv.isMine) actionState = p_nextState;

    }
    /// <summary>
    /// Airborne, y drops by 4 per second before the speed scaling in UpdateMovement; 0.5 s in the
    /// air lowers it by 2. When grounded, y is left unchanged.
    /// </summary>
    private void ApplyGravity()
    {
        if ((controller.collisionFlags & CollisionFlags.Below) == 0)
        {
            movement.y -= 4 * Time.deltaTime;
            return;
        }
    }//Apply gravity
    /// <summary>
    /// Flattens the direction and slerps toward it by 9 × deltaTime, which is 0.15 at 60 fps. A
    /// zero or purely vertical direction keeps the current rotation.
    /// </summary>
    private Quaternion LookToDirection(Vector3 p_dir)
    {
        p_dir.y = 0;
        if (p_dir != Vector3.zero)
            return Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(p_dir), 9f * Time.deltaTime);
        return transform.rotation;
    }//Rotate character 

    
    //Cheer
    public void Cheer(int p_team)
    {
        // The roll is taken before the delay, so the choice of clip is fixed when the point ends.
        cheerAnimationSort = UnityEngine.Random.Range(0f, 1f);
        if (p_team == team)
        {
            
           // After a random 0.3 to 1 s delay, Timer.TimedAttrib is given the field name as the
           // string "actionState" and the value CHEERING.
           Timer.TimedAttrib(UnityEngine.Random.Range(0.3f, 1f), this, "actionState", VolleyActions.CHEERING); 
        }else{
           Timer.TimedAttrib(UnityEngine.Random.Range(0.3f, 1f), this, "actionState", VolleyActions.SAD);
        }
    }
    public void FinalScreen(int p_team)
    {
        // Same pattern as Cheer, with a 2 to 4 s delay and the final VICTORY or LOST state.
        finalScreenAnimationSort = UnityEngine.Random.Range(0f, 1f);
        if (p_team == team)
            Timer.TimedAttrib(UnityEngine.Random.Range(2f, 4f), this, "actionState", VolleyActions.VICTORY);
        else
            Timer.TimedAttrib(UnityEngine.Random.Range(2f, 4f), this, "actionState", VolleyActions.LOST);

    }
    //Test if a point is in some exclusive part of the limits array
    #region Areas
    public PlayerAreas GetArea(Vector3 p_point)
    {
        // Heights are taken relative to the player's feet. Planar distances use the same point
        // against the root position, which ignores y.
        p_point.y -= transform.position.y;
        // Inside radius, the height band decides the area. Between radius and peixinhoRadius, low
        // balls are DESPERATE. Further out, within 2 × peixinhoRadius, balls below downLimit are
        // JUST_TRY. With radius 1 and peixinhoRadius 2, for example, a ball 3 away and low is
        // JUST_TRY.
        if (MathHelper.GetPlanarDistance(p_point, transform.position) < atributtes.radius)
        {
            // UP needs a height between middleLimit and upLimit, MIDDLE between downLimit and
            // middleLimit, and DOWN anything lower. A ball at or above upLimit falls through to
            // OUT.
            if (p_point.y < atributtes.upLimit)
                if (p_point.y > atributtes.middleLimit)
                    return PlayerAreas.UP;
                else if (p_point.y > atributtes.downLimit)
                    return PlayerAreas.MIDDLE;
                else
                    return PlayerAreas.DOWN;
        }
        else
            //Check Peixinho areas
            if (MathHelper.GetPlanarDistance(p_point, transform.position) < atributtes.peixinhoRadius)
                if (p_point.y < atributtes.middleLimit)
                    return PlayerAreas.DESPERATE;
                else
                    return PlayerAreas.OUT;
            else if (p_point.y < atributtes.downLimit && MathHelper.GetPlanarDistance(p_point, transform.position) < atributtes.peixinhoRadius * 2)
                return PlayerAreas.JUST_TRY;

        // Also reached for a ball inside radius that is at or above upLimit, and for anything
        // beyond every ring.
        return PlayerAreas.OUT;
    }
    public bool InsideDefinedArea(Vector3 p_point, PlayerAreas p_area)
    {
        switch (p_area)
        {
            case PlayerAreas.BLOCK:
                // Tested in the player's local space: within 0.6 sideways, within blockRange
                // forward or back, and strictly between the block start and end heights.
                Vector3 localInput = transform.InverseTransformPoint(p_point);
                if (localInput.y > atributtes.blockStartHeight && localInput.y < atributtes.blockEndHeight
                    && Mathf.Abs(localInput.x) < .6f
                    && Mathf.Abs(localInput.z) < atributtes.blockRange)
                    return true;
                break;
        }
        // BLOCK is the only area handled here; every other value returns false.
        return false;
    }

    #endregion

    //Commands
    public void Move(Vector3 p_vector)
    {
        // Input sets only the horizontal part; the current vertical speed is carried over so jumps
        // and falls continue.
        p_vector.y = movement.y;
        // Ignored during JUMPING_SERVICE, so input cannot override the scripted run under the
        // toss.
        if (actionState != VolleyActions.JUMPING_SERVICE)
        {

            // A zero input sets IDLE, which also cancels any MOVING_TO_POINT run in progress.
            if (p_vector.x != 0 || p_vector.z != 0)
                movementState = PlayerMovements.MOVING;
            else movementState = PlayerMovements.IDLE;
            movement = p_vector;

        }

    }//Change the player movement to move
    public float MoveToPoint(Vector3 p_target)
    {
        // Returns the seconds needed at atributtes.speed. A target at the current spot gives 0 and
        // a zero direction, so the next UpdateMovement sets IDLE.
        p_target = MathHelper.Get2DPosition(p_target);
        timeToReach = Vector3.Distance(position2D, p_target) / atributtes.speed;
        movement = Vector3.Normalize(p_target - position2D);
        movementState = PlayerMovements.MOVING_TO_POINT;
        return timeToReach;
    }//Move to a point and send the time to reach


    public void Serve()
    {
        actionState = VolleyActions.SERVING;
        // Places the server on the baseline at a random z in −4.5..4.5. The positive side stands
        // at x = 10 facing yaw 270, and the negative side at x = −10 facing yaw 90.
        float z = UnityEngine.Random.Range(-4.5f, 4.5f);
        switch (side)
        {
            case CourtSides.POSITIVE:
                transform.position = new Vector3(10, 0.2f, z);
                transform.eulerAngles = new Vector3(0f, 270, 0f);
                break;
            case CourtSides.NEGATIVE:
                transform.position = new Vector3(-10, 0.2f, z);
                transform.eulerAngles = new Vector3(0f, 90, 0f);
                break;
        }
        // SNAP_BALL carries this player's id.
        EventManager.Dispatch(this, "SNAP_BALL", "GAME", id);

    }
    public void WaitService()
    {
        // Teleports back to the spawn point and frees the action state. The movement state and
        // vector are left as they were.
        transform.position = originalPosition;
        actionState = VolleyActions.FREE;
    }
    /// <summary>
    /// Only a FREE player can jump. The impulse becomes movement.y, and UpdateAction then shows a
    /// jump or attack-jump pose until landing.
    /// </summary>
    public void Jump()
    {
        //Go to jump state
        if (actionState == VolleyActions.FREE)
        {
            actionState = VolleyActions.JUMPING;
            movement.y = atributtes.impulse;

            //Tell compositor to start a sound sample
            EventManager.Dispatch(this, "SOUND_PLAYER_JUMP", "SOUND", id);
        }
    }//Make player jump


    //Touch methods ---------------------------------------------------------
    public void Toque(Vector3 p_target)
    {
        // Accepted only from FREE. The hit is checked 0.15 s later by ValidateToqueHit, while the
        // TOQUE animation turns the player toward the target.
        if (actionState == VolleyActions.FREE)
        {
            currentActionTarget = p_target;
            Timer t = new Timer(.15f);
            t.AddListener(ValidateToqueHit);
            t.Start();
            actionState = VolleyActions.TOQUE;
        }

    }//Perform a toque command
    public void Manchete(Vector3 p_target)
    {
        if (actionState == VolleyActions.FREE)
        {
            currentActionTarget = p_target;
            
            // Vector3.Angle returns 0 to 180 degrees, so this test fails only when the target
            // direction is exactly opposite the facing.
            float targetAngle = Vector3.Angle(MathHelper.Get2DPosition(transform.TransformDirection(Vector3.forward)), MathHelper.Get2DPosition(currentActionTarget - position2D));
            float magnitude = Game.ball.velocity.magnitude;
            // For a ball faster than 20, a 60% roll picks a strong manchete: FORTE1 below 22,
            // FORTE2 otherwise. In the other 40%, actionState stays FREE and no manchete starts.
            if (magnitude > 20 && targetAngle < 180)
            {
                if (Random.Range(0f, 1f) < .6f)
                {
                    //Detect the power of the hit
                    if (magnitude < 22)
                        actionState = VolleyActions.MANCHETE_FORTE1;
                    else
                        actionState = VolleyActions.MANCHETE_FORTE2;
                }
            }
            else
            {
                // The ball's local x picks the side clip: more than 0.15 to the right gives
                // MANCHETE_DIREITA, less than −0.15 gives ESQUERDA, and anything between gives the
                // centered manchete.
                float sideDetector = transform.InverseTransformPoint(Game.ball.position).x;
                //Animation detection
                if (sideDetector > .15f)
                    actionState = VolleyActions.MANCHETE_DIREITA;
                else if (sideDetector < -.15f)
                    actionState = VolleyActions.MANCHETE_ESQUERDA;
                else
                    actionState = VolleyActions.MANCHETE;
            }
            // Re-arms the one-dispatch guard for the manchete that just started.
            manchete = false;
        }
    }//Perform a manchete command
    public void Manchete()
    {
        if (actionState == VolleyActions.FREE)
        {
            // This overload uses a wider ±0.5 band before choosing a side clip, and it does not
            // change currentActionTarget.
            float sideDetector = transform.InverseTransformPoint(Game.ball.position).x;
            //Animation detection
            if (sideDetector > .5f)
                actionState = VolleyActions.MANCHETE_DIREITA;
            else if (sideDetector < -.5f)
                actionState = VolleyActions.MANCHETE_ESQUERDA;
            else
                actionState = VolleyActions.MANCHETE;
            manchete = false;
        }
    }//Perform a manchete command
    public void MancheteBaixa(Vector3 p_target)
    {
        if (actionState == VolleyActions.FREE)
        {
            // Both targets are stored. The animation faces the ball's landing point, and the hit
            // is checked 0.1 s later by ValidatePeixinhoHit.
            currentActionTarget = p_target;
            lowMancheteTarget = Game.ball.target;
            LookToDirection(MathHelper.Get2DPosition(Game.ball.position - transform.position));
            Timer t = new Timer(.1f);
            t.AddListener(ValidatePeixinhoHit);
            t.Start();
            actionState = VolleyActions.MANCHETE_BAIXA;
        }
    }
    public void NormalService(Vector3 p_target)
    {
        // Accepted only while SERVING. The toss happens at 0.65 s through RaiseBall, and the serve
        // touch toward p_target is dispatched at 0.78 s.
        if (actionState == VolleyActions.SERVING)
        {
            EventManager.Dispatch(this, "SNAP_BALL_SERVICE", "GAME", 0);
            RaiseBall(VolleyActions.NORMAL_SERVICE);

            actionState = VolleyActions.NORMAL_SERVICE;
            // A fresh Touch is used here, so the delayed serve event does not share the reusable
            // touch field.
            Touch t = new Touch();
            t.target = p_target;
            t.player = this;
            t.action = VolleyActions.NORMAL_SERVICE;

            if (atributtes.leftHanded)
                t.snapReference = Game.ball.transform;
            else t.snapReference = Game.ball.transform;

            EventManager.TimedEvent(.78f, this, "PLAYER_HIT_BALL", "GAME", t);
        }
    }
    /// <summary>
    /// Accepted only while SERVING. The toss goes 3 units ahead to height 4 at 0.7 s, and
    /// UpdateMovement runs under it and jumps at 1 s.
    /// </summary>
    public void JumpingService()
    {
        if (actionState == VolleyActions.SERVING)
        {
            
            EventManager.Dispatch(this, "SNAP_BALL_SERVICE", "GAME", 1);
            RaiseBall(VolleyActions.JUMPING_SERVICE);

            // Resets the service timeline and clears leftover velocity so the run starts from
            // rest.
            jumpedService = false;
            jumpingServiceTimer = 0;
            movement=Vector3.zero;
            actionState = VolleyActions.JUMPING_SERVICE;
        }
    }
    /// <summary>
    /// Has no state guard: it always switches to JUMPING_SERVICE_HIT and schedules the hit after
    /// p_delay, from the hand matching the handedness.
    /// </summary>
    public void JumpingServiceHit(Vector3 p_target, float p_delay)
    {
        touch.player = this;
        touch.action = VolleyActions.JUMPING_SERVICE;
        touch.height = 1.7f;
        touch.target = p_target;
        actionState = VolleyActions.JUMPING_SERVICE_HIT;
        if (atributtes.leftHanded)
            touch.snapReference = leftCortadaRef;
        else touch.snapReference = rightCortadaRef;
        EventManager.TimedEvent(p_delay,this, "PLAYER_HIT_BALL", "GAME", touch);

    }


    public void Peixinho(Vector3 p_target)
    {
        if (actionState == VolleyActions.FREE)
        {
            // A dive is allowed only while the ball is descending and both its current position
            // and its landing target are on this player's side.
            if (Game.ball.velocity.y < 0 && Court.GetSide(Game.ball.target) == side && Court.GetSide(Game.ball.position) == side)
            {
                // The dive points at the landing point on the plane, with length 0.9, before
                // UpdateMovement's speed scaling.
                peixinhoMovementVector = (MathHelper.Get2DPosition(Game.ball.target)) - position2D;
                peixinhoMovementVector.Normalize();
                peixinhoMovementVector *= .9f;

                currentActionTarget = p_target;
                // The hit is checked 0.2 s into the dive.
                Timer t = new Timer(.2f);
                t.AddListener(ValidatePeixinhoHit);
                t.Start();
                actionState = VolleyActions.PEIXINHO;
            }
        }

    }

    /// <summary>
    /// Accepted only from FREE. Unlike the other touches, the foot hit is checked immediately, with
    /// no timer.
    /// </summary>
    public void Foot(Vector3 p_target)
    {
        if (actionState == VolleyActions.FREE)
        {
            actionState = VolleyActions.FOOT;
            currentActionTarget = p_target;
            ValidateFootHit();
        }

    }//Hit the ball with a foot
    public void Cortada(Vector3 p_target)
    {
        // Allowed from a jumping service or a normal jump; the hit is checked 0.2 s later toward
        // p_target.
        if (actionState == VolleyActions.JUMPING_SERVICE ||
            actionState == VolleyActions.JUMPING)
        {
            actionState = VolleyActions.CORTADA;
            currentActionTarget = p_target;
            
               Timer t = new Timer(.2f);
               t.AddListener(ValidateCortadaHit);
               t.Start();
            
        }

    }//Hit the ball in the spikevigger way
    /// <summary>
    /// p_lateTarget is not read. The target comes from PlayerAttackTarget when the timer fires, so
    /// input held during the jump steers the spike.
    /// </summary>
    public void Cortada(bool p_lateTarget)
    {
        if (actionState == VolleyActions.JUMPING_SERVICE ||
            actionState == VolleyActions.JUMPING)
        {
            actionState = VolleyActions.CORTADA;

            Timer t = new Timer(.2f);
            t.AddListener(ValidateCortadaHitPlayer);
            t.Start();
        }

    }//Hit the ball in the spikevigger way, taking the target from the input at hit time
    /// <summary>
    /// Only changes the state and animation; no hit is scheduled.
    /// </summary>
    public void Cortada()
    {
        if (actionState == VolleyActions.JUMPING_SERVICE ||
            actionState == VolleyActions.JUMPING)
        {
            actionState = VolleyActions.CORTADA;
        }

    }//Hit the ball in the spikevigger way
    /// <summary>
    /// Allowed only from JUMPING, not from a jumping service; the hit is checked 0.1 s later.
    /// </summary>
    public void Largadinha(Vector3 p_target)
    {
        if (actionState == VolleyActions.JUMPING)
        {
            actionState = VolleyActions.LARGADINHA;
            currentActionTarget = p_target;
            
            Timer t = new Timer(.1f);
            t.AddListener(ValidateLargadinhaHit);
            t.Start();
            
        }

    }//Hit the ball in the spikevigger way
    /// <summary>
    /// Only changes the state and animation; no hit is scheduled.
    /// </summary>
    public void Largadinha()
    {
        if (actionState == VolleyActions.JUMPING)
        {
            actionState = VolleyActions.LARGADINHA;
        }

    }//Hit the ball in the spikevigger way

    public void Block(Vector3 p_target)
    {
        // A roll at or above atributtes.block falls back to the no-hit Block(). With block 0.7,
        // for example, 30% of attempts cannot deflect the ball.
        float blockRandSort = UnityEngine.Random.Range(0f, 1f);
        if (blockRandSort >= atributtes.block)
        {
            Block();
            return;
        }

        // A successful roll blocks only if the player is jumping; otherwise the call does nothing.
        if (actionState == VolleyActions.JUMPING)
        {
            currentActionTarget = p_target;
            actionState = VolleyActions.BLOCK;

            //Block control
            blocked = false;
        }
    }//Block the ball 
    public void Block()
    {
        // Enters the block pose with the flag already set, so ValidateBlockHit never dispatches
        // for it.
        if (actionState == VolleyActions.JUMPING)
        {
            actionState = VolleyActions.BLOCK;
            blocked = true;
        }

    }//Block the ball 

    //Auxiliar methods
    public void RaiseBall(VolleyActions p_serviceType)
    {
        // Schedules the toss that starts each service. The jumping toss goes 3 units ahead to
        // height 4 after 0.7 s; the normal toss goes 0.8 ahead to height 2.5 after 0.65 s. Any
        // other action dispatches nothing.
        Touch t = new Touch();
        t.player = this;
        switch (p_serviceType)
        {
            case VolleyActions.JUMPING_SERVICE:
                t.target = transform.position + (transform.TransformDirection(Vector3.forward)) * 3;
                t.action = VolleyActions.RAISING_BALL;
                t.height = 4;
                t.snapReference = Game.ball.transform;
                EventManager.TimedEvent(.7f, this, "PLAYER_HIT_BALL", "GAME", t);
                break;
            case VolleyActions.NORMAL_SERVICE:
                t.target = transform.position + (transform.TransformDirection(Vector3.forward)) * .8f;
                t.action = VolleyActions.RAISING_BALL;
                t.height = 2.5f;
                t.snapReference = Game.ball.transform;
                EventManager.TimedEvent(.65f, this, "PLAYER_HIT_BALL", "GAME", t);
                break;
        }

    }//Raise the ball in the service
    public Vector3 PassTarget()
    {
        // The team's touch count so far decides the kind of ball. 0 passes to the partner, 1 sets
        // near the net side of the partner, and 2 attacks. Any other count returns the zero
        // vector.
        switch (Judge.teamTouches[team])
        {
            case 0://Pass
                // Targets the partner's planar position. The y component is then overwritten with
                // 30..40 on an 80% roll, or with atributtes.levantamento otherwise.
                Vector3 passTarget = partner.position2D;
                if (Random.Range(0f, 1f) < .8f)
                    passTarget.y = Random.Range(30f, 40f);
                else
                    passTarget.y = atributtes.levantamento;
                return passTarget;

            case 1://Levantamento
                float xValue;
                if (side==CourtSides.POSITIVE)
                {
                    // Moves the target 5 units toward x = 0 and clamps it inside the player's
                    // half. A partner at x = 8 gives 3, and one at x = 4 gives −1, which is
                    // clamped to 1.
                    xValue = partner.position2D.x-5;
                    xValue = Mathf.Clamp(xValue, 1, 9);
                }
                else
                {
                    xValue = partner.position2D.x+5;
                    xValue = Mathf.Clamp(xValue, -9, -1);
                }
                Vector3 levantamentoTarget = partner.position2D;
                levantamentoTarget.x = xValue;
                levantamentoTarget.y = atributtes.levantamento;
                return levantamentoTarget;

            case 2:
                return PlayerAttackTarget();

        }
        return Vector3.zero;

    }//Get the destiny to the ball hit in the player team

    public Vector3 PlayerAttackTarget()
    {
        //Void target
        Vector3 atkTarget = Vector3.zero;

        //Recieving inputs
        float deltaXInput = Input.GetAxisRaw("Horizontal");
        // Reads the raw input axes directly, so the result reflects the local keyboard or pad,
        // whoever calls it.
        float deltaZInput = Input.GetAxisRaw("Vertical");
        // With camera2 active, both axes are inverted so the screen directions still map to the
        // same court directions.
        if (CameraManager.activeCamera == "camera2")
        {
            deltaXInput *= -1;
            deltaZInput *= -1;
        }
        //Calculating X
        switch (side)
        {
            case CourtSides.NEGATIVE:
                {
                    // Horizontal input picks a depth band on the opposite half: a negative-side
                    // player pressing right gets x in 6..9, pressing left gets 2..3, and no input
                    // gets 3..6.
                    if (deltaXInput > 0)
                        atkTarget.x = Random.Range(6f, 9f);
                    else if (deltaXInput < 0)
                        atkTarget.x = Random.Range(2f, 3f);
                    else
                        atkTarget.x = Random.Range(3f, 6f);

                    break;
                }
            case CourtSides.POSITIVE:

                {
                    // The bands mirror for the positive side: right input gives −3..−2, left gives
                    // −9..−6, and no input gives −6..−3.
                    if (deltaXInput > 0)
                        atkTarget.x = Random.Range(-3f, -2f);
                    else if (deltaXInput < 0)
                        atkTarget.x = Random.Range(-9f, -6f);
                    else
                        atkTarget.x = Random.Range(-6f, -3f);
                    break;
                }
        }
        //Calculating Z
        if (deltaZInput > 0)
            atkTarget.z = Random.Range(2.5f, 4.5f);
        else if (deltaZInput < 0)
            atkTarget.z = Random.Range(-4.5f, -2.5f);
        else
            atkTarget.z = Random.Range(-1.5f, 1.5f);
        atkTarget.y = 0;
        return atkTarget;

    }
    public Vector3 IAAttackTarget(Vector3 p_enemy0, Vector3 p_enemy1)
    {
        // Court.BestAttack picks a spot from the two enemy positions. The result is then kept 2 to
        // 9 units from x = 0 on its own sign; exactly 0 takes the negative branch and becomes −2.
        Vector3 atkTarget = Court.BestAttack(p_enemy0, p_enemy1, .5f);
        atkTarget.y = 0;
        if (atkTarget.x > 0)
            atkTarget.x = Mathf.Clamp(atkTarget.x, 2, 9);
        else
            atkTarget.x = Mathf.Clamp(atkTarget.x, -9, -2);

        return atkTarget;
    }
    public void TouchBall(Vector3 p_target)//When the player i controlling(not ai)
    {
        // Ignored while JUMPING. Otherwise the ball's area picks the touch, and OUT also tries a
        // toque, whose timer later checks the area again.
        if (actionState != VolleyActions.JUMPING)
            switch (GetArea(Game.ball.position))
            {
                case PlayerAreas.OUT:
                    {
                        Toque(p_target);
                        break;
                    }
                case PlayerAreas.UP:
                    {
                        Toque(p_target);
                        break;
                    }
                case PlayerAreas.MIDDLE:
                    {
                        Manchete(p_target);
                        break;
                    }
                case PlayerAreas.DOWN:
                    {
                        Foot(p_target);
                        break;
                    }
                case PlayerAreas.DESPERATE:
                    {
                        // A DESPERATE ball close in, under 55% of peixinhoRadius, gets a low
                        // manchete; further out it gets a dive. With peixinhoRadius 2, the cutoff
                        // is 1.1.
                        if (MathHelper.GetPlanarDistance(Game.ball.position, transform.position) < atributtes.peixinhoRadius * .55f)
                            MancheteBaixa(p_target);
                        else
                            Peixinho(p_target);
                        break;
                    }
                case PlayerAreas.JUST_TRY:
                    {
                        Peixinho(p_target);
                        break;
                    }

            }

    }
    //This methods has the same func of the previous, but it call is method from the other side of the code
    //To separate player ai from input
    public void IATouch(Vector3 p_target)
    {

        // Same mapping as TouchBall for a FREE player except that OUT does nothing. It also lets a
        // jumping player attack.
        switch (actionState)
        {
            case VolleyActions.FREE:
                switch (GetArea(Game.ball.position))
                {
                    case PlayerAreas.UP:
                        {
                            Toque(p_target);
                            break;
                        }
                    case PlayerAreas.MIDDLE:
                        {
                            Manchete(p_target);
                            break;
                        }
                    case PlayerAreas.DOWN:
                        {
                            Foot(p_target);
                            break;
                        }
                    case PlayerAreas.DESPERATE:
                        {
                            if (MathHelper.GetPlanarDistance(Game.ball.position, transform.position) < atributtes.peixinhoRadius * .55f)
                                MancheteBaixa(p_target);
                            else
                                Peixinho(p_target);
                            break;
                        }
                    case PlayerAreas.JUST_TRY:
                        {
                            Peixinho(p_target);
                            break;
                        }
                }
                break;
            case VolleyActions.JUMPING:

                switch (GetArea(Game.ball.position))
                {
                    case PlayerAreas.UP:
                        {

                            // A ball in the UP area during a jump is spiked or dropped with equal
                            // chance; the drop uses largadinhaPower 0.5.
                            float sort = Random.Range(0f, 1f);
                            if (sort < .5f)
                                Cortada(p_target);
                            else
                            {
                                largadinhaPower = .5f;
                                Largadinha(p_target);
                            }
                            break;
                        }

                }
                break;
        }
    }
    //-----------------------------------------------------------------------



    //Validate hit
    private void ValidateToqueHit(object sender, TimerEvent ev)
    {
        // This runs only for the timer's COMPLETE event, on the owner, during play.
        if (ev.type == TimerEvent.COMPLETE && nv.isMine && Game.state == GameStates.INGAME)
        {
            // The area is re-read when the timer fires, so the ball must be on this side,
            // descending, and in UP, MIDDLE or DOWN 0.15 s after the command.
            PlayerAreas ballArea = GetArea(Game.ball.position);
            if (Court.GetSide(Game.ball.position) == side && Game.ball.velocity.y < 0 &&
                (ballArea == PlayerAreas.UP ||
                ballArea == PlayerAreas.MIDDLE ||
                ballArea == PlayerAreas.DOWN))
            {
                // The stored target is replaced by the imprecise one, so later reads of
                // currentActionTarget see the offset point.
                currentActionTarget = AddImprecision(ActionsPrecision.Toque, atributtes.precision, currentActionTarget);//Calculating imprecision
                touch.target = currentActionTarget;
                touch.player = this;
                touch.action = VolleyActions.TOQUE;
                touch.snapReference = toqueRef;
                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
        }
    }//Validate toque hit
    private void ValidateMancheteHit()
    {
        // Runs on every manchete frame. It dispatches only once, through the flag, and only on the
        // owner, during INGAME, with the ball on this side.
        if (!manchete && nv.isMine && Game.state == GameStates.INGAME && Court.GetSide(Game.ball.position) == side)
            if (Game.ball.velocity.y < 0 && (GetArea(Game.ball.position) == PlayerAreas.MIDDLE || GetArea(Game.ball.position) == PlayerAreas.DOWN))
            {
                currentActionTarget = AddImprecision(ActionsPrecision.Manchete, atributtes.precision, currentActionTarget);//Calculating imprecision
                touch.target = currentActionTarget;
                touch.player = this;
                touch.action = VolleyActions.MANCHETE;
                // Picks the snap point matching the manchete variant. Any other state leaves the
                // snapReference from the previous dispatch in place.
                switch (actionState)
                {
                    case VolleyActions.MANCHETE:
                        touch.snapReference = mancheteRef;
                        break;
                    case VolleyActions.MANCHETE_FORTE1:
                        touch.snapReference = mancheteRef;
                        break;
                    case VolleyActions.MANCHETE_FORTE2:
                        touch.snapReference = mancheteRef;
                        break;
                    case VolleyActions.MANCHETE_DIREITA:
                        touch.snapReference = rightMancheteRef;
                        break;
                    case VolleyActions.MANCHETE_ESQUERDA:
                        touch.snapReference = leftMancheteRef;
                        break;
                }
                manchete = true;
                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
    }//Validate manchete hit
    private void ValidateFootHit()
    {
        // Called at command time, so the ball must already be descending in the DOWN area when
        // Foot is issued.
        if (Game.state == GameStates.INGAME && nv.isMine && Court.GetSide(Game.ball.position) == side)
        {
            if (Game.ball.velocity.y < 0 && GetArea(Game.ball.position) == PlayerAreas.DOWN)
            {
                currentActionTarget = AddImprecision(ActionsPrecision.Foot, atributtes.precision, currentActionTarget);//Calculating imprecision
                touch.target = currentActionTarget;
                touch.player = this;
                touch.action = VolleyActions.FOOT;
                touch.snapReference = footRef;
                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
        }
    }//Validate foot hit
    private void ValidatePeixinhoHit(object sender, TimerEvent ev)
    {
        // Shared by the dive and the low manchete. It fires after 0.2 s or 0.1 s respectively and
        // requires INGAME, the owner and the ball on this side.
        if (ev.type == TimerEvent.COMPLETE && nv.isMine
            && Game.state == GameStates.INGAME && Court.GetSide(Game.ball.position) == side)
        {
            PlayerAreas ballArea = GetArea(Game.ball.position);
            // Besides the area, the ball must be within the normal reach radius at that moment, so
            // the dive has to close the gap first.
            if ((ballArea == PlayerAreas.DESPERATE || ballArea == PlayerAreas.DOWN || ballArea == PlayerAreas.MIDDLE)
                && MathHelper.GetPlanarDistance(Game.ball.position, (position2D)) <= atributtes.radius)
            {

                currentActionTarget = AddImprecision(ActionsPrecision.Peixinho, atributtes.precision, currentActionTarget);//Calculating imprecision
                touch.target = currentActionTarget;
                touch.player = this;
                touch.action = VolleyActions.PEIXINHO;
                touch.snapReference = peixinhoRef;
                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
        }
    }//Validate peixinho hit
    private void ValidateCortadaHit(object sender, TimerEvent ev)
    {
        // Unlike the toque and manchete checks, this one does not test Game.state. It skips the
        // hit while Judge.lastAction is SERVING.
        if (ev.type == TimerEvent.COMPLETE && nv.isMine
            && Court.GetSide(Game.ball.position) == side && Judge.lastAction!=VolleyActions.SERVING)
        {
            PlayerAreas ballArea = GetArea(Game.ball.position);
            // The ball must be in MIDDLE or UP when the 0.2 s timer fires.
            if (ballArea==PlayerAreas.MIDDLE || ballArea==PlayerAreas.UP)
            {
                currentActionTarget = AddImprecision(ActionsPrecision.Standard, atributtes.precision, currentActionTarget);//Calculating imprecision
                touch.target = currentActionTarget;
                touch.player = this;
                touch.action = VolleyActions.CORTADA;

                if (atributtes.leftHanded)
                    touch.snapReference = leftCortadaRef;
                else touch.snapReference = rightCortadaRef;

                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
        }
    }//Validate cortada hit
    private void ValidateCortadaHitPlayer(object sender, TimerEvent ev)
    {
        if (ev.type == TimerEvent.COMPLETE && nv.isMine
            && Court.GetSide(Game.ball.position) == side && Judge.lastAction != VolleyActions.SERVING)
        {
            PlayerAreas ballArea = GetArea(Game.ball.position);
            if (ballArea == PlayerAreas.MIDDLE || ballArea == PlayerAreas.UP)
            {
                // The target is read from input when the hit happens, then offset like any other
                // spike target.
                currentActionTarget = PlayerAttackTarget();//Target from the current input
                currentActionTarget = AddImprecision(ActionsPrecision.Standard, atributtes.precision, currentActionTarget);//Calculating imprecision
                touch.target = currentActionTarget;
                touch.player = this;
                touch.action = VolleyActions.CORTADA;

                if (atributtes.leftHanded)
                    touch.snapReference = leftCortadaRef;
                else touch.snapReference = rightCortadaRef;

                EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
            }
        }
    }//Validate cortada hit with the player's attack target
    private void ValidateLargadinhaHit(object sender, TimerEvent ev)
    {
        if (ev.type == TimerEvent.COMPLETE && nv.isMine
            && Court.GetSide(Game.ball.position) == side && Judge.lastAction != VolleyActions.SERVING)
        {
            // Same gates as the spike. The touch height is set to 4, and the snap point is the
            // hand matching the handedness.
            PlayerAreas ballArea = GetArea(Game.ball.position);
            if (ballArea == PlayerAreas.MIDDLE || ballArea == PlayerAreas.UP)
                if (Court.GetSide(Game.ball.position) == side)
                {
                    currentActionTarget = AddImprecision(ActionsPrecision.Standard, atributtes.precision, currentActionTarget);//Calculating imprecision
                    touch.target = currentActionTarget;
                    touch.player = this;
                    touch.height =4;
                    touch.action = VolleyActions.LARGADINHA;

                    if (atributtes.leftHanded)
                        touch.snapReference = leftCortadaRef;
                    else touch.snapReference = rightCortadaRef;

                    EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
                }
        }
    }//Validate largadinha hit
    
    private void ValidateBlockHit()
    {
        // Checked every frame of BLOCK. The ball must be inside the block box and headed to land
        // on this side, must not come from a serve, and the block must not have dispatched yet.
        if (!blocked && nv.isMine
            && InsideDefinedArea(Game.ball.position, PlayerAreas.BLOCK)
            && Court.GetSide(Game.ball.target) == side && Judge.lastAction != VolleyActions.SERVING)
        {
            currentActionTarget = AddImprecision(ActionsPrecision.Standard, atributtes.precision, currentActionTarget);//Calculating imprecision
            // The imprecise target is flattened to y = 0 before being sent.
            currentActionTarget.y = 0;
            touch.target = currentActionTarget;
            touch.player = this;
            touch.action = VolleyActions.BLOCK;
            // The block snaps to the ball's own transform rather than a body reference.
            touch.snapReference = Game.ball.transform;
            // Set before dispatch, so the next frame's check cannot send a second block for the
            // same attempt.
            blocked = true;
            EventManager.Dispatch(this, "PLAYER_HIT_BALL", "GAME", touch);
        }
    }//Validate block hit

    //Other methods
    private Vector3 AddImprecision(float p_extraRadius, float p_precision, Vector3 p_target)
    {
        // Offsets the target by a random point in the unit disk on the xz plane, scaled by
        // p_extraRadius × (1 − p_precision). Radius 2 with precision 0.8 shifts it up to 0.4
        // units; precision 1 leaves it unchanged.
        Vector2 rand = Random.insideUnitCircle;
        Vector3 offset = new Vector3(rand.x, 0, rand.y);
        return p_target + offset * p_extraRadius * (1 - p_precision);
    }//Add imprecision to a destination


    #region Replay Methods
    public IClonable ReplayREC() {
		// Captures the root pose and every bone's world position and rotation into the reused
		// arrays. It returns the same rd object each time, so anything kept between calls has to
		// be a copy.
		Transform tr = transform;
		rd.position = tr.position;
		rd.rotation = tr.rotation;
		for(int i = 0 ; i < allBones.Length ; i++) {
			bonePos[i] = allBones[i].position;
			boneRot[i] = allBones[i].rotation;
		}
		rd.bonePos = bonePos;
		rd.boneRot = boneRot;
		return rd;
	}

	public void ReplayPLAY(object p_data, object p_data_next, float p_blend) {
		
		// Both frames must come from this player, because their bone arrays are indexed like
		// allBones.
		VolleyPlayerReplayData data      = (VolleyPlayerReplayData)p_data;
		VolleyPlayerReplayData data_next = (VolleyPlayerReplayData)p_data_next;
		
		// p_blend 0 gives the first frame and 1 the next; 0.25 places the root a quarter of the
		// way along.
		transform.position = Vector3.Lerp(data.position, data_next.position, p_blend);
		transform.rotation = Quaternion.Slerp(data.rotation, data_next.rotation, p_blend);
		
		Transform bone;
		for(int i = 0 ; i < allBones.Length ; i++) {
			bone = allBones[i];
			// Bones are written in world space after the root, so each bone lands where it was
			// recorded whatever the root interpolation did.
			bone.position = Vector3.Lerp(data.bonePos[i], data_next.bonePos[i], p_blend);
			bone.rotation = Quaternion.Lerp(data.boneRot[i], data_next.boneRot[i], p_blend);
		}
	}
	#endregion
}
