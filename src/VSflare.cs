using UnityEngine;

public class VSflare : MonoBehaviour
{
	Color color;
	float a;
	void Start()
	{
		a = 1.5f;
		color = this.renderer.material.GetColor("_TintColor");
	}
	
	void Update()
	{
		// Tint stays untouched for the first second, then alpha follows a down from 0.5 to 0; the
		// component removes itself once a reaches 0.
		if(color.a > 0 && a <= 0.5f){
			color = new Color(0.5f,0.5f,0.5f,a);
			this.renderer.material.SetColor("_TintColor",color);
		}else if(a <= 0){
			Destroy(this);
		}
		a -= 1 * Time.deltaTime;

	}
}
