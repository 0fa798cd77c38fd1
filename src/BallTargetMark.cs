using UnityEngine;

//marcação de onde a bola vai cair durante o jogo
//parents: target055
public class BallTargetMark : MonoBehaviour {
	
	//transform da marcação
	private Transform transform;
	
	void Start () {
		transform = base.transform;
	}
	
	//se mexe pra cima e pra baixo e encolhe e cresce apontando onde a bola vai cair
	void Update () {
		// Scale moves between 0.05 and 1.05 and then is multiplied by 0.1, giving a size of 0.005
		// to 0.105.
		float triscale = Mathf.PingPong(Time.time * 3, 1) + 0.05f;
    	transform.localScale = new Vector3(triscale, triscale, triscale) * 0.1f;//faz ela variar de tamanho
		
		switch(Game.state){
			case GameStates.INGAME:
			
				//faz o alvo seguir a posição target da bola.
				Vector3 ballTarget = Game.ball.target;
				ballTarget.y = 0.1f; //coloca em cima da quadra
				transform.position = ballTarget;
			
				break;
			//move pra fora do campo, evita de ficar um alvo aparecendo caso ainda não tenha finalizado a jogada, por padrão ela simplesmente é movida pra fora da quadra
			default:
				// Outside INGAME the marker is moved far off to (100,100,100) so it is not
				// visible.
				transform.position = new Vector3(100,100,100);
				break;
		}
	}
}
