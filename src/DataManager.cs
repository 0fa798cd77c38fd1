/*
 * Static client for the game's web service. Most request methods build a POST form whose
 * ValidationKey is Cryptography.Crypt of some fields plus a fixed salt; every one wraps its WWW in
 * a Connection and queues it, calling Start first if the list is null. Update polls the queued
 * connections, which call their handlers when done, and drops finished ones. IsLogged instead
 * blocks on an HttpWebRequest.
 */
using System;
using System.Collections;
using System.Net;
using UnityEngine;

public class DataManager
{
	private const string GAME_VERSION = "http://www2.telrivex.example/update/version.xml";

	/// <summary>
	/// Pending Connection objects; null until Start runs, so Update does nothing before the first
	/// request or Start call.
	/// </summary>
	private static ArrayList activeConnections;
	
	/// <summary>
	/// Seconds accumulated while loggedIn, wrapping to zero at 210; 209.99 plus a 0.02 frame gives
	/// 210.01, which resets it.
	/// </summary>
	private static float currentTime;
	
	public static bool loggedIn;
	public static string username;
	public static string password;
	
	private static Cookie currentCookie;

	/// <summary>
	/// Replaces the list outright, so calling it again drops any pending connections without their
	/// handlers ever being called, and clears loggedIn.
	/// </summary>
	public static void Start()
	{
		loggedIn = false;
		
		activeConnections = new ArrayList();
		
		currentTime = 0f;
	}
	
