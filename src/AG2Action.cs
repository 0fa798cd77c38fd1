using UnityEngine;

/// <summary>
/// The AG2Action class is responsible for executing all tracking actions into the LORLATIA API.
/// </summary>
public class AG2Action
{
	public static bool tracked;
	
	/// <summary>
	/// Calls the site.
	/// </summary>
	public static void CallSite(int p_userId)
	{
		if(tracked == false)
		{
			if(p_userId > 0)
			{
				switch(Application.platform)
				{
					case RuntimePlatform.OSXWebPlayer:
					case RuntimePlatform.WindowsWebPlayer:
						if(Application.dataPath.IndexOf("telrivex.example") != -1)
						{
							Application.ExternalCall("track",p_userId);
						}
						break;
				}
			}
			// tracked is set whether or not the page was called, so every later call does nothing,
			// even after a zero id or another platform.
			tracked = true;
		}
	}
}
