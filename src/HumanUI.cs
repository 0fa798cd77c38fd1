/*
 * Turns local button and axis input into actions for one VolleyPlayer, and makes that player react
 * to game-wide events. Initialize must run first: it binds the player, marks it human, wraps three
 * inputs in InputLog objects, registers a handler on each, and listens on the "GAME" event
 * channel. Update then runs each frame to advance the logs and move the player. The three button
 * handlers reset Game.inactivityTime. PressedAttack and PressedDefense choose an action from
 * Game.state, player.actionState and Judge.lastAction.
 */
using UnityEngine;

public class HumanUI : IController
{
	/// <summary>
	/// Set by Initialize; every handler and Update dereference it, so any call before Initialize
	/// throws a NullReferenceException.
	/// </summary>
	public VolleyPlayer player;
	
	public Vector3 movementVector;
	
	public InputLog<string> defenseButton;
	public InputLog<string> attackButton;
	public InputLog<string> jumpButton;
	
	public void Initialize(VolleyPlayer p_player)
	{	
		player = p_player;
		player.type = PlayerType.HUMAN;
		

		// Each log is built from the input name it tracks, passed exactly as written, case
		// included.
		defenseButton = new InputLog<string>( "defense" );
		attackButton  = new InputLog<string>( "attack" );
		jumpButton    = new InputLog<string>("Jump");
		
		// The handlers receive the log itself and an event whose type they test against START,
		// UPDATE and COMPLETE.
		defenseButton.AddListener( PressedDefense );
		attackButton.AddListener( PressedAttack );
		jumpButton.AddListener( PressedJump );
		
		// EventListener handles the SERVE, SCORE and STATE_CHANGED names on this channel and
		// ignores every other name.
		EventManager.AddListener( EventListener, "GAME" );
	}
	
	/// <summary>
	/// Reads the buttons and moves the player with the axes, turned round on camera2 as
	/// PlayerAttackTarget does.
	/// </summary>
	public void Update()
	{
		// Each log gets the frame time before movement is read; PressedDefense later reads
		// sender.holdTime from the defense log.
		defenseButton.Update(Time.deltaTime);
		attackButton.Update(Time.deltaTime);
		jumpButton.Update(Time.deltaTime);
		
		// Y stays zero, so movement is only on the ground plane; with camera2 active, pushing
		// right gives (-1, 0, 0).
		movementVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		if (CameraManager.activeCamera == "camera2")
			movementVector = -movementVector;
		player.Move(movementVector);
	}
	
	/// <summary>
	/// ev.param is cast according to the event name: int for SERVE and SCORE, GameStates for
	/// STATE_CHANGED. A param of another boxed type throws InvalidCastException.
	/// </summary>
	void EventListener( object sender, GlobalEvent ev )
	{
		switch( ev.name )
		{
			case "SERVE":
				// Only the player whose id matches the serving id serves; every other player is
				// told to wait.
				if( (int)ev.param == player.id )
					player.Serve();
				else
					player.WaitService();
				break;
			
			case "SCORE":
				player.Cheer( (int)ev.param );
				break;
			
			case "STATE_CHANGED":
				// Only the change to END shows the final screen; other state changes are ignored.
				if( (GameStates)ev.param == GameStates.END )
					player.FinalScreen( Judge.lastTeamScored );
				break;
			
			default:
				break;
		}
	}
	
