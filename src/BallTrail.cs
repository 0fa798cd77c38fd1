using UnityEngine;

//rastro da bola durante o jogo
//parent: TrailParticle
public class BallTrail : MonoBehaviour {

	private TrailRenderer trail;
	
	//informa se a cor mudou
	private bool change;
	//material do trailRenderer
	private Material material;
	
	//cor do trail: por padrão fica branco, a transição é animada pelo tween, já que é trocado nesse valor o alfa e a cor
	private Color color; 
	
	void Start () {
		EventManager.AddListener(EventListener, "EFFECTS");
		
		material = renderer.material;
		change = false;
	}
	
	//escuta os eventos do jogo
	void EventListener(object sender, GlobalEvent ev){
		switch(ev.name){
			//caso seja a cortada, muda a cor um pouco
			case "EFFECT_CORTADA":
				// White straight away, fading to clear after one second; change stays on for three
				// seconds so Update carries the tween into the material.
				Tween.Add(this, "color", Color.white, .5f, 0f, Transition.OutCubic);
				Tween.Add(this, "color", Color.clear, .5f, 1.0f, Transition.OutCubic);
				change = true;
				Timer.TimedAttrib(3.0f, this, "change", false);
				break;
		}
	}
	
	//aplica a mudança da cor
	void Update () {
		if(change){
			material.SetColor("_TintColor", color);
		}
	}
}
