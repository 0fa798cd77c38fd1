using UnityEngine;

//dados de efeito guardados para o replay
public partial class ParticleEffectData : IClonable {
	
	//evento de efeito que foi enviado
	public string eventSent;
	//parâmetro do evento
	public Vector3 param;
	
	public object Clone() {
		ParticleEffectData c = new ParticleEffectData();
		c.eventSent = this.eventSent;
		c.param = this.param;
		return c;
	}
}
