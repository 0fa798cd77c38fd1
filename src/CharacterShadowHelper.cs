/*
 * Forwards this camera's pre-cull and post-render callbacks to the CharacterShadow component on
 * the parent object, which must have one.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CharacterShadowHelper : MonoBehaviour {

	void OnPreCull () {
		CharacterShadow shadow = (CharacterShadow)transform.parent.GetComponent(typeof(CharacterShadow));
		shadow.OnPreCull();
	}

	void OnPostRender () {
		CharacterShadow shadow = (CharacterShadow)transform.parent.GetComponent( typeof(CharacterShadow));
		shadow.OnPostRender();
	}
}
