using UnityEngine;

//liga quando a bola está no melhor ponto da rede pra passar, aplicado apenas no castelo e no centro da rede da quadra Galpão
//parents: bestSpikeParticle
public class BestSpikeAreaEffect : MonoBehaviour {
	
	//guarda o particle emitidor do efeito
	private ParticleEmitter particleEmitter;

	// Use this for initialization
	void Start () {
		particleEmitter = base.particleEmitter;
	}
	
	void Update () {
		//caso a bola esteja dentro do alcance do melhor ponto pra passar, liga o efeito, desliga se não está
		particleEmitter.emit = Game.ball.InsideBestSpikeArea();
	}
}
