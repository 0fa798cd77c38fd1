/*
 * Pairs a WWW request with a handler; Update, polled until done, passes either the error or the
 * body, then disposes the request and sets isDone.
 */
using UnityEngine;

public class Connection
{
	public WWW con;
	public ConnectionHandler onEnd;
	public bool isDone;

	public Connection(WWW p_con,ConnectionHandler p_function)
	{
		con = p_con;
		onEnd = p_function;
		isDone = false;
	}

	public void Update()
	{
		if(con.isDone)
		{
			if(onEnd != null)
			{
				if(con.error != null)
				{
					onEnd(con.error,"");
				}
				else
				{
					onEnd("",con.data);
				}
			}
			
			con.Dispose();
			con = null;
			isDone = true;
		}
	}
}
