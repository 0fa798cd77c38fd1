/*
 * Drives a computer-controlled volleyball player one frame at a time. Update does nothing until
 * SetupEnvironment has found the partner, both opponents and the ball. It then caches ball sides,
 * touch counts and planar distances into fields, and picks an intention from the game state and
 * the last toucher. That intention becomes a movement mode and an action, which Resolve applies to
 * the player. Every later step reads the fields cached earlier in the same frame, so the order of
 * calls in Update matters. EventListener handles GAME events: it resets the service flags, starts
 * the serve or the wait, and triggers cheering and the final screen.
 */
using UnityEngine;

public partial class VolleyIA : IController {
	/// <summary>
	/// The three decision layers, rewritten every frame by UpdateIntention, UpdateMovePattern and
	/// UpdateActionPattern, and shown by ToString.
	/// </summary>
	public IAIntention intention;
	public IAMovePattern movePattern;
	public IAActionPattern actionPattern;
	
	public VolleyPlayer player;
	public VolleyPlayer partner;
	/// <summary>
	/// The two players of the other team, taken from Game.players by id: ids 0 and 1 face ids 2 and
	/// 3.
	/// </summary>
	public VolleyPlayer[] enemy;
	public Ball2 ball;
	/// <summary>
	/// Id of the player who serves next, taken from the SERVE event parameter.
	/// </summary>
	public int nextService;
    /// <summary>
    /// Court side of the ball's landing target; ballCurrentSide is the side of the ball's present
    /// position.
    /// </summary>
    private CourtSides ballNextSide;
    private CourtSides ballCurrentSide;
    /// <summary>
    /// Touches in the current rally, read from Judge.teamTouches for this player's team and for the
    /// enemy team.
    /// </summary>
    private int ballHits;
    private int enemyballHits;
    private float ballTargetPartnerDistance;
    private float ballTargetPlayerDistance;
    private float ballHeight;
    private CourtSides enemySide;
    private float playerBallDistance;
    private float partnerBallDistance;
    private float defensePositionDistance;
    private float servicePositionDistance;
	
	public bool hasServed;
    private bool setupComplete;
    private IAIntention partnerIntention;
    /// <summary>
    /// Planar gap below which the player stops walking toward its goal.
    /// </summary>
    private float minimumTargetDistanceMove = 0.5F;
    /// <summary>
    /// Reach from the landing point within which a pass or an attack is attempted; the default
    /// attack branch doubles it.
    /// </summary>
    private float minimumTargetDistanceAction = 0.8F;
    /// <summary>
    /// Largest distance from the net, as abs(x), at which a jumping spike is tried.
    /// </summary>
    private float minimumSpikeDistance = 5.0F;
	private bool partnerIA;
    private Vector3 blockPos;
    private VolleyPlayer closestEnemy;
    private float playerNetDistance;
    private Randomize random;
    /// <summary>
    /// Set by BALL_HIT_GROUND and cleared by SERVE; while it is set, a ball coming to this side
    /// gets a WAIT intention.
    /// </summary>
    private bool ballHitGround;

    public VolleyIA() {

    }

	/// <summary>
	/// Only marks the player as AI and subscribes to the GAME channel. The partner, opponents and
	/// ball are looked up later by SetupEnvironment.
	/// </summary>
	public void Initialize(VolleyPlayer p_player) {
        setupComplete = false;
		player = p_player;
		player.type = PlayerType.IA;
        random = new Randomize();
		EventManager.AddListener(EventListener, "GAME");
		
    }
	
    /// <summary>
    /// Once every reference is found, this returns true at once. A missing partner, opponent, ball
    /// or player transform returns false, so Update skips the frame and retries on the next one.
    /// </summary>
    public bool SetupEnvironment() {
        if (setupComplete) return true;
        //SETUP PARTNER
        partner = player.partner;
        if (partner == null) {
            return false;
        }
        //SETUP ENEMIES
        if (enemy == null) {
            enemy = new VolleyPlayer[2];
        }
        // Example: a player with id 1 gets enemies 2 and 3, and a player with id 3 gets enemies 0
        // and 1.
        if (player.id < 2) {
            enemy[0] = Game.players[2];
            enemy[1] = Game.players[3];
        } else {
            enemy[0] = Game.players[0];
            enemy[1] = Game.players[1];
        }
        
        if (enemy[0] == null) {
            return false;
        }
        if (enemy[1] == null) {
            return false;
        }
		if (enemy[0] != null) {
			// The enemy side is fixed from the first opponent's position when setup completes.
			enemySide = Court.GetSide(enemy[0].transform.position);
		}
		
		
        ball = Game.ball;
        if (ball == null) {
            return false;
        }
        
        //CHECK FOR NULL PLAYER
        if (!player.transform) {
            return false;
        }
		setupComplete = true;
        return true;
    }
	
