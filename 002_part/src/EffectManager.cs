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
	}
	
	//effect events of EFFECTS and GAME; empty until its issue
	void EventListener(object sender, GlobalEvent ev) {
	}
	
	//usado no replay; pd is filled by its issue
	public IClonable ReplayREC(){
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
