using UnityEngine;

/// <summary>
/// Pulses localScale with a sine wave each frame while habilitado is set; Start caches the scale it
/// began with.
/// </summary>
public class ControlScale : MonoBehaviour
{
	
	private Transform	myTransform;
	private float 		currentScale;			// The current scale of the object
	private Vector3		originalScale;
	public float 		speed;				// The rate of change
	public float		multiplier = 10;	// Use this to increase/decrease the potential difference
	public bool			special;
	public bool			habilitado;



	
	// Use this for initialization
	void Start () 
	{
		habilitado = true;
		this.currentScale = 0.0f;
		this.originalScale = this.transform.localScale;
		this.myTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(habilitado)
		{
			// Calculate the thisScale according to the speed and the elapsed time.
			currentScale += this.speed * Time.deltaTime;
	
			// Bounce the thisScale between 1.0f and 1.2f, multiply and add to your thisScale
			float scaleMod = (Mathf.Sin(currentScale) + 1) * 0.1f;
			
			// Special items pulse around their own original scale plus 1, with the swing widened
			// by multiplier (0..2 at the default 10).
			if(special)
			{
				try
				{
					// Once the texture is "setinhaBraca" the pulse stops for good and the original
					// scale comes back; nothing here sets habilitado true again after Start.
					if(this.renderer.material.mainTexture.name != "setinhaBraca")
						myTransform.localScale = new Vector3(	this.originalScale.x + (scaleMod * multiplier) + 1, 
																this.originalScale.y + (scaleMod * multiplier) + 1, 
																this.originalScale.z + (scaleMod * multiplier) + 1);
					else
					{
						habilitado = false;
						myTransform.localScale = this.originalScale;
					}
				}
				catch(System.Exception ex)
				{
					WebDebugger.Log(ex.Message);
					habilitado = false;
					myTransform.localScale = this.originalScale;
				}
			}
			else
			{
				// Scale the object
				myTransform.localScale = new Vector3(	          scaleMod + 1, 
																  scaleMod + 1, 
																  scaleMod + 1);
			}
		}
	}
}