	/// <summary>
	/// During SERVICE, the server serves, its partner waits and the receiving team defends. In
	/// game, a ball heading to the enemy side means defense. On this side, after an enemy touch or
	/// before any touch, whichever teammate is nearer the landing point plays the ball. After a
	/// teammate's touch, the next touch is an attack or a pass, and the last toucher defends.
	/// </summary>
	void UpdateIntention() {
        switch (Game.state) {
            case GameStates.SERVICE:
                if (nextService == player.id) {
                    intention = IAIntention.SERVICE;
                    random.Clear();
                } else if (nextService == partner.id) {
                    intention = IAIntention.WAIT;
                    random.Clear();
                } else {
                    intention = IAIntention.DEFENSE;
                    random.Clear();
                }
	            break;
	        case GameStates.INGAME:
			intention = IAIntention.DEFENSE;
                if (ballNextSide == enemySide) {
                    intention = IAIntention.DEFENSE;
                    random.Clear();
                } else {
				if (Judge.lastCharTouched == enemy[0].id || Judge.lastCharTouched == enemy[1].id || Judge.lastCharTouched < 0) {
					// Example: with the partner 2.0 from the target and this player 3.5 away, this
					// player defends.
					if (ballTargetPartnerDistance < ballTargetPlayerDistance) {
						intention = IAIntention.DEFENSE;
						random.Clear();
					} else {
						random.Clear();
						intention = IAIntention.COOP;
					}
				} else {
					// Two team touches already made leaves one touch, so it must be an attack. A
					// roll below 0.01 or being mid-jump also turns the touch into an attack early.
					if (ballHits >= 2 || (random.Random(true) < 0.01f) || player.actionState == VolleyActions.JUMPING) {
						intention = Judge.lastCharTouched == player.id ? IAIntention.DEFENSE: IAIntention.ATTACK;
					} else {
						intention = Judge.lastCharTouched == player.id ? IAIntention.DEFENSE: IAIntention.COOP;
                        random.Clear();
					}
				}
                // This overrides the choices above once the ball has landed.
                if (ballHitGround) {
                    intention = IAIntention.WAIT;
                    random.Clear();
                }
            }
	            break;
	        default:
	        	intention = IAIntention.WAIT;
	            random.Clear();
	            break;
	    }

		
	}

	void UpdateMovePattern() {
        switch (intention) {
            case IAIntention.SERVICE:
                movePattern = IAMovePattern.SERVICE;
                break;
            case IAIntention.ATTACK:
                // An attacker whose partner is nearer the landing point holds its defensive spot.
                // If the partner made the last touch, the attacker always goes for the ball
                // instead.
                if (ballTargetPartnerDistance < ballTargetPlayerDistance) {
                    movePattern = IAMovePattern.DEFENSE;
                } else {
                    movePattern = IAMovePattern.BALL_TARGET;
                }
                if (Judge.lastCharTouched == partner.id)
                {
                    movePattern = IAMovePattern.BALL_TARGET;
                }
                break;
            case IAIntention.WAIT:
                movePattern = IAMovePattern.NONE;
                // During service, only the server's partner gets WAIT, and it still walks to its
                // defensive spot.
                if (Game.state == GameStates.SERVICE) {
                    movePattern = IAMovePattern.DEFENSE;
                }
                break;
            case IAIntention.DEFENSE:
                movePattern = IAMovePattern.DEFENSE;
                // Blocks only when the ball is on the enemy side after two enemy touches and this
                // player is nearer the ball than its partner, so just one teammate goes to block.
                if (ballCurrentSide == enemySide && enemyballHits >= 2 && playerBallDistance < partnerBallDistance) {
                    movePattern = IAMovePattern.BLOCK;
                }
                break;
            case IAIntention.COOP:
                movePattern = IAMovePattern.BALL_TARGET;
                break;
        }
	}

