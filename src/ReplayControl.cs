using UnityEngine;

//documentos relacionados: 3D/16 - Replay.pdf

//escuta quando é pra entrar e sair do replay e encapsula o uso das classes ReplayManager e CameraAnimation e ReplayCameraLookAt, identifica quando é pra usar qual tipo de camera do replay e de qual local
public class ReplayControl : MonoBehaviour {
	
	//caso para onde a camera original irá voltar depois do replay
	private string originalCamera;

	// Use this for initialization
	void Start () {
		EventManager.AddListener(EventListener, "GAME");
		originalCamera = "";
	}

	//escuta os eventos
	void EventListener(object sender, GlobalEvent ev){
		switch(ev.name){
			
		case "STATE_CHANGED":
			GameStates state = (GameStates) ev.param;
			switch(state){
				//identifica que é pra usar o replay
				case GameStates.REPLAY:
					//pega a camera que está em uso antes do replay
					originalCamera = CameraManager.gamePlayCamera;
					// Stop comes before Play so every replay starts from the beginning.
					ReplayManager.Stop();
					ReplayManager.Play();
					
					ChooseCamera();
					
					break;
				//termina o replay, na vdd só na resetando variaveis e chamando o stop da classe para que tudo seja desligado
				case GameStates.END:
					ReplayManager.Stop();
					ReplayManager.Reset();
					break;
				//quando o estado passa pra pronto pra servir, caso isso tenha acontecido sem passar pelo replay, volta pra camera original
				case GameStates.SERVICE:
					// An empty name means no replay has happened yet, so the camera is left as it
					// is.
					if(originalCamera != ""){ //se diferente de vazio, já acessou o replay uma vez no jogo
						EventManager.Dispatch(this, "CHANGE_CAMERA", "HUD", originalCamera);
					}
					break;
			}
			break;
		}
	}
	
	//chama a animação da camera usada no replay dependendo dos parâmetros que ela recebe
	void ChooseCamera(){
		
		// Half the time a fixed court animation is used, half the time a look-at camera.
		float rnd = Random.Range(0.0f, 1.0f);
		
		string animName = "replay_";
		int rndRotation;
		string whichCorner = "";
		
		if(rnd < 0.5f){
			CameraManager.ChangeCamera("ReplayCameraAnim");
			animName += "quadra";
			rndRotation = Random.Range(1, 5);		
		}
		else{
			CameraManager.ChangeCamera("ReplayCameraLookAt");
			animName += "lookat";
			rndRotation = Random.Range(1, 5);
			
			// With the ball target beyond 7.5 on x, the look-at camera can also pick variant 5, a
			// corner shot with suffix _Corner1 or _Corner2.
			if(Mathf.Abs(Game.ball.target.x) > 7.5f){
				rndRotation = Random.Range(1, 6);
			}
			
			if(rndRotation >= 5){
				whichCorner = "_Corner" + Random.Range(1, 3);
			}
		}
		
		// The clip name has to match a clip on the camera's parent, e.g.
		// "replay_lookat1_5_Corner2" when team 0 scored.
		animName += (Judge.lastTeamScored != 0) ? 0 : 1;
		animName += "_";
		animName += rndRotation;
		animName += whichCorner;
		
		//toca a animação escolhida
		CameraManager.activeTransform.parent.animation.Play(animName);
	}
}
