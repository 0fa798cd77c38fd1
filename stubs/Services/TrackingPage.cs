// Stands in for the game's tracking page http://www.studio.example/trackings/solvaza2/tracking.php
// (the posts of SOLVAZATracking through ConnectionObject). Each post is recorded on one line. The
// answer is plain text: for track=quadra and track=user an id, which ReceiveQuadraData and
// ReceiveUserData parse with int.Parse (the quadra_id or session_id sent back, else a new one);
// "ok" for the other tracks; "erro" (which the readers skip) for a post without track.
using System;
using System.Collections.Generic;

public class TrackingPage
{
	private readonly object gate = new object();
	private int lastQuadra, lastSession;

	public void AddRoutes(Dictionary<string, Func<WebCall, WebReply>> routes)
	{
		routes["www.studio.example/trackings/solvaza2/tracking.php"] = Track;
	}

	private WebReply Track(WebCall c)
	{
		string track = c.Field("track"), answer;
		lock (gate)
		{
			if (string.IsNullOrEmpty(track))
				answer = "erro";
			else if (track == "quadra")
				answer = Id(c.Field("quadra_id"), ref lastQuadra).ToString();
			else if (track == "user")
				answer = Id(c.Field("session_id"), ref lastSession).ToString();
			else
				answer = "ok";
		}
		Console.WriteLine("tracking: " + c.Describe() + " -> " + answer);
		return WebReply.Text(answer);
	}

	// The id the game already holds, or the next new one.
	private static int Id(string sent, ref int last)
	{
		int id;
		if (int.TryParse(sent, out id) && id > 0 && id <= last)
			return id;
		return ++last;
	}
}