	void UpdateActionPattern()
	{
        switch (intention)
        {
            case IAIntention.SERVICE:
                actionPattern = IAActionPattern.SERVICE;
                break;
            case IAIntention.ATTACK:
                actionPattern = IAActionPattern.ATTACK;
                // A ball last touched by the other team that will land outside the court is left
                // alone.
                if (Judge.lastTeamTouched != player.team && !Court.Inside(ball.target))
                {
                    actionPattern = IAActionPattern.NONE;
                }
                break;
            case IAIntention.DEFENSE:
                if (ballNextSide != player.side)
                {
                    actionPattern = IAActionPattern.PASS;
                }
                else
                {
                    actionPattern = IAActionPattern.NONE;
                }

                // Nothing is attempted while the ball is still over the enemy side.
                if (ballCurrentSide == enemySide)
                {
                    actionPattern = IAActionPattern.NONE;
                }

                break;
            case IAIntention.COOP:
                actionPattern = IAActionPattern.PASS;
                if (Judge.lastTeamTouched != player.team && !Court.Inside(ball.target))
                {
                    actionPattern = IAActionPattern.NONE;
                }
                break;
            case IAIntention.WAIT:
                actionPattern = IAActionPattern.NONE;
                break;
        }
		
		// A BLOCK movement forces a block action whatever the intention was.
		switch (movePattern)
		{
		case IAMovePattern.BLOCK:
			actionPattern = IAActionPattern.BLOCK;
			break;
		}
        // This final override stops the last toucher from acting, so one player never takes two
        // touches in a row.
        if (Judge.lastCharTouched == player.id) {
            actionPattern = IAActionPattern.NONE;
        }
	}

    void Resolve() {
        ResolveMovement();
        ResolveAction();
    }

