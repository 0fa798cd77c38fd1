/*
 * Fits this camera's viewport to the back camera's aspect each frame. It publishes mouse positions
 * shifted by the viewport's bottom offset in pixels.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {
	
	public Camera backCam;
	public static float largura = 800f;
	public static float altura = 600f;
	
	public static float yCamera, heightCamera;
	public static Vector3 screenMousePosition, selectionScreenAux;
	
	void LateUpdate() {
		float diff;
		
		largura = backCam.pixelRect.width;
		altura = backCam.pixelRect.height;
		
	    if(backCam.aspect < 1.6){
			// At 4:3 diff is 0, giving height 0.8 and y 0.26666668 * 0.37499994 ≈ 0.1, which is a
			// band from 0.1 to 0.9 of the screen.
			diff = backCam.aspect - (1024f / 768f); 
			heightCamera = 0.8f + diff * 0.7499991f;
			yCamera = (0.26666668f - diff) * 0.37499994f;
			camera.rect = new Rect(camera.rect.x, yCamera, camera.rect.width, heightCamera);
		}
		else{
			camera.rect = new Rect(0,0,1,1);
			yCamera = 0;
		}
		
		selectionScreenAux = Input.mousePosition + new Vector3(0, (int)(yCamera * Screen.height), 0);
		
		screenMousePosition = Input.mousePosition - new Vector3(0, (int)(yCamera * Screen.height), 0);
	}
}
