using UnityEngine;
using System.Collections;

//juntas informações sobre as cameras
//parent: GameHUD
public class CameraManager : MonoBehaviour {
	
	//tabela com todas as câmeras do jogo
	public static Hashtable gameCameras;
	//nome da câmera atual
	public static string activeCamera;
	//transform da câmera atual, evita que algumas operações fiquem complicadas pra serem feitas
	public static Transform activeTransform;
	//caso a câmera do placar e escolhida, guarda a original do gameplay, pra poder voltar depois
	public static string gamePlayCamera;
	
	//array das cameras, guarda todos as cameras de inicio do jogo
	public Camera[] cameras;

	// Use this for initialization
	void Start () {
		
		//cria tabela e guarda todos as câmeras dentro dela
		gameCameras = new Hashtable();
		for( int i = 0; i < cameras.Length; i++){
			gameCameras.Add(cameras[i].name, cameras[i]);		
		}
		
		//acessa a camera de cobertura de cada estádio e ativa, depois armazena o nome e a transform dela
		Game.travelCamera = "coberturaTravelCam";
		switch(SelectionScreenManager.choosedStage){
			case Stages.TERRACO:
				Game.travelCamera = "coberturaTravelCam";
				break;
			
			case Stages.GALPAO:
				Game.travelCamera = "galpaoTravelCam";
				break;
			
			case Stages.ESQUINA:
				Game.travelCamera = "esquinaTravelCam";
				break;
			
			case Stages.PRACA:
				Game.travelCamera = "pracaTravelCamera";
				break;
		}
		
		((Camera) gameCameras[Game.travelCamera]).enabled = true;
		activeCamera = ((Camera) gameCameras[Game.travelCamera]).name;
		activeTransform = ((Camera) gameCameras[Game.travelCamera]).transform;
	}
	
	//DESATIVA a camera atual e ativa a nova escolhida no parâmetro, depois atualiza os dados dela
	public static void ChangeCamera(string p_cameraName){
		((Camera)gameCameras[activeCamera]).enabled = false;
		((Camera)gameCameras[p_cameraName]).enabled = true;
		activeCamera = ((Camera) gameCameras[p_cameraName]).name;
		activeTransform = ((Camera) gameCameras[p_cameraName]).transform;
	}
	
	//ATIVA O DESATIVA o componente GUILayer, usado em alguns casos no replay a hud 2d por algum motivo sai do sincronismo
	public static void SetGUILayerActive(string p_cameraName, bool p_active){
		((GUILayer)((Camera) gameCameras[p_cameraName]).GetComponent("GUILayer")).enabled = p_active;
	}
}