    void ResolveMovement() {
        switch (movePattern) {
            case IAMovePattern.BALL_TARGET:
                // While jumping or in CORTADA or LARGADINHA, the player steers toward the ball's
                // current position instead of its landing target.
                if (player.actionState != VolleyActions.JUMPING &&
                    player.actionState != VolleyActions.CORTADA &&
                    player.actionState != VolleyActions.LARGADINHA
                    ) {
					if (ballTargetPlayerDistance >= minimumTargetDistanceMove) {
                        Vector3 dir = ball.target - player.transform.position;
                        // The direction is flattened to the ground plane so movement stays
                        // horizontal; a gap under 0.5 stops the player.
                        dir.y = 0;
                        player.Move(dir.normalized);
					} else {
                        player.Move(Vector3.zero);
                    }
				
                } else {
					float dist = MathHelper.GetPlanarDistance(ball.position, player.position2D);
					if (dist >= minimumTargetDistanceMove) {
                        Vector3 dir = ball.position - player.transform.position;
                        dir.y = 0;
                        player.Move(dir.normalized);
					} else {
                        player.Move(Vector3.zero);
                    }
                }
                break;
            case IAMovePattern.DEFENSE:
                if (defensePositionDistance >= minimumTargetDistanceMove) {
                    Vector3 dir = Court.BestPosition(partner.transform.position, enemy[0].transform.position, enemy[1].transform.position) - player.transform.position;
                    dir.y = 0;
                    player.Move(dir.normalized);
                } else {
                    player.Move(Vector3.zero);
                }
                break;
            case IAMovePattern.NONE:
                player.Move(Vector3.zero);
                break;
            case IAMovePattern.SERVICE:
                // The server only adjusts while in SERVING and before serving, and only along z.
                // dir.z / abs(dir.z) gives ±1; for example, a target 3 units toward negative z
                // yields (0,0,-1).
                if (servicePositionDistance >= 0.1f && player.actionState == VolleyActions.SERVING && !hasServed) {
                    Vector3 target = Court.BestPosition(partner.transform.position, enemy[0].transform.position, enemy[1].transform.position);
                    Vector3 pos = player.transform.position;
                    Vector3 dir = target - pos;
                    dir.x = 0;
                    dir.y = 0;
                    dir.z = dir.z / Mathf.Abs(dir.z);
                    player.Move(dir);
                } else {
                    player.Move(Vector3.zero);
                }
                break;
            case IAMovePattern.BLOCK:
                Vector3 toBlockPos = blockPos - player.transform.position;
                toBlockPos.y = 0;
                // A 0.08 tolerance lets the player settle onto the block spot.
                if (toBlockPos.magnitude > 0.08f) {
                    player.Move(toBlockPos.normalized);
                } else {
                    player.Move(Vector3.zero);
                }
                break;
        }
    }
    void ResolveAction() {
		// With more than two team touches, no further action is taken.
		if (ballHits > 2) {
			actionPattern = IAActionPattern.NONE;
		}
        switch (actionPattern) {
            case IAActionPattern.ATTACK:
		
            // Any movement other than BALL_TARGET uses a reach of twice
            // minimumTargetDistanceAction (1.6), measured to the ball, and a ±2.5 height window.
            // BALL_TARGET measures 0.8 to the landing point and uses ±3.0.
            switch (movePattern) {
			default:
				if (MathHelper.GetPlanarDistance(ball.position, player.position2D) <= minimumTargetDistanceAction * 2.0F) {
					PlayerAreas area = player.GetArea(ball.position);
					// A break here leaves only the inner switch, which skips the attack from
					// DESPERATE or JUST_TRY areas.
					if (area == PlayerAreas.DESPERATE || area == PlayerAreas.JUST_TRY) {
						break;
					}
					if (playerNetDistance <= minimumSpikeDistance) {
						// Jump reach is body height plus maximum jump. With height 2 and jump 1.5,
						// reach is 3.5. A ball 1.0 to 6.0 high within 6 units triggers a jumping
						// spike. A lower ball is struck only while it falls, and a higher one not
						// at all.
						float playerJumpHeight = player.atributtes.height + player.atributtes.maxJumpHeight;
						if (ballHeight <= playerJumpHeight + 2.5f) {
							if (ballHeight >= playerJumpHeight - 2.5f) {
				                if (playerBallDistance <= 6.0F) {
				                    player.Jump();
				                    player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
				                }
							} else if (ball.velocity.y < 0.0F) {
				                player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
							}
						}
					} else if (ball.velocity.y < 0.0F) {
						player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
					}
				}
				break;
			case IAMovePattern.BALL_TARGET:
	                if (ballTargetPlayerDistance <= minimumTargetDistanceAction) {
						PlayerAreas area = player.GetArea(ball.position);
						if (area == PlayerAreas.DESPERATE || area == PlayerAreas.JUST_TRY) {
							break;
						}
						if (playerNetDistance <= minimumSpikeDistance) {
							float playerJumpHeight = player.atributtes.height + player.atributtes.maxJumpHeight;
							if (ballHeight <= playerJumpHeight + 3.0F) {
								if (ballHeight >= playerJumpHeight - 3.0F) {
					                if (playerBallDistance <= 6.0F) {
					                    player.Jump();
					                    player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
					                }
								} else if (ball.velocity.y < 0.0F) {
					                player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
								}
							}
						} else if (ball.velocity.y < 0.0F) {
			                player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
						}
	                } else {
	                // Even out of reach of the landing point, a falling ball in the MIDDLE or
	                // DESPERATE area is played, provided the target is at least a body radius
	                // away.
	                PlayerAreas area = player.GetArea(ball.position);
	                    if (area == PlayerAreas.MIDDLE || area == PlayerAreas.DESPERATE) {
	                        if (ball.velocity.y < 0.0F && ballTargetPlayerDistance >= player.atributtes.radius) {
	                            player.IATouch(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));           
	                        }
	                    }					
					}
				break;
			}
			
			
                break;
    		case IAActionPattern.BLOCK:
                // The block jump fires only if the enemy nearest the ball is jumping, and the ball
                // is 4 to 7 high and within 6 units.
                if (closestEnemy.actionState == VolleyActions.JUMPING && ballHeight <= 7.0F && ballHeight >= 4.0F && playerBallDistance <= 6.0F) {
                    player.Jump();
                    player.Block(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
                }
                break;
            case IAActionPattern.PASS:
	            	if (ballTargetPlayerDistance <= minimumTargetDistanceAction) {
						PlayerAreas area = player.GetArea(ball.position);
						if (area == PlayerAreas.DESPERATE || area == PlayerAreas.JUST_TRY) {
							break;
						}	                
						// Passes wait until the ball is descending.
						if (ball.velocity.y < 0.0F) {
		                    player.IATouch(player.PassTarget());
		                }
					} else {
						PlayerAreas area = player.GetArea(ball.position);
                    	if (area == PlayerAreas.MIDDLE || area == PlayerAreas.DESPERATE) {
			                if (ball.velocity.y < 0.0F && ballTargetPlayerDistance >= player.atributtes.radius) {
			                    player.IATouch(player.PassTarget());           
			                }
			            }
					}
                break;
            case IAActionPattern.SERVICE:
                // Serves once lined up within 0.2 on z. A coin flip picks the serve. A standing
                // serve hits after 1 s and switches to INGAME 1.3 s later. A jumping serve jumps
                // at 2 s, hits at 3.1 s and switches 0.5 s after that.
                if (servicePositionDistance < 0.2f && !hasServed) {
                    float rand = Random.Range(0.0F, 1.0F);
                    if (rand < 0.5F) {
                        Timer timer = new Timer(1.0F);
                        timer.AddListener(delegate(object sender, TimerEvent ev) {
                            if (ev.type == TimerEvent.COMPLETE) {
                                player.NormalService(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position));
                                EventManager.TimedEvent(1.3f, this, "CHANGE_STATE", "GAME", GameStates.INGAME);
                            }
                        });
                        timer.Start();
                    } else {
                            // IAJumpingService is scheduled by its name as a string, so renaming
                            // that method breaks the jumping serve.
                            Timer.TimedFunction(2.0F, this, "IAJumpingService");
                            Timer timer = new Timer(3.1F);
                            timer.AddListener(delegate(object sender, TimerEvent ev) {
                                if (ev.type == TimerEvent.COMPLETE) {
                                player.JumpingServiceHit(player.IAAttackTarget(enemy[0].transform.position, enemy[1].transform.position), 0.2F);
                                EventManager.TimedEvent(0.5F, this, "CHANGE_STATE", "GAME", GameStates.INGAME);
                                }
                            });
                            timer.Start();
                    }
                    // This is set right away so later frames do not schedule the serve again while
                    // the timers are running.
                    hasServed = true;
                }
                break;
            case IAActionPattern.NONE:
                break;
        }
    }

    public void IAJumpingService() { player.JumpingService(); }

	void EventListener(object sender, GlobalEvent ev){
		switch (ev.name) {
		case "SERVE":
            ballHitGround = false;
            // The event parameter is the server's id, and clearing both flags starts a fresh
            // rally.
            nextService = (int)ev.param;
			hasServed = false;
			if (nextService == player.id) {
				player.Serve();
			} else {
				player.WaitService();
			}
			break;
        case "BALL_HIT_GROUND":
            intention = IAIntention.WAIT;
            ballHitGround = true;
            break;
        case "CHANGE_STATE":
            // hasServed tracks the requested state: true for INGAME, false for any other state.
            hasServed = ((GameStates)ev.param == GameStates.INGAME);
            break;
        case "SCORE":
            // The score event's int parameter is handed to Cheer.
            player.Cheer((int)ev.param);
            break;
        case "STATE_CHANGED":
            if ((GameStates)ev.param == GameStates.END) {
                player.FinalScreen(Judge.lastTeamScored);
            }
            break;
        }
		
	}

    //Computes the environment fields (ball sides and hits, distances, block position, closest enemy)
    void UpdateEnvironment() {
        ballNextSide = Court.GetSide(ball.target);
        ballCurrentSide = Court.GetSide(ball.position);
        ballHits = Judge.teamTouches[player.team];
        enemyballHits = Judge.teamTouches[enemy[0].team];
        ballTargetPartnerDistance = MathHelper.GetPlanarDistance(ball.target, partner.position2D);
        ballTargetPlayerDistance = MathHelper.GetPlanarDistance(ball.target, player.position2D);
        ballHeight = ball.y;
        playerBallDistance = MathHelper.GetPlanarDistance(ball.position, player.position2D);
        partnerBallDistance = MathHelper.GetPlanarDistance(ball.position, partner.position2D);
        Vector3 bestPosition = Court.BestPosition(partner.transform.position, enemy[0].transform.position, enemy[1].transform.position);
        defensePositionDistance = MathHelper.GetPlanarDistance(bestPosition, player.position2D);
        // The server only slides along z, so only the z gap counts.
        servicePositionDistance = Mathf.Abs(bestPosition.z - player.transform.position.z);
        // On equal distances, enemy[1] is chosen.
        closestEnemy = MathHelper.GetPlanarDistance(ball.position, enemy[0].position2D) < MathHelper.GetPlanarDistance(ball.position, enemy[1].position2D) ? enemy[0] : enemy[1];
        // The block is at the net on this side, facing the enemy nearest the ball.
        blockPos = new Vector3(player.side == CourtSides.POSITIVE ? .5f : -.5f, 0, closestEnemy.transform.position.z);
        // blockPos places the net at x = 0, so abs(x) is this player's distance to it.
        playerNetDistance = Mathf.Abs(player.transform.position.x);
    }

    public void Update() {
        if (!SetupEnvironment()) return;
        UpdateEnvironment();
        UpdateIntention();
        UpdateMovePattern();
        UpdateActionPattern();
        Resolve();
    }
    public override string ToString() {
        if (ball == null) return "";
        return "P" + player.id + "[" + intention + "," + movePattern + "," + actionPattern + "," + player.GetArea(ball.position) + "]" + "@" + ballTargetPlayerDistance;
    }
}