	void PressedAttack( InputLog<string> sender, BaseEvent<InputLogEvent> ev )
	{
		// Reset on every event type, including holds and releases, before the filter below keeps
		// only START.
		Game.inactivityTime = 0;
		
		if (ev.type != InputLogEvent.START)
		{
			return;
		}
		
		// Computed once and reused by TouchBall, Block and JumpingServiceHit.
		Vector3 pos = player.PlayerAttackTarget();

		switch (Game.state)
		{
		case GameStates.INGAME:
			switch (player.actionState)
			{
			case VolleyActions.FREE:
				player.TouchBall(pos);
				break;
			case VolleyActions.JUMPING:
				// && binds tighter than ||, so this blocks when the player is within 1 of the net
				// line with the ball on the other side, or whenever the last action was CORTADA or
				// LARGADINHA. For example, x = 2 with lastAction CORTADA still blocks.
				if (Mathf.Abs(player.position2D.x) < 1.0f && Court.GetSide(Game.ball.position) != player.side || (Judge.lastAction == VolleyActions.CORTADA || Judge.lastAction == VolleyActions.LARGADINHA))
				{
					player.Block(pos);
				} else if(	Judge.lastAction != VolleyActions.JUMPING_SERVICE && 
								Judge.lastAction != VolleyActions.NORMAL_SERVICE && 
								Judge.lastAction != VolleyActions.CORTADA &&
								Judge.lastAction != VolleyActions.LARGADINHA)
				{
					// CORTADA and LARGADINHA were already sent to Block above, so this passes
					// Cortada(true) for any last action except the two services.
					player.Cortada(true);
				} else {
					// Only reached after a JUMPING_SERVICE or NORMAL_SERVICE.
					player.Cortada();
				}
				// Other action states ignore the attack button during play.
				break;
			}
			break;
		case GameStates.SERVICE:
			switch (player.actionState)
			{
			case VolleyActions.SERVING:
				player.JumpingService();
				break;
			case VolleyActions.FREE:
				player.Manchete();
				break;
			case VolleyActions.JUMPING:
				player.Cortada();
				break;
			case VolleyActions.JUMPING_SERVICE:
				// The hit needs the ball in the DOWN or MIDDLE area and jumpingServiceTimer above
				// 1.0; otherwise the press does nothing.
				if(player.GetArea(Game.ball.transform.position) == PlayerAreas.DOWN || 
				   player.GetArea(Game.ball.transform.position) == PlayerAreas.MIDDLE)
				{
					if(player.jumpingServiceTimer > 1.0f)
					{
						player.JumpingServiceHit(pos, 0.2f);
						// Switches the game to INGAME 0.6 after the hit, through the same "GAME"
						// channel.
						EventManager.TimedEvent( 0.6f, this,"CHANGE_STATE", "GAME", GameStates.INGAME);
					} 
				} 
				break;
			case VolleyActions.NORMAL_SERVICE:
				break;
			default:
				break;
			}
			
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Pressing starts a move. Holding fills largadinhaPower, and releasing or holding for 0.1
	/// triggers a largadinha.
	/// </summary>
	void PressedDefense( InputLog<string> sender, BaseEvent<InputLogEvent> ev )
	{
		Game.inactivityTime = 0;
		
		Vector3 pos;
		
		// With 0 or 1 team touches the ball is passed; on the third touch (count 2) it is aimed as
		// an attack.
		if( Judge.teamTouches[player.team] < 2  )
			pos = player.PassTarget();
		else
			pos = player.PlayerAttackTarget();
		
		if( ev.type == InputLogEvent.START )
		{
			// A new press clears the previous hold's power and hides the bar.
			player.largadinhaPower = 0;
			player.powerBar.UpdateBar( 0 );
			player.powerBar.gameObject.SetActiveRecursively( false );
			
			switch (Game.state)
			{
			case GameStates.INGAME:
				switch (player.actionState)
				{
				case VolleyActions.FREE:
					player.TouchBall(pos);
					break;
				case VolleyActions.JUMPING:
					// Blocks aim at the attack target whatever the touch count.
					pos = player.PlayerAttackTarget();
					// Same block rule as PressedAttack, but there is no Cortada fallback when it
					// fails.
					if (Mathf.Abs(player.position2D.x) < 1.0f && Court.GetSide(Game.ball.position) != player.side || (Judge.lastAction == VolleyActions.CORTADA || Judge.lastAction == VolleyActions.LARGADINHA))
						player.Block(pos);
					break;
				}
				break;
			case GameStates.SERVICE:
				switch( player.actionState )
				{
					case VolleyActions.SERVING:
						pos = player.PlayerAttackTarget();
						player.NormalService( pos );
						// The game returns to INGAME 1.3 after a normal service, compared with 0.6
						// after a jumping service.
						EventManager.TimedEvent( 1.3f, this,"CHANGE_STATE", "GAME", GameStates.INGAME);
						break;
					case VolleyActions.FREE:
						player.TouchBall( pos );
						break;
					case VolleyActions.JUMPING:
						break;
					case VolleyActions.JUMPING_SERVICE:
						break;
					default:
						break;
				}
				
				break;
			default:
				break;
			}
		}
		else
		{
			// Hold time is clamped to 0..0.1 and scaled to 0..1: holding 0.05 gives 0.5, and 0.25
			// gives 1.
			player.largadinhaPower = Mathf.Clamp( sender.holdTime, 0.0f, 0.1f );
			player.largadinhaPower = player.largadinhaPower / 0.1f;
			
			switch( ev.type )
			{
				// Release: the bar is hidden, and a jumping player away from the blocking position
				// plays a largadinha, then the handler returns.
				case InputLogEvent.COMPLETE:
					player.powerBar.UpdateBar( 0 );
					player.powerBar.gameObject.SetActiveRecursively( false );
					if( player.actionState == VolleyActions.JUMPING  )
					{
						pos = player.PlayerAttackTarget();
						// This is the negation of the position half of the block test only;
						// lastAction is not checked here.
						if (!(Mathf.Abs(player.position2D.x) < 1.0f) || Court.GetSide(Game.ball.position) == player.side)
						{
							// Only passes a target when the last action was not a service or an
							// attack; otherwise the untargeted overload runs.
							if(	Judge.lastAction != VolleyActions.JUMPING_SERVICE && 
								Judge.lastAction != VolleyActions.NORMAL_SERVICE && 
								Judge.lastAction != VolleyActions.CORTADA &&
								Judge.lastAction != VolleyActions.LARGADINHA)
								player.Largadinha( pos );
							else
								player.Largadinha();
						}
						
					}
					
					return;
				// Only UPDATE continues to the hold handling below; any other type returns.
				case InputLogEvent.UPDATE:
					break;
				default:
					return;
			}
			
			if( player.actionState == VolleyActions.JUMPING  )
			{
				player.powerBar.gameObject.SetActiveRecursively( true );
				player.powerBar.UpdateBar( player.largadinhaPower );
			}
			
			// At 0.1 the power is full, so the largadinha fires without waiting for release. The
			// log is then cancelled, and the bar's hiding is scheduled after a delay of 1.
			if( sender.holdTime >= 0.1f )
			{
				if( player.actionState == VolleyActions.JUMPING  )
				{
					pos = player.PlayerAttackTarget();
					if (!(Mathf.Abs(player.position2D.x) < 1.0f) || Court.GetSide(Game.ball.position) == player.side)
					{
						if(	Judge.lastAction != VolleyActions.JUMPING_SERVICE && 
							Judge.lastAction != VolleyActions.NORMAL_SERVICE && 
							Judge.lastAction != VolleyActions.CORTADA &&
							Judge.lastAction != VolleyActions.LARGADINHA)
							player.Largadinha( pos );
						else
							player.Largadinha();
					}
				}
			
				sender.Cancel();
				Timer.TimedFunction( 1, player.powerBar.gameObject, "SetActiveRecursively", false );
			}
		}
	}
	
	/// <summary>
	/// Only the start of a press jumps; holding or releasing just resets the inactivity time.
	/// </summary>
	void PressedJump( InputLog<string> sender, BaseEvent<InputLogEvent> ev )
	{
		Game.inactivityTime = 0;
		
		if (ev.type != InputLogEvent.START)
		{
			return;
		}
		
		player.Jump();
	}
}
