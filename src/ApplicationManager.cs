/*
 * Boots the game through a fixed scene order and offers locale and path helpers. The first Start
 * in the run loads scene 0. When scene 0 has loaded, the manager makes itself persistent and loads
 * scene 1, and a static flag stops later instances from repeating this.
 */
using UnityEngine;
using System.Globalization;

//==============================================================================
// ApplicationManager 
// Flags for critical events in the engine
//
// Module: Core/Management  
//==============================================================================

public class ApplicationManager : MonoBehaviour
{	
	//==============================================
	// statics
	
	public static bool hasInit = false;
	
	
	//==============================================
	// unity callbacks
	
	void Start()
	{
		// hasInit is static, so only the first instance in the whole run triggers the load;
		// instances met in later scenes return here.
		if( hasInit ) return ;
		Application.LoadLevel( 0 );	
		hasInit = true;
	}
	void OnLevelWasLoaded( int p_level )
	{ 
		name = "_ApplicationManager." + Application.loadedLevelName;
		if( p_level == 0 ) { DontDestroyOnLoad( this ); Application.LoadLevel( 1 ); }
	}
	

	//==============================================
	// statics	
	public static NumberFormatInfo FloatInfo() { return FloatInfo(".");	}	
	public static NumberFormatInfo FloatInfo( string p_separator )
	{
		NumberFormatInfo float_info = null;
		CultureInfo current = CultureInfo.InstalledUICulture;
		// The format is cloned so the installed culture's format is not modified; only the decimal
		// separator is swapped, and the other settings stay.
		float_info = (NumberFormatInfo)current.NumberFormat.Clone();
		float_info.NumberDecimalSeparator = p_separator;
		return float_info;
	}
	
	public static string LocalPath( string p_path )
	{
		switch( Application.platform )
		{
			case RuntimePlatform.WindowsEditor: return "file://" + Application.dataPath + "/"+ p_path;	
			case RuntimePlatform.WindowsPlayer: return "file://" + Application.dataPath + "/"+ p_path;	
			case RuntimePlatform.OSXPlayer		: return "file://" + Application.dataPath + "/"+ p_path;
			case RuntimePlatform.OSXEditor: return "file://" + Application.dataPath + "/"+ p_path;	
			
			case RuntimePlatform.WindowsWebPlayer	: return Application.dataPath + "/"+ p_path;
			case RuntimePlatform.OSXWebPlayer		: return Application.dataPath + "/"+ p_path;
			default: return Application.dataPath + "/"+ p_path;
		}
	}
}
