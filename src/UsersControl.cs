/*
 * Maintains the lobby's table of connected users, keyed by user id, and keeps it in step across
 * peers through RPCs. On connection a registered client broadcasts RegisterUser. A guest first
 * asks the server for a negative id through RequestGuestId and registers once IncomingGuestId
 * arrives. Non-guest entries are filled in later by the asynchronous profile callback GetProfile.
 * RemoveUser deletes an entry and tears down or frees the room it owned or sat in.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class UsersControl : MonoBehaviour {
	public static Hashtable users = null;
	public static int onlinePlayers = 0;
	/// <summary>
	/// Indexed by guest slot; a positive value is the seconds left before slot i, id -i, may be
	/// handed out again.
	/// </summary>
	float[] guests = null;
	bool waitingCredentials;
	
	void Start () {
		waitingCredentials = false;
		users = new Hashtable();
		EventManager.AddListener(EventListener, "USER");
	}
	
	void Update(){
		onlinePlayers = users.Count;
		
		if(Main.appType == ApplicationType.LOBBY_SERVER && guests != null){
			for(int i = 0; i < guests.Length; i++){
				// While guest -i is still listed, its timer is reset to 21600 s (six hours). Once
				// the guest leaves, the timer counts down and is clamped to 0, which frees the
				// slot.
				if(guests[i] > 0){
					if(users != null && users.ContainsKey(-1 * i)){
						guests[i] = 21600f;
					}
					guests[i] -= Time.deltaTime;
					if(guests[i] <= 0){
						guests[i] = 0;
					}
				}
			}	
		}
	}
	
	void EventListener(object p_sender, GlobalEvent p_evt){
		switch(p_evt.name){
			case "REGISTER_USER_ON_SPECIFIED_CLIENT":
				RegUserData reg = (RegUserData)p_evt.param;
				networkView.RPC("RegisterUser", reg.target, reg.user.userId, reg.user.type, reg.user.ip, reg.user.port, reg.user.netPlayer);
			break;
			case "REMOVE_USER":
				// A client sends the RPC to everyone including itself. The server sends to the
				// others and then removes locally, because RPCMode.Others excludes the sender.
				int id = (int)p_evt.param;
				if(Network.isClient){
					networkView.RPC("RemoveUser", RPCMode.All, id);
				}
				else if(Network.isServer){
					networkView.RPC("RemoveUser", RPCMode.Others, id);
					RemoveUser(id);
				}
				
			break;
		}
	}
	
	[RPC]
	public void RegisterUser(int p_userId, int p_type, string p_ip, int p_port, NetworkPlayer p_caller){
		// A registration for an id already in the table is ignored.
		if(!users.ContainsKey(p_userId)){
			UserData user = new UserData();
			user.netPlayer = p_caller;
			user.userId = p_userId;
			user.type = p_type;
			user.ip = p_ip;
			user.port = p_port;
			
			if(user.type != (int)ClientType.GUEST){
				user.userNick = AllTexts.GetText("player");
				// Non-guests show a placeholder nick until GetProfile fills the entry and sets
				// ready.
				DataManager.GetProfile(user.userId, GetProfile);
			}
			else{
				user.userNick = AllTexts.GetText("visitor") + Mathf.Abs(p_userId);
				user.ready = true;
				// When the registered caller is this peer, Game.user gets a field-by-field copy of
				// the entry.
				if(p_caller == Network.player){
					Game.user = new UserData();
					Game.user.controlRoom = user.controlRoom;
					Game.user.gamesPlayed = user.gamesPlayed;
					Game.user.inRoom = user.inRoom;
					Game.user.medals = user.medals;
					Game.user.netPlayer = Network.player;
					Game.user.ready = user.ready;
					Game.user.roomName = user.roomName;
					Game.user.type = user.type;
					Game.user.userEmail = user.userEmail;
					Game.user.userId = user.userId;
					Game.user.userNick = user.userNick;
					Game.user.ip = user.ip;
					Game.user.port = user.port;
					Game.user.victoryCount = user.victoryCount;
				}
			}
			
			EventManager.Dispatch(this, "UPDATE_USER_LIST", "USER");
			
			if(!users.ContainsKey(user.userId)){
				users.Add(user.userId, user);
			}
		}
	}
	
	public void GetProfile(string p_error, string p_data){
		bool hasError = false;
		if(p_error == null || p_error == ""){
			if(p_data.Length > 0){
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				// Escaped angle brackets are turned back into markup before parsing, and with
				// XmlResolver null no external resources are fetched.
				doc.LoadXml(p_data.Replace("&lt;", "<").Replace("&gt;", ">"));
				
				string nickname = "", email = "";
				int userId = -1, statusCode = -4;
				XmlNode node = doc.GetElementsByTagName("status")[0];
				if(node != null){
					try{ statusCode = int.Parse(node.InnerText); }
					catch(Exception e){ WebDebugger.Log("UsersControl.UpdateProfile(): Exception: " + e.ToString()); hasError = true; }
					
					// Only status 0 proceeds. The entry is updated only if its userid is already
					// in the table and both the nickname and email tags exist; otherwise nothing
					// changes.
					if(statusCode == 0 && !hasError){
						node = null; node = doc.GetElementsByTagName("userid")[0];
						if(node != null){
							try{ userId = int.Parse(node.InnerText); }
							catch(Exception e){WebDebugger.Log("UsersControl.UpdateProfile(): Exception: " + e.ToString()); hasError = true;}
							
							if(!hasError && users.ContainsKey(userId)){
								node = null; node = doc.GetElementsByTagName("nickname")[0];
								if(node != null){
									nickname = node.InnerText;
									
									node = null; node = doc.GetElementsByTagName("email")[0];
									if(node != null){
										email = node.InnerText;
										
										UserData temp = (UserData)users[userId];
										temp.userNick = nickname;
										temp.userEmail = email;
										temp.medals = int.Parse(doc.GetElementsByTagName("points")[0].InnerText);
										temp.victoryCount = int.Parse(doc.GetElementsByTagName("wins")[0].InnerText);
										temp.gamesPlayed = int.Parse(doc.GetElementsByTagName("games")[0].InnerText);
										temp.rankingPosition = int.Parse(doc.GetElementsByTagName("position")[0].InnerText);
										temp.ready = true;
										DebugConsole.Log("Profile updated: ID: " + temp.userId + " | EMAIL: " + temp.userEmail + " | NICK: " + temp.userNick);
										
										if(temp.netPlayer == Network.player){
											Game.user = new UserData();
											Game.user.controlRoom = temp.controlRoom;
											Game.user.gamesPlayed = temp.gamesPlayed;
											Game.user.inRoom = temp.inRoom;
											Game.user.medals = temp.medals;
											Game.user.netPlayer = Network.player;
											Game.user.ready = temp.ready;
											Game.user.roomName = temp.roomName;
											Game.user.type = temp.type;
											Game.user.userEmail = temp.userEmail;
											Game.user.userId = temp.userId;
											Game.user.userNick = temp.userNick;
											Game.user.ip = temp.ip;
											Game.user.port = temp.port;
											Game.user.rankingPosition = temp.rankingPosition;
											Game.user.victoryCount = temp.victoryCount;
										}
									}
								}
							}
						}
					}
					else if(!hasError){
						WebDebugger.Log("UsersControl.UpdateProfile(): StatusCode: " + statusCode.ToString());
					}
				}
			}
		}
	}
	
	[RPC]
	public void RemoveUser(int p_userId){
		DebugConsole.Log("Trying to remove: USERID: " + p_userId);
		if(users.ContainsKey(p_userId)){
			UserData temp = (UserData)users[p_userId];
			// A user who controlled a room takes it with them: the room is removed from
			// RoomControl.rooms and cleared from the lobby selection.
			if(temp.controlRoom){
				if(RoomControl.rooms.ContainsKey(temp.roomName)){
					//destruindo sessão
					if(Network.isClient){
						RoomData tempRoom = (RoomData)RoomControl.rooms[temp.roomName];
						for(int i = 0; i < tempRoom.maxUsers; i++){
							// If this client sits in the room, ROOM_DESTROYED is dispatched and
							// the local entry's room fields are cleared; setting i to maxUsers
							// ends the loop.
							if(tempRoom.players[i] == Game.client.userId){
								i = tempRoom.maxUsers;
								EventManager.Dispatch(this, "ROOM_DESTROYED", "ROOM", tempRoom.name);
								//DESTRÓI O CONTEXTO, POIS SE O CARA CRIOU, JÁ ESTÁ DENTRO DA SALA
								if(users.ContainsKey(Game.client.userId)){
									UserData temp2 = (UserData)users[Game.client.userId];
									temp2.inRoom = false;
									temp2.controlRoom = false;
									temp2.roomName = "";
								}
							}
						}
					}
					if(LobbyMenu.selectedRoom == temp.roomName){
						LobbyMenu.selectedRoom = "";
					}
					
					RoomControl.rooms.Remove(temp.roomName);
				}
			}
			else if(temp.inRoom){
				if(RoomControl.rooms.ContainsKey(temp.roomName)){
					RoomData tempRoom = (RoomData)RoomControl.rooms[temp.roomName];
					for(int i = 0; i < tempRoom.maxUsers; i++){
						// A plain member only vacates its seat: the slot is zeroed and the room is
						// marked not full.
						if(tempRoom.players[i] == p_userId){
							tempRoom.players[i] = 0;
							tempRoom.full = false;
							i = tempRoom.maxUsers;
						}
					}
				}
			}
			
			EventManager.Dispatch(this, "UPDATE_USER_LIST", "USER");
			if(LobbyMenu.selectedUser == p_userId){
				LobbyMenu.selectedUser = 0;
			}
			
			users.Remove(p_userId);
			if(Network.isServer && p_userId < 0){
				p_userId = Mathf.Abs(p_userId);
			}
			DebugConsole.Log("User removed successfully!");
		}
	}
	
	
	void OnConnectedToServer() {
		if(!RoomControl.waitingToLoadScene){
			// Registered users, and guests reconnecting with Config.reconnectToLobby set,
			// broadcast straight away. A fresh guest with id 0 first waits for an id.
			if(Game.client.type != ClientType.GUEST || Config.reconnectToLobby){
				Config.reconnectToLobby = false;
				networkView.RPC("RegisterUser", RPCMode.All, Game.client.userId, (int)Game.client.type, Network.player.externalIP, Network.player.port, Network.player);
			}
			else if(Game.client.userId == 0){ // GUEST!!!
				waitingCredentials = true;
				networkView.RPC("RequestGuestId", RPCMode.Server, Network.player);
			}
		}
	}
	
	[RPC]
	public void RequestGuestId(NetworkPlayer p_player){
		if(Network.isServer){
			if(guests == null){
				// The slot table is created on first request with maxConnections * 20 entries. The
				// scan starts at 1 so a guest id is never 0, and if every slot is busy no reply is
				// sent.
				guests = new float[Network.maxConnections * 20];
				for(int i = 0; i < guests.Length; i++){
					guests[i] = 0;
				}
			}
			for(int i = 1; i < guests.Length; i++){
				if(guests[i] == 0){
					guests[i] = 21600f;
					// Slot i becomes id -i, which Update matches against the user table.
					networkView.RPC("IncomingGuestId", p_player, -1 * i);
					i = guests.Length;
				}
			}
		}
	}
	
	[RPC]
	public void IncomingGuestId(int p_id){
		// waitingCredentials lets only the first reply after a request take effect.
		if(waitingCredentials){
			waitingCredentials = false;
			
			Game.client.userId = p_id;
			Game.client.nickname = AllTexts.GetText("visitor") + Mathf.Abs(p_id);
			Game.client.type = ClientType.GUEST;
			networkView.RPC("RegisterUser", RPCMode.All, Game.client.userId, (int)Game.client.type, Network.player.externalIP, Network.player.port, Network.player);
			Config.reconnectToLobby = false;
		}
	}
}
