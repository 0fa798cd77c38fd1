using System.Text;
using UnityEngine;

/// <summary>
/// The ConnectionObject class is responsible of managing the WWW connections in the game.
/// To start it, on a connected state, just call the Send method.
/// When the return was fininshed, the handler function will be called.
/// </summary>
public class ConnectionObject
{
	private GameObject go;
	private ConnectionHelper conHelper;
	private WWW connection;
	private WWWForm form;
	private string address;
	private SOLVAZATrackingReturn function;
	
	public float progress;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ConnectionObject"/> class.
	/// </summary>
	/// <param name='p_address'>
	/// The address of the HTTP page that contains the service to call.
	/// </param>
	public ConnectionObject(string p_address)
	{
		this.progress = 0;
		
		this.go = new GameObject("Connection");
		// Kept across scene loads so that a pending request keeps being polled and its handler
		// still fires after a level change.
		GameObject.DontDestroyOnLoad(this.go);
		
		// The helper's Update calls this object's Update every frame, so a request advances
		// without any caller polling it.
		this.conHelper = (ConnectionHelper)this.go.AddComponent("ConnectionHelper");
		this.conHelper.con = this;
		
		this.address = p_address;
		
		this.form = new WWWForm();
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ConnectionObject"/> class.
	/// </summary>
	/// <param name='p_address'>
	/// The address of the HTTP page that contains the service to call.
	/// </param>
	/// <param name='p_returnFunction'>
	/// The reference to the function that will be used when the WWW was finished.
	/// </param>
	public ConnectionObject(string p_address, SOLVAZATrackingReturn p_returnFunction)
	{
		// Same setup as the first constructor plus the handler. Keep the two constructors in step
		// when either one changes.
		this.function += p_returnFunction;
		
		this.progress = 0;
		
		this.go = new GameObject("Connection");
		GameObject.DontDestroyOnLoad(this.go);
		
		this.conHelper = (ConnectionHelper)this.go.AddComponent("ConnectionHelper");
		this.conHelper.con = this;
		
		this.address = p_address;
		
		this.form = new WWWForm();
	}
	
	/// <summary>
	/// Updates the Connection. This method is called by the ConnectionHelper
	/// </summary>
	public void Update()
	{
		// Before Send there is no WWW, so each frame passes without doing anything until Send is
		// called.
		if(this.connection != null)
		{
			progress = this.connection.progress;
			if(this.connection.isDone)
			{
				// With a handler, the finished WWW is handed over and not disposed here, so the
				// handler owns it from then on. Without a handler it is disposed at once.
				if(this.function != null)
				{
					this.function(this.connection);
				}
				else
				{
					this.connection.Dispose();
					this.connection = null;
				}
				
				// After this the helper GameObject is gone and nothing calls Update any more, so
				// the object is single-use. A later Send would never be polled or reported.
				this.form = null;
				this.conHelper = null;
				this.address = null;
				this.function = null;
				GameObject.Destroy(this.go);
			}
		}
	}
	
	/// <summary>
	/// It will send the request to the server. You should call this method only when you finish adding all the necessary parameters in the Connection class.
	/// </summary>
	public void Send()
	{
		this.connection = new WWW(this.address,this.form);
	}
	
	/// <summary>
	/// Adds a field in to the requisition, based on the type of the parameter.
	/// </summary>
	/// <param name='p_fieldName'>
	/// The name of the field that will be added.
	/// </param>
	/// <param name='p_fieldData'>
	/// The value of the  field that will be added.
	/// </param>
	public void AddField(string p_fieldName, int p_fieldData)
	{
		this.form.AddField(p_fieldName,p_fieldData);
	}
	
	/// <summary>
	/// Adds a field in to the requisition, based on the type of the parameter.
	/// </summary>
	/// <param name='p_fieldName'>
	/// The name of the field that will be added.
	/// </param>
	/// <param name='p_fieldData'>
	/// The value of the  field that will be added.
	/// </param>
	public void AddField(string p_fieldName, string p_fieldData)
	{
		this.form.AddField(p_fieldName,p_fieldData);
	}
	
	/// <summary>
	/// Adds a field in to the requisition, with a given string encoding, based on the type of the parameter.
	/// </summary>
	/// <param name='p_fieldName'>
	/// The name of the field that will be added.
	/// </param>
	/// <param name='p_fieldData'>
	/// The value of the  field that will be added.
	/// </param>
	/// <param name='e'>
	/// The string encoding to use.
	/// </param>
	public void AddField(string p_fieldName, string p_fieldData, Encoding e)
	{
		this.form.AddField(p_fieldName, p_fieldData,e);
	}
	
	/// <summary>
	/// Adds raw bytes, that are attached as a specific field.
	/// </summary>
	/// <param name='p_fieldName'>
	/// The name of the field that will be added.
	/// </param>
	/// <param name='p_contents'>
	/// The byte array of the data.
	/// </param>
	public void AddBinaryData(string p_fieldName, byte[] p_contents)
	{
		this.form.AddBinaryData(p_fieldName,p_contents);
	}
	
	/// <summary>
	/// Adds raw bytes, that are attached as a specific field.
	/// </summary>
	/// <param name='p_fieldName'>
	/// The name of the field that will be added.
	/// </param>
	/// <param name='p_contents'>
	/// The byte array of the data.
	/// </param>
	/// <param name='p_filename'>
	/// The name of the file that will be added.
	/// </param>
	public void AddBinaryData(string p_fieldName, byte[] p_contents, string p_filename)
	{
		this.form.AddBinaryData(p_fieldName,p_contents,p_filename);
	}
	
	/// <summary>
	/// Adds raw bytes, that are attached as a specific field, with the specified metadata and filename.
	/// </summary>
	/// <param name='p_fieldName'>
	/// The name of the field that will be added.
	/// </param>
	/// <param name='p_contents'>
	/// The byte array of the data.
	/// </param>
	/// <param name='p_filename'>
	/// The name of the file that will be added.
	/// </param>
	/// <param name='p_mime'>
	/// The MIME content type to use (e.g "image/png" or "text/plain").
	/// </param>
	public void AddBinaryData(string p_fieldName, byte[] p_contents, string p_filename, string p_mime)
	{
		this.form.AddBinaryData(p_fieldName,p_contents,p_filename,p_mime);
	}

}
