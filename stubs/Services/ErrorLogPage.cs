// Stands in for the game's error log http://www.errorlog.example/projects/debug/errorlog.php (the
// posts of WebDebugger). action=1 answers a new session id as plain text, which WebDebugger keeps
// as it comes and sends back as id_session; action=2 (id_game, id_session, error) is recorded on
// one line and answered "ok". Any other action answers 400 "erro".
using System;
using System.Collections.Generic;
using System.Threading;

public class ErrorLogPage
{
	private int lastSession;

	public void AddRoutes(Dictionary<string, Func<WebCall, WebReply>> routes)
	{
		routes["www.errorlog.example/projects/debug/errorlog.php"] = Log;
	}

	private WebReply Log(WebCall c)
	{
		string action = c.Field("action");
		if (action == "1")
		{
			int session = Interlocked.Increment(ref lastSession);
			Console.WriteLine("errorlog: session " + session + " opened");
			return WebReply.Text(session.ToString());
		}
		if (action == "2")
		{
			Console.WriteLine("errorlog: game=" + WebCall.Quote(c.Field("id_game")) + " session=" + WebCall.Quote(c.Field("id_session"))
				+ " error=" + WebCall.Quote(c.Field("error")));
			return WebReply.Text("ok");
		}
		Console.WriteLine("errorlog: refused " + c.Describe());
		WebReply bad = WebReply.Text("erro");
		bad.Status = 400;
		return bad;
	}
}