	public static void Update()
	{
		if(activeConnections != null)
		{
			// Walks backwards so Remove does not shift entries not yet visited; a connection is
			// removed on the Update call after the one where it finished.
			for(int i = activeConnections.Count - 1; i >= 0; i--)
			{
				Connection conn = (Connection)activeConnections[i];
				if(conn.isDone)
				{
					activeConnections.Remove(conn);
				}
				else
				{
					conn.Update();
				}
			}
			
			if(loggedIn)
			{
				currentTime += Time.deltaTime;
				if(currentTime >= 210f)
				{
					currentTime = 0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing, not even calling the handler, when the user id is not positive.
	/// </summary>
	public static void LostPoints(int p_userId,int p_points,bool p_remove,ConnectionHandler p_function)
	{
		if(p_userId > 0)
		{
			if(activeConnections == null)
				Start();

			WWWForm form = new WWWForm();
			form.AddField("UserId",p_userId);
			form.AddField("Points",p_points);
			form.AddField("Remove",p_remove.ToString());
			// The empty string makes the operator concatenate instead of add: user 12 with 5
			// points gives 125 before the salt, whereas 12 + 5 would give 17.
			form.AddField("ValidationKey",Cryptography.Crypt((p_userId + "" + p_points + "VALIDATION_SALT_PLACEHOLDER")));
			WWW www = new WWW("http://www2.telrivex.example/service.asmx/LostPoints",form);

			Connection conn = new Connection(www,p_function);
			activeConnections.Add(conn);						
		}
	}
	
	/// <summary>
	/// Keeps the credentials in the static fields before the request is even sent, whatever the
	/// server answers.
	/// </summary>
	public static void ValidateLogin(string p_username,string p_password,ConnectionHandler p_function)
	{
		if(activeConnections == null)
			Start();
		
		username = p_username;
		password = p_password;
		
		WWWForm form = new WWWForm();
		form.AddField("Email",p_username);
		form.AddField("Password",p_password);
		form.AddField("ValidationKey",Cryptography.Crypt((p_username + p_password + "VALIDATION_SALT_PLACEHOLDER")));
		WWW www = new WWW("http://www2.telrivex.example/service.asmx/validatelogin",form);
		
		Connection conn = new Connection(www,p_function);
		activeConnections.Add(conn);
	}
	
	public static void Register(string p_username,string p_nickname,string p_password,ConnectionHandler p_function)
	{
		if(activeConnections == null)
			Start();
		
		username = p_username;
		password = p_password;
		
		WWWForm form = new WWWForm();
		form.AddField("Email",p_username);
		form.AddField("Password",p_password);
		form.AddField("NickName",p_nickname);
		// The key joins nickname, password and email in that order, unlike the order the fields
		// are added.
		form.AddField("ValidationKey",Cryptography.Crypt((p_nickname + p_password + p_username + "VALIDATION_SALT_PLACEHOLDER")));
		WWW www = new WWW("http://www2.telrivex.example/service.asmx/register",form);
		
		Connection conn = new Connection(www,p_function);
		activeConnections.Add(conn);
	}
	
	public static void GetCurrentGameVersion(ConnectionHandler p_function)
	{
		if(activeConnections == null)
			Start();
		// No form here, so WWW issues a GET request.
		WWW www = new WWW(GAME_VERSION);
		
		Connection conn = new Connection(www,p_function);		
		activeConnections.Add(conn);
	}

	public static void GetRanking(ConnectionHandler p_function)
	{
		if(activeConnections == null)
			Start();
		WWW www = new WWW("http://www2.telrivex.example/service.asmx/getranking");
		
		Connection conn = new Connection(www,p_function);
		activeConnections.Add(conn);
	}
	
	/// <summary>
	/// Runs synchronously: GetRequestStream and GetResponse block the caller until the server
	/// replies, and the handler is called directly; a failed request throws out of this method
	/// before the handler runs. Without Game.client it only clears loggedIn.
	/// </summary>
	public static void IsLogged(ConnectionHandler p_function)
	{
		if(Game.client != null)
		{
			if(activeConnections == null)
				Start();
			
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://www2.telrivex.example/service.asmx/islogged");
			req.Method = "POST";
			CookieContainer cookCon = new CookieContainer();
			// No session cookie is kept yet: the request then goes without one.
			if(currentCookie != null)
				cookCon.Add(currentCookie);
			
			req.CookieContainer = cookCon;
			
			string post = "UserId=";
			post += Game.client.userId;
			post += "&ValidationKey=";
			post += Cryptography.Crypt(Game.client.userId+"VALIDATION_SALT_PLACEHOLDER");
			
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(post);
			
			req.ContentType = "application/x-www-form-urlencoded";
			// ContentLength is the UTF-8 byte count, set before the request stream is opened.
			req.ContentLength = bytes.Length;
			if(currentCookie != null)
				req.CookieContainer.Add(currentCookie);
			System.IO.Stream os = req.GetRequestStream();
			os.Write(bytes, 0, bytes.Length);
			os.Close();
			
			
			HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
			
			os = resp.GetResponseStream();
			
			System.IO.StreamReader reader = new System.IO.StreamReader(os);
			
			string buffer = reader.ReadToEnd();
			
			p_function("",buffer);
			
			reader.Close();
			os.Close();
			resp.Close();
			
		}else{
			loggedIn = false;
		}
	}
	
	/// <summary>
	/// Matches the ConnectionHandler shape; logs the result with the &amp;gt; and &amp;lt; entities
	/// turned back into angle brackets.
	/// </summary>
	private static void CheckSession(string p_error,string p_data)
	{
		WebDebugger.Log("DataManager - CheckSession(): IsLogged? " + "Error: " + p_error + " - Data: " + p_data.Replace("&gt;", ">").Replace("&lt;", "<"));
	}

	/// <summary>
	/// p_totalPoints is not sent as a field; it only enters the ValidationKey, appended after the
	/// losers' ids, with the salt between points and losers.
	/// </summary>
	public static void SetPoints(int p_winner1,int p_winner2,int p_points_to_add,int p_loser1,int p_loser2,int p_totalPoints,ConnectionHandler p_function)
	{
		WWWForm form = new WWWForm();
		
		form.AddField("IdWinner1",p_winner1);
		form.AddField("IdWinner2",p_winner2);
		form.AddField("Points",p_points_to_add);
		form.AddField("IdLoser1",p_loser1);
		form.AddField("IdLoser2",p_loser2);
		form.AddField("ValidationKey",Cryptography.Crypt(p_winner1.ToString() + p_winner2.ToString() + p_points_to_add + "VALIDATION_SALT_PLACEHOLDER" + p_loser1.ToString() + p_loser2.ToString() + p_totalPoints.ToString()));
		
		WWW www = new WWW("http://www2.telrivex.example/service.asmx/setpoints",form);
		
		Connection conn = new Connection(www,p_function);
		if(activeConnections == null)
			Start();
		
		activeConnections.Add(conn);
	}
	
	public static void GetProfile(int p_userId,ConnectionHandler p_function)
	{
		WWWForm form = new WWWForm();
		form.AddField("Id",p_userId);
		form.AddField("ValidationKey",Cryptography.Crypt(p_userId + "VALIDATION_SALT_PLACEHOLDER") );
		WWW www = new WWW("http://www2.telrivex.example/service.asmx/getprofile",form);
		
		Connection conn = new Connection(www,p_function);
		if(activeConnections == null)
			Start();
		
		activeConnections.Add(conn);
	}
	
	/// <summary>
	/// A null message sends nothing and never calls the handler. Missing GAME_TYPE or GAME_NAME get
	/// literal defaults that stay in Config afterwards.
	/// </summary>
	public static void ChatLog(int p_userId,int p_valid,string p_message,ConnectionHandler p_function)
	{	
		if(p_message != null){
		
			WWWForm form = new WWWForm();
		
			form.AddField("SenderID",p_userId);
			form.AddField("Message",p_message);
			
			if(Config.GAME_TYPE == null) Config.GAME_TYPE = "GAME_TYPE";
			if(Config.GAME_NAME == null) Config.GAME_NAME = "GAME_NAME";

			// In the game scene with a room chosen, GAME_NAME is overwritten in Config itself, not
			// only for this request.
			if(Application.loadedLevel == (int)ESCENES.GAME && Config.ROOM_TO_ENTER != null)
				Config.GAME_NAME = Config.ROOM_TO_ENTER;
			
			form.AddField("ServerName",Config.GAME_TYPE);
			form.AddField("RoomName",Config.GAME_NAME);
			form.AddField("Filtered",(p_valid == 0).ToString());
			// This key, like those of RecoverPassword and FinishSession, is lowercased; the other
			// keys are not.
			form.AddField("ValidationKey", Cryptography.Crypt(p_userId + p_message + Config.GAME_TYPE + Config.GAME_NAME + "VALIDATION_SALT_PLACEHOLDER").ToLower());
			
			WWW www = new WWW("http://www2.telrivex.example/service.asmx/chatlog",form);
		
			Connection conn = new Connection(www,p_function);
			if(activeConnections == null)
				Start();
		
			activeConnections.Add(conn);
		}
	}
	
	public static void RecoverPassword(string p_email,ConnectionHandler p_function)
	{
		WWWForm form = new WWWForm();

		form.AddField("Email",p_email);
		form.AddField("ValidationKey",Cryptography.Crypt(p_email + "VALIDATION_SALT_PLACEHOLDER").ToLower());

		WWW www = new WWW("http://www2.telrivex.example/service.asmx/forgotpassword",form);

		Connection conn = new Connection(www,p_function);
		if(activeConnections == null)
			Start();

		activeConnections.Add(conn);
	}

	/// <summary>
	/// Skipped without calling the handler when the user id is not positive; the field name here is
	/// UserID.
	/// </summary>
	public static void FinishSession(int p_userId,ConnectionHandler p_function)
	{
		if(p_userId > 0)
		{
			WWWForm form = new WWWForm();
			form.AddField("UserID",p_userId);
			form.AddField("ValidationKey", Cryptography.Crypt(p_userId + "VALIDATION_SALT_PLACEHOLDER").ToLower());
			WWW www = new WWW("http://www2.telrivex.example/service.asmx/finishsession",form);
			
			Connection conn = new Connection(www,p_function);
			if(activeConnections == null)
				Start();
			
			activeConnections.Add(conn);						
		}
	}
}
