using System;
using UnityEngine;

/// <summary>
/// Class is intended to solve the problem of calling UnityEngine methods inside non-monos scripts.
/// 	Some UnityEngine functions are driven to the engine and as so we can just simply call the object.<br/>
/// 	Ex: GameObject go = new GameObject();<br/>
/// 	However, Unity does not allow to set the visibility of the GameObject to something different than
/// 	none. So we could not simply add a Start() function to the script, we need some kind support from
/// 	the Monoclass.<br/>
/// 	You can register the following functions `AWAKE, Start, UPDATE, FIXED_UPDATE, LATE_UPDATE, ON_GUI,
/// 	ON_SERVER_INITIALIZED, ON_CONNECTED_TO_SERVER`. Read note for examples.<br/>
/// 	Note: You call register the instance with dynamic functions from HelperGO.Register.<br/>
/// 	<para>
/// Example HelperGO.Initialize();
/// HelperGO.Register(FunctionType.AWAKE, MyFunctionAwake);
/// HelperGO.Register(FunctionType.START, MyFunctionStart);
/// HelperGO.Register(FunctionType.UPDATE, MyFunctionUpdate);
/// </para>
/// 	<para>HelperGO.Register(FunctionType.ON_SERVER_INITIALIZED, MyFunctionOnServerInitialized);
/// 	HelperGO.Register(FunctionType.ON_CONNECTED_TO_SERVER, MyFunctionOnConnectedToServer);</para>
/// 	<para>HelperGO.Register(FunctionType.ON_DISCONNECTED_FROM_SERVER,
/// 	MyFunctionOnDisconnectedFromServer);</para>
/// 	<para>HelperGO.Register(FunctionType.ON_PLAYER_CONNECTED, MyFunctionOnPlayerConnected); 
/// 	HelperGO.Register(FunctionType.ON_PLAYER_DISCONNECTED, MyFunctionOnPlayerDisconnected);</para>
/// 	<para>HelperGO.Register(FunctionType.ON_FAILED_TO_CONNECT, MyFunctionOnFailedToConnect); 
/// 	HelperGO.Register(FunctionType.ON_FAILED_TO_CONNECT_TO_MASTER_SERVER,
/// 	MyFunctionOnFailedToConnectToMasterServer);
/// 	</para>
/// 	<para>
/// 	void MyFunctionAwake()
/// 	{
/// 		Debug.Log("MyFunctionAwake");
/// 	}
/// </para>
/// static FunctionType to configure the type of function you want to register.<br/>
/// 	<para>
/// 	void MyFunctionStart()
/// 	{
/// 		Debug.Log("MyFunctionStart");
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the UPDATE method.
/// <para>
/// 	void MyFunctionUpdate()
/// 	{
/// 		Debug.Log("MyFunctionUpdate");
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_SERVER_INITIALIZED method.
/// <para>
/// 	void MyFunctionOnServerInitialized()
/// 	{
/// 		Debug.Log("MyFunctionOnServerInitialized");
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_CONNECTED_TO_SERVER method.
/// <para>
/// 	void MyFunctionOnConnectedToServer()
/// 	{
/// 		Debug.Log("MyFunctionOnConnectedToServer");
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_DISCONNECTED_FROM_SERVER method.
/// <para>
/// 	void MyFunctionOnDisconnectedFromServer(NetworkDisconnection p_info)
/// 	{
/// 		MyDebug.Log("MyFunctionOnDisconnectedFromServer " + p_info.ToString());
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_PLAYER_CONNECTED method.
/// <para>
/// 	void MyFunctionOnPlayerConnected(NetworkPlayer p_player)
/// 	{
/// 		MyDebug.Log("MyFunctionOnPlayerConnected " + p_player.ToString());
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_PLAYER_DISCONNECTED method.
/// <para>
/// 	void MyFunctionOnPlayerDisconnected(NetworkPlayer p_player)
/// 	{
/// 		MyDebug.Log("MyFunctionOnPlayerDisconnected " + p_player.ToString());
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_FAILED_TO_CONNECT method.
/// <para>
/// 	void MyFunctionOnFailedToConnect(NetworkConnectionError p_error)
/// 	{
/// 		MyDebug.Log("MyFunctionOnFailedToConnect " + p_error.ToString());
/// 	}
/// </para>
/// Delegate function for the call in the monoclass during the ON_FAILED_TO_CONNECT_TO_MASTER_SERVER
/// 	method.
/// <para>
/// 	void MyFunctionOnFailedToConnectToMasterServer(NetworkConnectionError p_error)
/// 	{
/// 		MyDebug.Log("MyFunctionOnFailedToConnectToMasterServer " + p_error.ToString());
/// 	}
/// }
/// </para>
/// </summary>
/// @brief Class is intended to solve the problem of calling UnityEngine methods inside non-monos scripts.
public class HelperGO : MonoBehaviour
{
	/// <summary>
	/// Created together by Initialize and reused afterward, so every Register adds to this one
	/// component.
	/// </summary>
	private static HelperGO instance;
	private static GameObject helperGO;
	/// <summary>
	/// These are public fields, so assigning one directly replaces every function registered for
	/// that event.
	/// </summary>
	public HelperGODelegate awake;
	public HelperGODelegate start;
	public HelperGODelegate update;
	public HelperGODelegate lateupdate;
	public HelperGODelegate ongui;
	public HelperGODelegate fixedupdate;
	public HelperGODelegate onserverinitialized;
	public HelperGODelegate onconnectedtoserver;
	public HelperGODelegateNDisconnection ondisconnectedfromserver;
	public HelperGODelegateNPlayer onplayerconnected;
	public HelperGODelegateNPlayer onplayerdisconnected;
	public HelperGODelegateNError onfailedtoconnect;
	public HelperGODelegateNError onfailedtoconnecttomasterserver;
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method Awake() if HelperGO was correctly
	/// 	Registered.
	/// </summary>
	private void Awake()
	{
		if (awake != null)
			awake();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method Start() if HelperGO was correctly
	/// 	Registered.
	/// </summary>
	private void Start()
	{
		// Unity calls Start once, before the helper's first Update. A START function registered
		// after that point never runs.
		if (start != null)
			start();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method Update() if HelperGO was correctly
	/// 	Registered.
	/// </summary>
	private void Update()
	{
		if (update != null)
			update();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method FixedUpdate() if HelperGO was
	/// 	correctly Registered.
	/// </summary>
	private void FixedUpdate()
	{
		// Runs on the physics step, which can be zero or several times in one frame.
		if (fixedupdate != null)
			fixedupdate();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method LateUpdate() if HelperGO was
	/// 	correctly Registered.
	/// </summary>
	private void LateUpdate()
	{
		if (lateupdate != null)
			lateupdate();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnGUI() if HelperGO was correctly
	/// 	Registered.
	/// </summary>
	private void OnGUI()
	{
		// OnGUI can run several times per frame, once per GUI event, so registered functions must
		// tolerate repeated calls.
		if (ongui != null)
			ongui();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnPlayerConnected() if HelperGO
	/// 	was correctly Registered.
	/// </summary>
	/// <param name="p_player">The player passed on to the registered functions.</param>
	private void OnPlayerConnected(NetworkPlayer p_player)
	{
		// This and the network handlers below only relay messages that Unity's networking sends to
		// every active MonoBehaviour.
		if (this.onplayerconnected != null)
			this.onplayerconnected(p_player);
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnServerInitialized() if HelperGO was
	/// 	correctly Registered.
	/// </summary>
	private void OnServerInitialized()
	{
		if (this.onserverinitialized != null)
			this.onserverinitialized();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnConnectedToServer() if HelperGO
	/// 	was correctly Registered.
	/// </summary>
	private void OnConnectedToServer()
	{
		if (this.onconnectedtoserver != null)
			this.onconnectedtoserver();
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnPlayerDisconnected() if HelperGO
	/// 	was correctly Registered.
	/// </summary>
	private void OnPlayerDisconnected(NetworkPlayer p_player)
	{
		if (this.onplayerdisconnected != null)
			this.onplayerdisconnected(p_player);
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnDisconnectedFromServe() if
	/// 	HelperGO was correctly Registered.
	/// </summary>
	private void OnDisconnectedFromServer(NetworkDisconnection p_info)
	{
		if (this.ondisconnectedfromserver != null)
			this.ondisconnectedfromserver(p_info);
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnFailedToConnect() if HelperGO was
	/// 	correctly Registered.
	/// </summary>
	private void OnFailedToConnect(NetworkConnectionError p_error)
	{
		if (this.onfailedtoconnect != null)
			this.onfailedtoconnect(p_error);
	}
	
	/// <summary>
	/// Delegate for representing a UnityEngine.MonoBehaviour method OnFailedToConnectToMasterServer() if
	/// 	HelperGO was correctly Registered.
	/// </summary>
	private void OnFailedToConnectToMasterServer(NetworkConnectionError p_error)
	{
		if (this.onfailedtoconnecttomasterserver != null)
			this.onfailedtoconnecttomasterserver(p_error);
	}
	
	/// <summary>
	/// Creates the helper GameObject and its HelperGO component if they do not exist yet.
	/// </summary>
	private static void Initialize()
	{
		// Tests the GameObject rather than the instance. helperGO is not kept across loads, so
		// after a scene change Unity's == reports it as null and a fresh helper is made. Functions
		// registered on the old helper are lost and must be registered again.
		if(helperGO == null)
		{
			helperGO = new GameObject("HelperGO");
			// Unity runs Awake inside AddComponent, before any function can be registered, so the
			// awake delegate is empty at that call.
			instance = (HelperGO)helperGO.AddComponent("HelperGO");
		}
	}
	
	/// <summary>
	/// Registers the method defined by the HelperGODelegate.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void Register(FunctionType p_type, HelperGODelegate p_function)
	{
		Initialize();
		
		// A FunctionType that does not belong to this overload's delegate type is ignored without
		// error. For example, ON_PLAYER_CONNECTED is ignored here.
		switch (p_type)
		{
		case FunctionType.AWAKE:
			// Registering the same function twice makes it run twice per event, and each
			// UnRegister removes one copy.
			instance.awake += p_function;
			// The helper woke when Initialize added it, so the function runs now.
			p_function();
			break;
		case FunctionType.START:
			instance.start += p_function;
			break;
		case FunctionType.UPDATE:
			instance.update += p_function;
			break;
		case FunctionType.FIXED_UPDATE:
			instance.fixedupdate += p_function;
			break;
		case FunctionType.LATE_UPDATE:
			instance.lateupdate += p_function;
			break;
		case FunctionType.ON_GUI:
			instance.ongui += p_function;
			break;
		case FunctionType.ON_SERVER_INITIALIZED:
			instance.onserverinitialized += p_function;
			break;
		case FunctionType.ON_CONNECTED_TO_SERVER:
			instance.onconnectedtoserver += p_function;
			break;
		}
	}
	
	/// <summary>
	/// Registers the method defined by the HelperGODelegateNDisconnection.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void Register(FunctionType p_type, HelperGODelegateNDisconnection p_function)
	{
		Initialize();
		
		switch (p_type)
		{
		case FunctionType.ON_DISCONNECTED_FROM_SERVER:
			instance.ondisconnectedfromserver += p_function;
			break;
		}
	}
	
	/// <summary>
	/// Registers the method defined by the HelperGODelegateNPlayer.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void Register(FunctionType p_type, HelperGODelegateNPlayer p_function)
	{
		Initialize();
		
		switch (p_type)
		{
		case FunctionType.ON_PLAYER_CONNECTED:
			instance.onplayerconnected += p_function;
			break;
		case FunctionType.ON_PLAYER_DISCONNECTED:
			instance.onplayerdisconnected += p_function;
			break;
		}
	}
	
	/// <summary>
	/// Registers the method defined by the HelperGODelegateNError.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void Register(FunctionType p_type, HelperGODelegateNError p_function)
	{
		Initialize();
		
		switch (p_type)
		{
		case FunctionType.ON_FAILED_TO_CONNECT:
			instance.onfailedtoconnect += p_function;
			break;
		case FunctionType.ON_FAILED_TO_CONNECT_TO_MASTER_SERVER:
			instance.onfailedtoconnecttomasterserver += p_function;
			break;
		}
	}
	
	/// <summary>
	/// Unregister the method defined by the HelperGODelegate.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void UnRegister(FunctionType p_type, HelperGODelegate p_function)
	{
		// UnRegister never creates the helper. Before any Register, or once a scene load has
		// destroyed the helper, it does nothing.
		if (instance != null)
		{
			switch (p_type)
			{
			case FunctionType.AWAKE:
				// Awake does not run again, so removing an AWAKE function only affects the
				// delegate list.
				instance.awake -= p_function;
				break;
			case FunctionType.START:
				instance.start -= p_function;
				break;
			case FunctionType.UPDATE:
				instance.update -= p_function;
				break;
			case FunctionType.FIXED_UPDATE:
				instance.fixedupdate -= p_function;
				break;
			case FunctionType.LATE_UPDATE:
				instance.lateupdate -= p_function;
				break;
			case FunctionType.ON_GUI:
				instance.ongui -= p_function;
				break;
			case FunctionType.ON_SERVER_INITIALIZED:
				instance.onserverinitialized -= p_function;
				break;
			case FunctionType.ON_CONNECTED_TO_SERVER:
				instance.onconnectedtoserver -= p_function;
				break;
			}
		}
	}
	
	/// <summary>
	/// Unregister the method defined by the HelperGODelegateNDisconnection.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void UnRegister(FunctionType p_type, HelperGODelegateNDisconnection p_function)
	{
		if (instance != null)
		{
			switch (p_type)
			{
			case FunctionType.ON_DISCONNECTED_FROM_SERVER:
				instance.ondisconnectedfromserver -= p_function;
				break;
			}
		}
	}
	
	/// <summary>
	/// Unregister the method defined by the HelperGODelegateNPlayer.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void UnRegister(FunctionType p_type, HelperGODelegateNPlayer p_function)
	{
		if (instance != null)
		{
			switch (p_type)
			{
			case FunctionType.ON_PLAYER_CONNECTED:
				instance.onplayerconnected -= p_function;
				break;
			case FunctionType.ON_PLAYER_DISCONNECTED:
				instance.onplayerdisconnected -= p_function;
				break;
			}
		}
	}
	
	/// <summary>
	/// Unregister the method defined by the HelperGODelegateNError.
	/// </summary>
	/// <param name='p_type'>
	/// The function type.
	/// </param>
	/// <param name='p_function'>
	/// The delegate.
	/// </param>
	public static void UnRegister(FunctionType p_type, HelperGODelegateNError p_function)
	{
		if (instance != null)
		{
			switch (p_type)
			{
			case FunctionType.ON_FAILED_TO_CONNECT:
				instance.onfailedtoconnect -= p_function;
				break;
			case FunctionType.ON_FAILED_TO_CONNECT_TO_MASTER_SERVER:
				instance.onfailedtoconnecttomasterserver -= p_function;
				break;
			}
		}
	}
}
