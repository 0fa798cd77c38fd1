// Stands in for the game's web service http://www2.telrivex.example/service.asmx/* (the calls of
// DataManager) and its update page http://www2.telrivex.example/update/version.xml. Accounts,
// sessions and profiles are kept in memory and every answer is computed from what was sent.
// Replies are ASMX style: <string xmlns="http://tempuri.org/"> holding an escaped XML fragment,
// which the callers turn back with Replace("&lt;", "<").Replace("&gt;", ">") and read by tag name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public class WebService
{
	// DataManager's salt literal, which each ValidationKey concatenation holds.
	private const string SALT = "VALIDATION_SALT_PLACEHOLDER";

	private class Account
	{
		public int id;
		public string email, nickname, password;
		public int points, wins, games, lost;
		public bool logged;
	}

	private readonly object gate = new object();
	private readonly List<Account> accounts = new List<Account>();
	private readonly int version;

	public WebService(int version)
	{
		this.version = version;
	}

	public void AddRoutes(Dictionary<string, Func<WebCall, WebReply>> routes)
	{
		string b = "www2.telrivex.example/service.asmx/";
		routes[b + "register"] = c => Locked(Register, c);
		routes[b + "validatelogin"] = c => Locked(ValidateLogin, c);
		routes[b + "finishsession"] = c => Locked(FinishSession, c);
		routes[b + "forgotpassword"] = c => Locked(ForgotPassword, c);
		routes[b + "getprofile"] = c => Locked(GetProfile, c);
		routes[b + "setpoints"] = c => Locked(SetPoints, c);
		routes[b + "LostPoints"] = c => Locked(LostPoints, c);
		routes[b + "chatlog"] = c => Locked(ChatLog, c);
		routes[b + "getranking"] = c => Locked(GetRanking, c);
		routes["www2.telrivex.example/update/version.xml"] = Version;
	}

	private WebReply Locked(Func<WebCall, WebReply> call, WebCall c)
	{
		lock (gate)
			return call(c);
	}

	// Plain XML, read by LoginMenu, RegisterMenu and SelectServerMenu without any unescaping.
	private WebReply Version(WebCall c)
	{
		return new WebReply("text/xml; charset=utf-8",
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<version><current_version>" + version + "</current_version></version>");
	}

	// Email, Password, NickName; key = nickname + password + email. 0 (+userId), -1 missing field,
	// -2 e-mail taken, -3 nickname taken, -4 wrong key. Registering opens no session.
	private WebReply Register(WebCall c)
	{
		string email = c.Field("Email"), password = c.Field("Password"), nickname = c.Field("NickName");
		int status;
		Account a = null;
		if (Empty(email) || Empty(password) || Empty(nickname))
			status = -1;
		else if (!KeyOk(c, nickname + password + email))
			status = -4;
		else if (accounts.Any(x => Same(x.email, email)))
			status = -2;
		else if (accounts.Any(x => Same(x.nickname, nickname)))
			status = -3;
		else
		{
			a = new Account { id = accounts.Count + 1, email = email, nickname = nickname, password = password };
			accounts.Add(a);
			status = 0;
		}
		Console.WriteLine("register: email=" + WebCall.Quote(email) + " nickname=" + WebCall.Quote(nickname) + " -> " + status + (a != null ? " id=" + a.id : ""));
		return Asmx("register", El("status", status) + (a != null ? El("userId", a.id) + El("nickname", a.nickname) : ""));
	}

	// Email, Password; key = email + password. 0 (+userId, nickname) opens the session, -1 missing
	// field, -2 unknown e-mail or wrong password, -3 already logged, -4 wrong key.
	private WebReply ValidateLogin(WebCall c)
	{
		string email = c.Field("Email"), password = c.Field("Password");
		Account a = Empty(email) ? null : accounts.FirstOrDefault(x => Same(x.email, email));
		int status;
		if (Empty(email) || password == null)
			status = -1;
		else if (!KeyOk(c, email + password))
			status = -4;
		else if (a == null || a.password != password)
			status = -2;
		else if (a.logged)
			status = -3;
		else
		{
			a.logged = true;
			status = 0;
		}
		Console.WriteLine("login: email=" + WebCall.Quote(email) + " -> " + status + (status == 0 ? " id=" + a.id : ""));
		return Asmx("login", El("status", status) + (status == 0 ? El("userId", a.id) + El("nickname", a.nickname) + El("email", a.email) : ""));
	}

	// UserID; key = id. Closes the session: 0, -1 unknown user, -4 wrong key.
	private WebReply FinishSession(WebCall c)
	{
		string id = c.Field("UserID");
		Account a;
		int status = Check(c, id, id, out a);
		if (status == 0)
			a.logged = false;
		Console.WriteLine("logout: id=" + WebCall.Quote(id) + " -> " + status);
		return Asmx("result", El("status", status));
	}

	// Email; key = email. No mail is sent: the request is recorded. 0 recorded, -1 unknown e-mail,
	// -3 missing field, -4 wrong key.
	private WebReply ForgotPassword(WebCall c)
	{
		string email = c.Field("Email");
		int status;
		if (Empty(email))
			status = -3;
		else if (!KeyOk(c, email))
			status = -4;
		else if (!accounts.Any(x => Same(x.email, email)))
			status = -1;
		else
			status = 0;
		Console.WriteLine("forgotpassword: email=" + WebCall.Quote(email) + " -> " + status);
		return Asmx("result", El("status", status));
	}

	// Id; key = id. 0 with the profile, -1 unknown user, -4 wrong key.
	private WebReply GetProfile(WebCall c)
	{
		string id = c.Field("Id");
		Account a;
		int status = Check(c, id, id, out a);
		string profile = El("status", status);
		if (status == 0)
			profile += El("userid", a.id) + El("nickname", a.nickname) + El("email", a.email) + El("points", a.points)
				+ El("wins", a.wins) + El("games", a.games) + El("position", Position(a)) + El("lost", a.lost);
		Console.WriteLine("getprofile: id=" + WebCall.Quote(id) + " -> " + status);
		return Asmx("profile", profile);
	}

	// IdWinner1, IdWinner2, Points, IdLoser1, IdLoser2. The key is winner1 + winner2 + points + SALT
	// + loser1 + loser2 + total, where total (not sent) is the sum of the four players' medals as the
	// game read them from getprofile: the points this service holds for each id (0 for ids <= 0).
	// Winners get the points, a win and a game; losers a game. 0, -1 bad field, -4 wrong key.
	private WebReply SetPoints(WebCall c)
	{
		string[] names = { "IdWinner1", "IdWinner2", "Points", "IdLoser1", "IdLoser2" };
		string[] raw = names.Select(n => c.Field(n)).ToArray();
		int[] v = new int[5];
		int status = 0;
		for (int i = 0; i < 5; i++)
			if (!int.TryParse(raw[i], out v[i]))
				status = -1;
		if (status == 0)
		{
			int total = new[] { v[0], v[1], v[3], v[4] }.Sum(id => Find(id) != null ? Find(id).points : 0);
			string key = Crypt(raw[0] + raw[1] + raw[2] + SALT + raw[3] + raw[4] + total);
			if (!string.Equals(c.Field("ValidationKey"), key, StringComparison.OrdinalIgnoreCase))
				status = -4;
		}
		if (status == 0)
		{
			foreach (Account w in new[] { v[0], v[1] }.Distinct().Select(Find).Where(x => x != null))
			{
				w.points += v[2];
				w.wins++;
				w.games++;
			}
			foreach (Account l in new[] { v[3], v[4] }.Distinct().Select(Find).Where(x => x != null))
				l.games++;
		}
		Console.WriteLine("setpoints: winners=" + raw[0] + "," + raw[1] + " points=" + raw[2] + " losers=" + raw[3] + "," + raw[4] + " -> " + status);
		return Asmx("result", El("status", status));
	}

	// UserId, Points, Remove; key = id + points. Remove=False (Judge during a match, FinalScreen
	// with 0 at its end) sets the points the player loses if the match is left; Remove=True
	// (LobbyMenu, when getprofile shows lost points) takes them from the player's points.
	// 0, -1 unknown user or bad field, -4 wrong key.
	private WebReply LostPoints(WebCall c)
	{
		string id = c.Field("UserId"), points = c.Field("Points"), remove = c.Field("Remove");
		Account a;
		int n = 0;
		bool removing = false;
		int status = Check(c, id, id + points, out a);
		if (status == 0 && (!int.TryParse(points, out n) || n < 0 || !bool.TryParse(remove ?? "", out removing)))
			status = -1;
		if (status == 0 && removing)
		{
			a.points = Math.Max(0, a.points - n);
			a.lost = Math.Max(0, a.lost - n);
		}
		else if (status == 0)
			a.lost = n;
		Console.WriteLine("lostpoints: id=" + WebCall.Quote(id) + " points=" + WebCall.Quote(points) + " remove=" + WebCall.Quote(remove) + " -> " + status
			+ (status == 0 ? " (points " + a.points + ", lost " + a.lost + ")" : ""));
		return Asmx("result", El("status", status));
	}

	// SenderID, Message, ServerName, RoomName, Filtered; key = sender + message + server + room.
	// Recorded: 0, -1 missing field, -4 wrong key.
	private WebReply ChatLog(WebCall c)
	{
		string sender = c.Field("SenderID"), message = c.Field("Message"), server = c.Field("ServerName"), room = c.Field("RoomName");
		int status;
		if (sender == null || message == null || server == null || room == null)
			status = -1;
		else if (!KeyOk(c, sender + message + server + room))
			status = -4;
		else
			status = 0;
		Console.WriteLine("chatlog: sender=" + WebCall.Quote(sender) + " server=" + WebCall.Quote(server) + " room=" + WebCall.Quote(room)
			+ " filtered=" + WebCall.Quote(c.Field("Filtered")) + " message=" + WebCall.Quote(message) + " -> " + status);
		return Asmx("result", El("status", status));
	}

	// No fields. <ranking><status>0</status><user><position/><userid/><nickname/><points/><wins/>
	// <games/></user>...</ranking>, best first: the rows of HallOfFameMenu's RankingItem.
	private WebReply GetRanking(WebCall c)
	{
		StringBuilder users = new StringBuilder();
		int position = 0;
		foreach (Account a in Ranked())
			users.Append("<user>").Append(El("position", ++position)).Append(El("userid", a.id)).Append(El("nickname", a.nickname))
				.Append(El("points", a.points)).Append(El("wins", a.wins)).Append(El("games", a.games)).Append("</user>");
		Console.WriteLine("getranking: " + position + " users");
		return Asmx("ranking", El("status", 0) + users);
	}

	// Order of the ranking and of the profile's position: points, then wins, then fewer games.
	private IEnumerable<Account> Ranked()
	{
		return accounts.OrderByDescending(a => a.points).ThenByDescending(a => a.wins).ThenBy(a => a.games).ThenBy(a => a.id);
	}

	private int Position(Account a)
	{
		return Ranked().TakeWhile(x => x != a).Count() + 1;
	}

	private Account Find(int id)
	{
		return id > 0 && id <= accounts.Count ? accounts[id - 1] : null;
	}

	// The checks of the calls keyed by a user id: -1 missing or unknown id, -4 wrong key, else 0.
	private int Check(WebCall c, string id, string keyFields, out Account a)
	{
		int n;
		a = int.TryParse(id, out n) ? Find(n) : null;
		if (Empty(id))
			return -1;
		if (!KeyOk(c, keyFields))
			return -4;
		return a == null ? -1 : 0;
	}

	private static bool KeyOk(WebCall c, string fields)
	{
		return string.Equals(c.Field("ValidationKey"), Crypt(fields + SALT), StringComparison.OrdinalIgnoreCase);
	}

	// The game's Cryptography.Crypt: MD5 of the UTF-8 bytes, in lower-case hex.
	public static string Crypt(string text)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}

	private static bool Empty(string s)
	{
		return string.IsNullOrEmpty(s);
	}

	private static bool Same(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	// An element of the inner fragment. Its text keeps &, < and > as numeric references, which
	// survive the callers' &lt;/&gt; replacement and read back as the characters.
	private static string El(string name, object value)
	{
		string text = value.ToString().Replace("&", "&#38;").Replace("<", "&#60;").Replace(">", "&#62;");
		return "<" + name + ">" + text + "</" + name + ">";
	}

	private static WebReply Asmx(string root, string fragment)
	{
		string inner = "<" + root + ">" + fragment + "</" + root + ">";
		return new WebReply("text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<string xmlns=\"http://tempuri.org/\">"
			+ inner.Replace("<", "&lt;").Replace(">", "&gt;") + "</string>");
	}
}
