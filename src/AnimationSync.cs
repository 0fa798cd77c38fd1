/*
 * Keeps a remote player's parent object in step with its owner over Unity networking. The owning
 * side packs the parent's position, yaw, movement state and animation key into two ints on each
 * serialization. Receivers unpack them and push a timestamped state into a 20-slot buffer. Each
 * frame, they place the parent at a point interpolated 0.2 seconds in the past. Nothing runs until
 * the GAME event INITIALIZATIONS_DONE calls Initialize.
 */
using UnityEngine;

public class AnimationSync : MonoBehaviour {
	bool activated;
	private Transform transform;
	new private NetworkView networkView;
	
	Vector3 position, newPosition;
	Quaternion rotation, newRotation;
	
	VolleyPlayer player;
	
	int actionState, movementState;
	
	Transform father;
	
	int posX, posY, posZ, quatY, quatW;
	int firstData, secondData;
	
	private class SyncState {
		public double timeStamp;
		public Vector3 position;
		public Quaternion rotation;
		public int actionState;
		public int movementState;
	}
	
 	/// <summary>
 	/// Newest state sits at index 0; timeStampCount says how many slots hold data, up to 20.
 	/// </summary>
 	private SyncState[] syncStateBuffer; 
    private int timeStampCount;
 
    double interpolationBackTime = 0.2;
	
	void Start(){
		syncStateBuffer = new SyncState[20];
		
		activated = false;
		transform = base.transform;
		networkView = base.networkView;
		
		father = transform.parent;
		
		EventManager.AddListener(EventListener, "GAME");
	}
	
	void Initialize(){
		// A parent whose name ends in 2 maps to Game.players[2]; only one trailing character is
		// read.
		player = Game.players[ int.Parse( transform.parent.name[transform.parent.name.Length-1].ToString() )];
		activated = true;
	}
	
	// UPDATE!!!
	void Update(){
		// Only views this peer does not own are moved here; on the owner the parent's transform is
		// the source written out in OnSerializeNetworkView.
		if(!networkView.isMine && activated){
			switch(Game.state){
				case GameStates.INGAME:
				case GameStates.SERVICE:
				case GameStates.STANDBY:
				case GameStates.BEGINING:
					if(syncStateBuffer[0] != null){
						double timeStamp = Network.time;
						
						double interpolationTime = timeStamp - this.interpolationBackTime; 
						
						if (this.syncStateBuffer[0].timeStamp > interpolationTime){
							for (int i=0; i < this.timeStampCount; i++){
								// Walks from newest to oldest for the first state at or before
								// interpolationTime, falling back to the oldest held; lhs is the
								// next newer state. Example: rhs at 10.0, lhs at 10.1,
								// interpolationTime 10.05 gives t = 0.05 / 0.1 = 0.5.
								if (this.syncStateBuffer[i].timeStamp <= interpolationTime || i == this.timeStampCount - 1){
									SyncState lhs = this.syncStateBuffer[Mathf.Max(i - 1, 0)];
									SyncState rhs = this.syncStateBuffer[i];
									
									double length = lhs.timeStamp - rhs.timeStamp;
									float t = 0.0F;
									
									if (length > 0.0001){
										t = (float)((interpolationTime - rhs.timeStamp) / length);								
									}
									
									father.position = Vector3.Lerp(rhs.position, lhs.position, t);
									father.rotation = Quaternion.Slerp (rhs.rotation, lhs.rotation, t);
									
									break;
								}
							}
						}
						else{
							// When even the newest state is older than the render time, the parent
							// snaps to it rather than moving past it.
							father.position = syncStateBuffer[0].position;
							father.rotation = syncStateBuffer[0].rotation;
						}
			            
			            player.animationManager.Update();
						player.UpdateEffects();
					}
				break;
				case GameStates.END:
					player.animationManager.Update();
				break;
			}
		}
	}
	
	void OnSerializeNetworkView(BitStream p_stream, NetworkMessageInfo p_info){
		if(activated){
			if (p_stream.isWriting){
				// Each axis maps its range onto 0..1024 for a 10-bit field: x covers -12..12, z
				// -9..9, y -1..14. For x = 0 this gives (12 / 24) * 1024 = 512, which decodes as
				// 512 / 1024 * 24 - 12 = 0.
				posX = (int)(((father.position.x + 12) / 24) * 1024);
				posZ = (int)(((father.position.z + 9) / 18) * 1024);
				posY = (int)(((father.position.y + 1) / 15) * 1024);
				
				quatY = (int)(((father.rotation.y + 1) / 2) * 1024);
				quatW = (int)(((father.rotation.w + 1) / 2) * 1024);
				
				// Layout: posX in bits 22-31, posZ in 12-21, posY in 2-11, movementState in bits
				// 0-1. secondData puts quatY and quatW in the same two upper slots and the
				// animation key in the low bits, which are read back with a 6-bit mask.
				firstData = 0;
				
				posX <<= 22;
				posZ <<= 12;
				posY <<= 2;
				
				firstData |= posX;
				firstData |= posZ;
				firstData |= posY;	
				firstData |= (int)player.movementState;
				
				secondData = 0;
				
				quatY <<= 22;
				quatW <<= 12;
				
				secondData |= quatY;
				secondData |= quatW;
				secondData |= (int)player.animationKey.value;
				
				p_stream.Serialize(ref firstData);
				p_stream.Serialize(ref secondData);
			}
			else{
				p_stream.Serialize(ref firstData);
				p_stream.Serialize(ref secondData);
				
				posX = ((firstData >> 22) & 1023);
				posZ = ((firstData >> 12) & 1023);
				posY = ((firstData >> 2) & 1023);
				
				movementState = (firstData & 3);
				
				quatY = ((secondData >> 22) & 1023);
				quatW = ((secondData >> 12) & 1023);
				
				actionState = (secondData & 63);
				
				position.x = ((posX / 1024f) * 24) - 12;
				position.z = ((posZ / 1024f) * 18) - 9;
				position.y = ((posY / 1024f) * 15) - 1;
				rotation.y = ((quatY / 1024f) * 2) - 1;
				rotation.w = ((quatW / 1024f) * 2) - 1;
				
				// Only yaw is carried, so the x and z components are zeroed.
				rotation.x = 0;
				rotation.z = 0;
				
				for (int i = syncStateBuffer.Length - 1; i >= 1; i--) { 
                    this.syncStateBuffer[i] = this.syncStateBuffer[i - 1]; 
                } 
                  
                // Save currect received state as 0 in the buffer, discard old ones
                SyncState syncState = new SyncState(); 
                syncState.timeStamp = p_info.timestamp; 
                syncState.position = position; 
                syncState.rotation = rotation; 
      
                syncStateBuffer[0] = syncState; 
      
                timeStampCount = Mathf.Min(timeStampCount + 1, syncStateBuffer.Length); 
				
				// Action and movement states apply at once rather than through the delayed buffer.
				player.animationKey.value = (VolleyAnimations)actionState;
				player.movementState = (PlayerMovements)movementState;
			}
		}
	}
	
	void EventListener(object sender, GlobalEvent ev){
		switch(ev.name){
			case "INITIALIZATIONS_DONE":
				Initialize();
			break;
		}
	}
}
