using UnityEngine;

public class VSflare : MonoBehaviour
{
	Color color;
	float alpha;
	void Start()
	{
		alpha = 1.5f;
		color = this.renderer.material.GetColor("_TintColor");
	}
	
	void Update()
	{
		// Tint stays untouched for the first second, then its alpha follows the field alpha down
		// from 0.5 to 0; the component removes itself once alpha reaches 0.
		if(color.a > 0 && alpha <= 0.5f){
			color = new Color(0.5f,0.5f,0.5f,alpha);
			this.renderer.material.SetColor("_TintColor",color);
		}else if(alpha <= 0){
			Destroy(this);
		}
		alpha -= 1 * Time.deltaTime;

	}
}
