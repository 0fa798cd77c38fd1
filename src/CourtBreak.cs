using UnityEngine;

//quebra parede de vidro da praça de lado
//parent: BreakingWall
public class CourtBreak : MonoBehaviour {

	void Start () {
		// Fades to transparent over two seconds after a two second delay; the material has to use
		// a shader with alpha.
		Tween.Add(renderer.material, "color", Color.clear, 2.0f, 2.0f, Transition.OutCubic);//transparencia animada
	}
}
