// Tests of the game's web calls (DataManager, SOLVAZATracking, ConnectionObject, WebDebugger) through
// the engine stand-in's WWW and the real services stand-in (stubs/Services) on a free loopback port,
// with the replies read by the game's own handlers or as its callers read them.
using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class WebServiceTests : IDisposable
{
	private readonly string before = Environment.GetEnvironmentVariable("UNITY_WEB");
	private readonly PeerProcess services;

	public WebServiceTests()
	{
		Engine.Reset();
		EventManager.ClearAll();
		int port = PeerProcess.FreePort();
		services = PeerProcess.Services("--web", port.ToString(), "--master", PeerProcess.FreePort().ToString());
		services.Expect(l => l.StartsWith("web: listening on http://127.0.0.1:" + port + "/"), "the web server");
		Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:" + port);
		DataManager.Start();
	}

	public void Dispose()
	{
		services.Dispose();
		Environment.SetEnvironmentVariable("UNITY_WEB", before);
		Engine.Reset();
	}

	[Fact]
	public void AccountsAreRegisteredLoggedInAndRecoveredAsTheMenusRead()
	{
		string email = Unique(), nick = Unique();
		RegisterMenu register = new RegisterMenu(null);
		Pump(() => State(register) == "WAITING_USER");
		int id = int.Parse(Read(Call(h => DataManager.Register(email, nick, "pw", h), register.OnRegisterDone), "userId"));
		Assert.Equal("LOGGED", State(register));
		Call(h => DataManager.Register(email, Unique(), "pw", h), register.OnRegisterDone);
		Assert.Equal("EMAIL_EXISTS", State(register));
		Call(h => DataManager.Register(Unique(), nick, "pw", h), register.OnRegisterDone);
		Assert.Equal("NICKNAME_EXISTS", State(register));

		LoginMenu login = new LoginMenu(null);
		Pump(() => State(login) == "WAITING_USER");
		Call(h => DataManager.ValidateLogin(email, "wrong", h), login.OnLoginDone);
		Assert.Equal("INVALID_USERNAME_PASSWORD", State(login));
		Assert.Equal("0 " + id + " " + nick, Read(Call(h => DataManager.ValidateLogin(email, "pw", h)), "status", "userId", "nickname"));
		Call(h => DataManager.ValidateLogin(email, "pw", h), login.OnLoginDone);
		Assert.Equal("ALREADY_LOGGED", State(login));
		// The lobby server closes the session when the player leaves; then the login is open again.
		Call(h => DataManager.FinishSession(id, h));
		Assert.Equal("0", Read(Call(h => DataManager.ValidateLogin(email, "pw", h)), "status"));

		ForgotPasswordMenu forgot = new ForgotPasswordMenu(null);
		Call(h => DataManager.RecoverPassword(email, h), forgot.OnRetrievePassword);
		Assert.Equal("EMAIL_SENDED", State(forgot));
		Call(h => DataManager.RecoverPassword(Unique(), h), forgot.OnRetrievePassword);
		Assert.Equal("INVALID_EMAIL", State(forgot));
	}

	[Fact]
	public void PointsAndLostPointsChangeTheProfiles()
	{
		int a = Register(), b = Register(), c = Register();
		// FinalScreen: the winners, their points, the losers (a guest has no id) and the medals of all
		// four as read from their profiles (0 so far).
		Call(h => DataManager.SetPoints(a, b, 10, c, -1, 0, h));
		Assert.Equal("0 " + a + " 10 1 1 1 0", Profile(a));
		Assert.Equal("0 " + c + " 0 0 1 3 0", Profile(c));
		// A medal total that is no longer true (a now has 10) makes the key wrong: refused.
		Call(h => DataManager.SetPoints(a, b, 10, c, -1, 0, h));
		Assert.Equal("0 " + a + " 10 1 1 1 0", Profile(a));

		// Judge records the points at stake in a match; LobbyMenu takes them when the profile shows them.
		Call(h => DataManager.LostPoints(a, 3, false, h));
		Assert.Equal("0 " + a + " 10 1 1 1 3", Profile(a));
		Call(h => DataManager.LostPoints(a, 3, true, h));
		Assert.Equal("0 " + a + " 7 1 1 2 0", Profile(a));
		Assert.Equal("-1", Read(Call(h => DataManager.GetProfile(c + 1, h)), "status"));
	}

	[Fact]
	public void TrackingAndErrorLogPostsReachTheServices()
	{
		SOLVAZATracking.CleanUser();
		SOLVAZATracking.TrackInstalado();
		services.Expect("tracking: track=instalado -> ok");
		SOLVAZATracking.TrackSala("Lobby 1", SOLVAZATrackingUserType.REGISTRADO);
		services.Expect("tracking: track=sala nome_sala=\"Lobby 1\" tipo_usuario=1 -> ok");

		// The ids answered for quadra and user are read back and sent with the next post.
		SOLVAZATracking.TrackQuadra("Court", "Lobby 1", false, 2);
		services.Expect("tracking: track=quadra nome_sala=\"Lobby 1\" nome_quadra=Court iniciada=0 jogadores_start=2 -> 1");
		Settle();
		SOLVAZATracking.TrackQuadra("Court", "Lobby 1", true, 4);
		services.Expect("tracking: track=quadra quadra_id=1 nome_sala=\"Lobby 1\" nome_quadra=Court iniciada=1 jogadores_start=4 -> 1");
		SOLVAZATracking.StartGame();
		services.Expect("tracking: track=user game_type=1 tempo_jogo=0 tempo_chat=0 partidas_iniciadas=1 partidas_finalizadas=0 vitorias=0 -> 1");
		Settle();
		SOLVAZATracking.SetMatches(true);
		services.Expect("tracking: track=user session_id=1 game_type=1 tempo_jogo=0 tempo_chat=0 partidas_iniciadas=1 partidas_finalizadas=1 vitorias=1 -> 1");
		SOLVAZATracking.TrackPartida("ana", "bia", "cpu", "cpu", 15, 9, "Lobby 1", "Court");
		services.Expect(l => l.StartsWith("tracking: track=partida p1=ana p2=bia p3=cpu p4=cpu score1=15 score2=9 nome_sala=\"Lobby 1\" nome_quadra=Court validation="), "the match");

		WebDebugger.Log("test game", "it broke");
		services.Expect(l => l.StartsWith("errorlog: game=\"test game\" session=") && l.EndsWith(" error=\"it broke\""), "the error");
	}

	[Fact]
	public void WithTheServicesDownTheLoginShowsNoConnection()
	{
		Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:" + PeerProcess.FreePort());
		LoginMenu login = new LoginMenu(null);
		Pump(() => State(login) == "NOT_CONNECTED");
		Call(h => DataManager.ValidateLogin(Unique(), "pw", h), login.OnLoginDone);
		Assert.Equal("SERVER_ERROR", State(login));
	}

	private static string Unique()
	{
		return "u" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@mail.example";
	}

	/// <summary>Runs frames, pumping DataManager.Update as Main and MenuManager do, until done.</summary>
	private static void Pump(Func<bool> done)
	{
		Assert.True(Engine.RunUntil(() => { DataManager.Update(); return done(); }), "no answer from the services");
	}

	/// <summary>Makes a DataManager call with the caller's handler and returns the reply data once
	/// the handler has run.</summary>
	private static string Call(Action<ConnectionHandler> call, ConnectionHandler handler = null)
	{
		string data = null;
		call((e, d) => { data = d; if (handler != null) handler(e, d); });
		Pump(() => data != null);
		return data;
	}

	/// <summary>The reply's elements as the callers read them: &lt; and &gt; turned back, by tag name.</summary>
	private static string Read(string data, params string[] tags)
	{
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(data.Replace("&lt;", "<").Replace("&gt;", ">"));
		return string.Join(" ", tags.Select(t => xml.GetElementsByTagName(t)[0].InnerText));
	}

	private static int Register()
	{
		return int.Parse(Read(Call(h => DataManager.Register(Unique(), Unique(), "pw", h)), "userId"));
	}

	/// <summary>The fields UsersControl and LobbyMenu read from getprofile.</summary>
	private static string Profile(int id)
	{
		return Read(Call(h => DataManager.GetProfile(id, h)), "status", "userid", "points", "wins", "games", "position", "lost");
	}

	/// <summary>The menu's state, which its handler sets from the reply and its drawing reads.</summary>
	private static string State(object menu)
	{
		return menu.GetType().GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu).ToString();
	}

	/// <summary>Runs frames until every ConnectionObject has handed its reply on.</summary>
	private static void Settle()
	{
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfTypeIncludingAssets(typeof(ConnectionHelper)).Length == 0));
	}
}
