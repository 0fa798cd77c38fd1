using System;
using System.Collections.Generic;

/// <summary>
/// The lobby server's log. Every line is kept in lines; while isVisible it is also printed on the console.
/// </summary>
public static class DebugConsole {
	#region Variables
	public static bool isVisible;//LobbyServer shows the log once the server starts
	public static List<string> lines = new List<string>();
	#endregion
	
	#region Public Functions
	public static void Log(string p_line){
		lines.Add(p_line);
		if(isVisible)
			Console.WriteLine(p_line);
	}
	#endregion
}
