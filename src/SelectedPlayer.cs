using UnityEngine;

//parent: MAINGAME

//guarda informações sobre quais personagens selecionados se são ou não IAs
public class SelectedPlayer{
	
	//true caso seja IA
	public bool isIA;
	
	//tipo do personagem
	public Characters character;
	
	//tipo de uniforme usado pelo personagem
	public Uniforms uniform;
	
	//construtor
	public SelectedPlayer(bool p_isIA){
		// character and uniform are left at their default values here and have to be set
		// separately.
		isIA = p_isIA;
	}
	
}
