/*
 * Marks a player as network-controlled; Start and Update do nothing.
 */
using UnityEngine;

public class NetworkUI : IController
{
	public VolleyPlayer player;

	void Start(){}	
	public void Update(){}
	
	public void Initialize(VolleyPlayer p_player)
	{	
		player = p_player;
		player.type = PlayerType.NETWORK;
	}
}
