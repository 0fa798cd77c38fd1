/*
 * Texture button that, while Vinhetas.enableLanguage is set, highlights on hover and on a click
 * applies its languageToSet and dispatches LANGUAGE_SET.
 */
using UnityEngine;

public class LanguageSelection : MonoBehaviour {
	public Texture	normal;
	public Texture	over;
	
	public AllTexts.Languages languageToSet;
	
	void Start()
	{
		this.guiTexture.texture = this.normal;
	}
	
	void Update()
	{
		// While the flag is off, the texture keeps whichever image it last showed.
		if(Vinhetas.enableLanguage)
		{
			if(this.guiTexture.HitTest(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
			{
				this.guiTexture.texture = this.over;
				if(Input.GetMouseButtonDown(0))
				{
					AllTexts.ChangeLanguage(this.languageToSet);
					EventManager.Dispatch(this, "LANGUAGE_SET", "SCREEN");
				}
			}
			else
			{
			    this.guiTexture.texture = this.normal;
			}
		}
	}
}
