using UnityEngine;

//camera animada, usada apenas em câmeras de tela de jogo iniciando
//parent: CoberturaTravelCam Galpao_TravelCam Esquina_TravelCam Praça_TravelCam
public class TravelCamera : MonoBehaviour {
	
	//nomes das animações, a ordem aqui é usada 
	public string[] animationNames;
	
	//índice da animação atual dentro do array de animações
	private int i;
	//objeto animation da câmera
	private Animation animation;
	
	// Use this for initialization
	void Start () {
		//inicia os dados e já dispatch o play na primeira animação da array, 
		i = 0;
		animation = base.animation;
		animation.Play(animationNames[i]);
	}
	
	// Update is called once per frame
	void Update () {
		//quando o indice da animação atual chegar em 95% do tempo dela, zara o indice se chegar no final, ou só move o indice, e dá play na animação correspondende ao indice
		if(animation[animationNames[i]].time >= .95f*animation[animationNames[i]].length){
			if(i < animationNames.Length-1){
				i++;
			}
			else{
				i = 0;
			}
			
			animation.Play( animationNames[i] );
		}
	}
}
