/*
 * Posts game tracking events as form fields through ConnectionObject, each tagged with a "track"
 * kind. Per-user counters (chat and game seconds, started and finished matches, victories) grow
 * through UpdateChat, UpdateGame, StartGame and SetMatches, are sent by TrackUser and are reset by
 * CleanUser. Server replies give two ids that later reports carry: sessionId from ReceiveUserData
 * and quadraId from ReceiveQuadraData.
 */
using UnityEngine;
using System;


public class SOLVAZATracking
{
	private const string TRACK_ADDRESS = "http://www.studio.example/trackings/solvaza2/tracking.php";
	/// <summary>
	/// 0 means no id yet. It is sent only when positive.
	/// </summary>
	private static int   sessionId;
	public  static SOLVAZATrackingGameType gameType;
	private static float chatTime;
	private static float gameTime;
	private static int games;
	private static int startedGames;
	private static int victories;
	/// <summary>
	/// Latch shared by UpdateChat and UpdateGame. It is set when a report is sent at second 44 of a
	/// 45-second cycle and cleared at second 0.
	/// </summary>
	private static bool tracked;
	private static int quadraId;
	
	/*
	 * Envia o tracking de quando o aplicativo eh instalado
	 */
	public static void TrackInstalado()
	{
		ConnectionObject conn = new ConnectionObject(TRACK_ADDRESS);
		conn.AddField("track","instalado"); 
		conn.Send();	
	}

	/*
	 * Envia o tracking de uma sala
	 */
	public static void TrackSala(string p_nome, SOLVAZATrackingUserType p_tipoUsuario)
	{
		ConnectionObject conn = new ConnectionObject(TRACK_ADDRESS);
		conn.AddField("track","sala"); 
		conn.AddField("nome_sala",p_nome); 
		// VISITANTE sends 0 and any other user type sends 1.
		conn.AddField("tipo_usuario", p_tipoUsuario == SOLVAZATrackingUserType.VISITANTE ? 0 : 1); 
		conn.Send();
	}

	/*
	 * Envia tracking quando a quadra eh criada
	 */
	public static void TrackQuadra(string p_nome, string p_sala, bool p_iniciada, int p_jogadores)
	{
		ConnectionObject conn;
		// Only the not-started report waits for a reply, so only it can set quadraId.
		if (p_iniciada)
			conn = new ConnectionObject(TRACK_ADDRESS);
		else
			conn = new ConnectionObject(TRACK_ADDRESS, ReceiveQuadraData);
		
		conn.AddField("track","quadra");
		if (quadraId > 0)
			conn.AddField("quadra_id", quadraId);
		conn.AddField("nome_sala",p_sala); 
		conn.AddField("nome_quadra",p_nome); 
		conn.AddField("iniciada", p_iniciada == false ? 0 : 1); 
		conn.AddField("jogadores_start", p_jogadores); 
		conn.Send();

		// A started report clears quadraId, so the next quadra begins without an id until its own
		// reply arrives.
		if (p_iniciada)
			quadraId = 0;
	}
    
	/*
	 * Envia um update a cada 45 segundos de tempo de chat ou de jogo
	 */
	public static void TrackUser()
	{
		ConnectionObject conn = new ConnectionObject(TRACK_ADDRESS, ReceiveUserData);
		conn.AddField("track","user");
		if (sessionId > 0)
			conn.AddField("session_id",sessionId);
		// MULTIPLAYER sends 0; any other value, NULL included, sends 1.
		conn.AddField("game_type",gameType == SOLVAZATrackingGameType.MULTIPLAYER ? 0 : 1);
		// Times are truncated to whole seconds.
		conn.AddField("tempo_jogo",(int)gameTime);
		conn.AddField("tempo_chat",(int)chatTime);
		conn.AddField("partidas_iniciadas",startedGames);
		conn.AddField("partidas_finalizadas",games);
		conn.AddField("vitorias",victories);
		conn.Send();
	}

	/*
	 * Envia tracking quando a quadra eh finalizada
	 */
	public static void TrackPartida(string p1, string p2, string p3, string p4, int score1, int score2, string nome_sala, string nome_quadra)
	{
		ConnectionObject conn = new ConnectionObject(TRACK_ADDRESS);
		conn.AddField("track","partida"); 
		conn.AddField("p1",p1); 
		conn.AddField("p2",p2); 
		conn.AddField("p3",p3); 
		conn.AddField("p4",p4);
		conn.AddField("score1",score1);
		conn.AddField("score2",score2);
		conn.AddField("nome_sala",nome_sala);
		conn.AddField("nome_quadra",nome_quadra);
		// The validation value is Cryptography.Crypt over all fields joined in this exact order
		// plus a fixed suffix, lowercased. Any change to the fields or their order changes it.
		conn.AddField("validation",Cryptography.Crypt(p1+p2+p3+p4+score1.ToString()+score2.ToString()+nome_sala+nome_quadra+"<validation-salt>").ToLower());
		conn.Send();
	}
    
