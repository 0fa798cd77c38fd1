using UnityEngine;

//destrói o gameObject desse componente depois de 3 segundos
//parent: WinParticle - RedParticle - BlueParticle - FireParticle - PointParticle
public class AutoDestroy : MonoBehaviour {

	//tipo do evento de timer completo
	private const int TIMER_COMPLETE = TimerEvent.COMPLETE;

	void Start () {
		Timer t = new Timer(3.0f);
		t.AddListener(Die);
		t.Start();
	}
	
	//destrói o objeto depois da notificação asíncrona do objeto timer depois de 3s
	void Die(object sender, TimerEvent ev){
		// Only the completion event type destroys the object, so other timer events are ignored.
		if(ev.type == TIMER_COMPLETE)	Destroy(this.gameObject);
		
	}
}
