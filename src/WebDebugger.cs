/*
 * Sends logged error messages to a remote error log, one request at a time. Log queues the
 * entries. Initialize lazily creates an updater object, whose LateUpdate calls Update every frame,
 * and first requests a session id. Update waits on any open request, storing the session id or
 * retrying the request on failure. Otherwise it posts the oldest queued error with that session.
 */
using System.Collections;

using UnityEngine;
public class WebError{
	public string gameIdentifier;
	public string error;
	
	public WebError(string p_gameId, string p_error){
		gameIdentifier = p_gameId;
		error = p_error;
	}
}
public class WebDebugger {
	#region Variables
	private const string debugAddress = "http://www.errorlog.example/projects/debug/errorlog.php";
	private static string session;
	private static string gameIdentifier;
	private static GameObject updater;
	private static ArrayList errorQueue;
	private static WWW connection = null;
	private static bool waitingSession = false;
	#endregion
	
	#region Public Unity Engine Functions
	public static void Update(){
		Initialize();
		
		// Only one request is open at a time. Queued errors wait until it completes, which also
		// keeps errors from being sent before the session id arrives.
		if(connection != null){
			if(connection.isDone){
				if(waitingSession){
					waitingSession = false;
	            	if(connection.error == null){
						session = connection.data;
						connection.Dispose();
						connection = null;
					}else{
						connection.Dispose();
						connection = null;
						RetrieveSession();
					}
				}else{
					connection.Dispose();
					connection = null;
				}
            }
            return;
		}
		if(errorQueue != null){
			if(errorQueue.Count > 0){
				WebError err = (WebError) (errorQueue[0]);
				
				WWWForm form = new WWWForm();
				form.AddField("action", 2);
				form.AddField("id_game", err.gameIdentifier);
				form.AddField("id_session", session);
				form.AddField("error", err.error);
				
				connection = new WWW(debugAddress, form);
				// The entry is dropped as soon as its request starts, so a failed post is not
				// retried.
				errorQueue.RemoveAt(0);
			}
			return;
		}else{
			Initialize();
		}
	}
	#endregion
	
	#region Public Functions
	public static void Log(string p_error){
		Initialize();
		Log(gameIdentifier, p_error);
	}
	public static void Log(string p_gameIdentifier, string p_error){
		Initialize();
		
		// The identifier is remembered, so the one-argument overload reuses the last one given.
		gameIdentifier = p_gameIdentifier;
		
		WebError webError = new WebError(p_gameIdentifier, p_error);
		errorQueue.Add(webError);
	}
	#endregion
	
	#region Private Functions
	private static void Initialize(){
		if(updater == null){ 
			updater = new GameObject("WebDebuggerUpdater");
			updater.AddComponent("WebDebuggerUpdater");
		}
		if(session == null){
			RetrieveSession();
		}
		if(errorQueue == null){
			errorQueue = new ArrayList();
		}
		if(gameIdentifier == null){
			gameIdentifier = "BRANEVIA GAME";
		}
	}
	private static void RetrieveSession(){
		// The flag keeps repeated Initialize calls from opening a second session request.
		if(!waitingSession){
			WWWForm form = new WWWForm();
			form.AddField("action", 1);
			
			connection = new WWW(debugAddress, form);
			
			waitingSession = true;
		}
	}
	#endregion
}
public class WebDebuggerUpdater : MonoBehaviour{
	
	private void LateUpdate(){
		WebDebugger.Update();
	}
	
}