	/*
	 * Envia tracking de jogadas em dupla
	 */
	public static void TrackDupla(string p_jogador1, string p_jogador2, string p_quadra,
	                              string p_u1, string p_u2, string p_u3, string p_u4)
	{
		ConnectionObject conn = new ConnectionObject(TRACK_ADDRESS);
		conn.AddField("track","atletas"); 
		conn.AddField("jogador1", p_jogador1); 
		conn.AddField("jogador2", p_jogador2); 
		conn.AddField("quadra", p_quadra); 
		conn.AddField("u1", p_u1); 
		conn.AddField("u2", p_u2); 
		conn.AddField("u3", p_u3); 
		conn.AddField("u4", p_u4);         		
		conn.AddField("tipo_jogo",gameType == SOLVAZATrackingGameType.MULTIPLAYER ? 0 : 1);
		conn.Send();
	}
    
	/// <summary>
	/// Shorter form that sends only the two players and the game type, without quadra or u1 to u4
	/// fields.
	/// </summary>
	public static void TrackDupla(string p_jogador1, string p_jogador2)
	{
		ConnectionObject conn = new ConnectionObject(TRACK_ADDRESS);
		conn.AddField("track","atletas"); 
		conn.AddField("jogador1", p_jogador1); 
		conn.AddField("jogador2", p_jogador2); 
		conn.AddField("tipo_jogo",gameType == SOLVAZATrackingGameType.MULTIPLAYER ? 0 : 1);
		conn.Send();
	}
    
	public static void CleanUser()
	{
		sessionId = 0;
		// quadraId and tracked are not reset here.
		gameType = SOLVAZATrackingGameType.NULL;
		chatTime = 0f;
		gameTime = 0f;
		games = 0;
		startedGames = 0;
		victories = 0;
	}
	
	public static void UpdateChat()
	{
		chatTime += Time.deltaTime;	
		// For example, at chatTime 44.3, (int)44 % 45 is 44, so the report is sent and tracked
		// blocks repeats for the rest of that second. At 45.0 the remainder is 0 and the latch
		// clears, so the next report comes at second 89.
		if ((int)chatTime % 45 == 44 && tracked == false) {
			tracked = true;
			TrackUser();
		} else if ((int)chatTime % 45 == 0 && tracked)
			tracked = false;
	}
	
	public static void UpdateGame()
	{
		gameTime += Time.deltaTime;	
		if ((int)gameTime % 45 == 44 && tracked == false) {
			tracked = true;
			TrackUser();
		} else if ((int)gameTime % 45 == 0 && tracked)
			tracked = false;
	}
	
	public static void SetMatches(bool p_win)
	{
		if (p_win)
			victories++;
		games++;
		// Each finished match reports at once, outside the 45-second cycle.
		TrackUser();
	}
	
	public static void StartGame()
	{
		startedGames++;
		TrackUser();	
	}
	
	public static void ReceiveQuadraData(WWW p_connection)
	{
		if (p_connection.error == null)
		{
			try {
				// The reply is used only when it is under 255 characters and contains no "erro" in
				// any case. An int.Parse failure is caught and quadraId goes back to 0.
				if (p_connection.data.Length < 255 && p_connection.data.ToLower().IndexOf("erro") == -1)
					quadraId = int.Parse(p_connection.data);
			} catch (Exception e)
			{
				quadraId = 0;
				WebDebugger.Log("Error receiving tracking data: " + e.Message);
			}		
		}
		
		// The connection is disposed whether or not the request failed.
		p_connection.Dispose();
		p_connection = null;
	}


	public static void ReceiveUserData(WWW p_connection)
	{
		if (p_connection.error == null)
		{
			try {
				if (p_connection.data.Length < 255 && p_connection.data.ToLower().IndexOf("erro") == -1)
					sessionId = int.Parse(p_connection.data);
			} catch (Exception e)
			{
				// On a parse failure sessionId keeps its previous value, unlike quadraId in
				// ReceiveQuadraData.
				WebDebugger.Log("Error receiving tracking data: " + e.ToString());
			}		
		}
		
		p_connection.Dispose();
		p_connection = null;
	}
}
