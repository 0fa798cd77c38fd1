using UnityEngine;
using System.Collections;

//guarda o array de efeitos 3d e o bestSpikeArea 3d, repassa position pra ele, feito em replay
//parent: MAINGAME
public partial class EffectManager : MonoBehaviour, IReplayable {
	
	//usado no replay
	private ParticleEffectData pd;
	
	//array com efeitos da aplicação
	public GameObject[] effects;
	
	//array de emitter, cada efeito tem dois, um de cada time, e só ativa um deles na area da rede onde a bola ta no melhor ponto pra cortar
	public ParticleEmitter[] bestSpikePositionEffect;
	
	//referencias de efeitos dentro do array
	private Hashtable gameEffects;
	private Transform ballTrail;
	
	//guarda ultimo evento que foi chamado, usado em caso de usabilidade no replay
	string currentEvent;
	//usado no replay
	Vector3 param;

	// Use this for initialization
	void Start () {
		pd = new ParticleEffectData();
		pd.eventSent = "";
		currentEvent = "";
		
		EventManager.AddListener(EventListener, "EFFECTS");
		EventManager.AddListener(EventListener, "GAME");
		
		gameEffects = new Hashtable();
		for( int i = 0; i < effects.Length; i++){
			gameEffects.Add(effects[i].name, effects[i]);		
		}
		
		//PARTICULAS FIXAS NA BOLA - tempo guardo e depois passo pra dentro da bola
		ballTrail = ((GameObject) gameEffects["ballTrail"]).transform;
		
		ReplayManager.Add(this);
	}
	
	//effect events of EFFECTS and GAME
	void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name){
		case "INITIALIZATIONS_DONE":
			ballTrail.parent = Game.ball.transform;
			ballTrail.localPosition = Vector3.zero;
			break;
		
		//each touch shows an effect at the ball, stronger for a faster ball, the spike's own for a spike
		case "PLAYER_HIT_BALL":
			VolleyActions action = ((jogo.Touch)ev.param).action;
			if(action == VolleyActions.RAISING_BALL)
				break;
			string effect = "EFFECT_HIT_LOW";
			if(action == VolleyActions.CORTADA || action == VolleyActions.JUMPING_SERVICE)
				effect = "EFFECT_CORTADA";
			else if(Game.ball.speed > 20f)
				effect = "EFFECT_HIT_STR";
			else if(Game.ball.speed > 10f)
				effect = "EFFECT_HIT_MID";
			EventManager.Dispatch(this, effect, "EFFECTS", Game.ball.position);
			break;
		
		//an effect plays where the event says, and is kept for the replay
		default:
			if(!gameEffects.ContainsKey(ev.name))
				break;
			currentEvent = ev.name;
			param = (Vector3)ev.param;
			GameObject effectObject = (GameObject) gameEffects[ev.name];
			effectObject.transform.position = param;
			effectObject.particleEmitter.emit = true;
			Timer.TimedAttrib(0.3f, effectObject.particleEmitter, "emit", false);
			break;
		}
	}
	
	//usado no replay: the effect sent since the last frame, sent once
	public IClonable ReplayREC(){
		pd.eventSent = currentEvent;
		pd.param = param;
		currentEvent = "";
		return pd;
	}
	
	//usado no replay, repete o evento de efeito guardado no próximo quadro, fazendo o efeito sincronizado com o replay
	public void ReplayPLAY(object p_data, object p_data_next, float p_blend){
		// Only the next frame's data is used, and only when it carries an event.
		if(p_data_next == null)
			return;
  		ParticleEffectData data_next = (ParticleEffectData)p_data_next;
		if(data_next.eventSent != ""){
			// Sending the recorded event again through the normal EFFECTS channel means the effect
			// plays in sync with the replay.
			EventManager.Dispatch(this, data_next.eventSent, "EFFECTS", data_next.param);
		}
	}
}
