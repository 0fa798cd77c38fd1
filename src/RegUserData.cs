using UnityEngine;

/*
 * Classe que carrega os dados para enviar um usuario especifico ao cliente
 */
public class RegUserData
{
	/// <summary>
	/// The connection that receives this user; one object is made per user for each new connection.
	/// </summary>
	public NetworkPlayer target;	
	public UserData user;	
}
