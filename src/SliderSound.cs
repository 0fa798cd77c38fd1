using UnityEngine;

/// <summary>
/// Classe responsável por gerenciar os sliders da tela de customizar do music room
/// </summary>
class SliderSound : MonoBehaviour {

	public GameObject[] sliderTrilha;
	public GameObject[] sliderEfeitos;
	public Collider[] colisoresGrande;
	public Camera mainCamera;
	public LayerMask layerMask;
	public LayerMask layerMask2;

	private Collider[] colliderTrilha;
	private Collider[] colliderEfeitos;
	private RaycastHit mouseRay;
	private bool changingTrilha;
	private bool changingEfeitos;
	private int volumeTrilha;
	private int volumeEfeitos;

	private float limiteHorizontalEsq;
	
	/// <summary>
	/// Exactly five entries are expected in sliderTrilha, sliderEfeitos and colisoresGrande; fewer
	/// throw. Both volumes start at 4.
	/// </summary>
	void Start () {
		colliderTrilha = new Collider[5];
		colliderEfeitos = new Collider[5];
		for(int i = 0; i < 5; i ++){
			colliderTrilha[i] = sliderTrilha[i].collider;
			colliderEfeitos[i] = sliderEfeitos[i].collider;
		}
		
		changingTrilha = false;
		changingEfeitos = false;
		volumeTrilha = 4;
		volumeEfeitos = 4;
	}

	// Update is called once per frame
	void Update () {
		RaycastHit();
	}

	/// <summary>
	/// Método que checa a posição do mouse para fazer update do slider
	/// </summary>
	private void RaycastHit()
	{
		// Ray detecta qual slider foi selecionado
		if(Input.GetMouseButtonDown(0))
		{
			// layerMask2 hits pick which slider is grabbed. A hit on neither slider grabs nothing.
			if(Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out mouseRay, Mathf.Infinity, layerMask2.value)){
				for(int i = 0; i < 5; i ++){
					if(mouseRay.collider == colliderTrilha[i]){
						changingTrilha = true;
						break;
					}else if(mouseRay.collider == colliderEfeitos[i]){
						changingEfeitos = true;
						break;
					}
				}
			}
		}
		
		// Com o slider selecionado atualiza de acordo com o mouse
		if(changingTrilha || changingEfeitos)
		{
			if(Input.GetMouseButton(0))
			{
				// layerMask hits the large colliders, and collider i sets level i+1, so dragging
				// gives levels 1 to 5.
				if(Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out mouseRay, Mathf.Infinity, layerMask.value)){
					for(int i = 0; i < 5; i ++){
						if(mouseRay.collider == colisoresGrande[i]){
							if(changingTrilha){
								volumeTrilha = i+1;
								EventManager.Dispatch(this, "MOUSE_OVER", "SCREEN", SOLVAZAMenuItems.MUSIC + volumeTrilha);
							}else if(changingEfeitos){
								volumeEfeitos = i+1;
								EventManager.Dispatch(this, "MOUSE_OVER", "SCREEN", SOLVAZAMenuItems.EFFECTS + volumeEfeitos);
							}
						}
					}
				}else{
					// Off the large colliders, only a mouse left of the first music slider's
					// screen x sets level 0, and the current level is sent again. The same edge is
					// used for both sliders.
					limiteHorizontalEsq = mainCamera.WorldToScreenPoint(sliderTrilha[0].transform.position).x;
					
					if(changingTrilha){
						if(Input.mousePosition.x < limiteHorizontalEsq){
							volumeTrilha = 0;
						}
						
						EventManager.Dispatch(this, "MOUSE_OVER", "SCREEN", SOLVAZAMenuItems.MUSIC + volumeTrilha);
					}else if(changingEfeitos){
						if(Input.mousePosition.x < limiteHorizontalEsq){
							volumeEfeitos = 0;
						}
						
						EventManager.Dispatch(this, "MOUSE_OVER", "SCREEN", SOLVAZAMenuItems.EFFECTS + volumeEfeitos);
					}
				}
			}
		}
		
		// Terminando de modificar nos itens
		if(!Input.GetMouseButton(0))
		{
			// Releasing the button ends any drag, so the next press has to pick a slider again.
			changingTrilha = false;
			changingEfeitos = false;
		}
	}
}
