using UnityEngine;

//camera comportamental, identifica na movimentação dos elementos de jogo qual posição media da quadra e baseendo la se põe na posição ideal
//parent: MAINGAME
[System.Serializable]
public class CourtCamera : FreeCamera{
	
	//elementos que influenciam a camera, se mexem proporcionalmente a ela
	public GameObject[] elements;
	//bola
	public GameObject ball;
	
	//guarda o valor da posição original do eixo z
	private float ini_z = 0.0f;
	//influência horizontal da camera no movimento da camera
	public float paralax = 1.5f;
	//altura padrão da camera
	public float height = 2.0f;
	//distância do ponto médio pra camera
	public float distance = 1.0f;
	//somador de eixo x, permite com que deslocar o ponto médio usado para o calculo do centro da camera
	public float midPointOffset = .5f;
	
	//usado no shake da camera
	private int _shakeStep;
	private float _shake;
	
	//intensidade do shake da camera, caso seja 0, desliga o shake da camera 
	public float shake{
		get{return _shake;}
		set{
			_shake = value;
			
			// Zero or a negative value turns the roll off and resets the cycle.
			if(_shake <= 0.0f){
				_shake = 0.0f;
				dolly = 0.0f;
				_shakeStep = 0;
				return;
			}
			
			// Each write to shake moves one step in the cycle 0, -shake, +shake for dolly, so the
			// tween that calls the setter every frame makes the camera roll back and forth.
			_shakeStep %= 3;
			switch(_shakeStep){
				case 0: dolly = 0.0f; break;
				case 1: dolly = -_shake; break;
				case 2: dolly = _shake; break;
			}
			
			_shakeStep++;
		}
	}
	
	//ponto médio entre todos os elementos que influenciam na movimentação da camera
	private Vector3 midPoint{
		get{
			int elementsCount;
			Vector3 midPoint;
			float weight;
			float totalWeight;
			
			elementsCount = elements.Length;
			weight = 1.0f; //peso que a bola tem no calculo do ponto médio, por padrão, ela vale como 1 pessoa dos elementos
			// The ball counts as one more element, e.g. with 4 players each position gets the
			// weight 1/5.
			totalWeight = 1.0f/(elementsCount + weight); //ajusta peso geral
			
			midPoint = Vector3.zero; 
			foreach(GameObject elem in this.elements){ //percorre elementos e soma suas posições ao ponto médio
				Vector3 pos = elem.transform.position;
				pos.y = Mathf.Max(0.0f, pos.y);
				// Players are clamped to ±25 on x and z and kept at or above the ground; the
				// ball's position is not clamped.
				pos.x = Mathf.Clamp(pos.x, -25.0f, 25.0f);//limita x e z o mídpoint em um limiar determinado pela quadra
				pos.z = Mathf.Clamp(pos.z, -25.0f, 25.0f);
				midPoint.x += pos.x * totalWeight;
				midPoint.y += pos.y * totalWeight;
				midPoint.z += pos.z * totalWeight;
			}
			
			midPoint.x += ball.transform.position.x * totalWeight;//acrescenta posição da bola após percorre elementos
			midPoint.y += ball.transform.position.y * totalWeight * weight;
			midPoint.z += ball.transform.position.z * totalWeight;
			
			return midPoint;//retorna ponto médio
		}
	}
	
	//máximo e minimo eixo x dos elementos
	private Vector2 limitX{
		get{
			int elementsCount;
			float minX;
			float maxX;
			
			elementsCount = elements.Length;//pega total de elementos
			
			//percorre eles pra achar o menor e o maior x, ignora o y e z, pq os x são os mñin/max do campo
			minX = elements[0].transform.position.x;
			maxX = elements[0].transform.position.x;
			
			for( int i = 1; i < elementsCount; i++){
				Transform elem = elements[i].transform;
				
				if(elem.position.x < minX){
					minX = elem.position.x;
				}
				if(elem.position.x > maxX){
					maxX = elements[i].transform.position.x;
				}
			}
			
			return new Vector2(minX, maxX);//retorn o par min,max
		}
	}

	void Start () {
		base.Start();//herda inicialização da FreeCamera
		EventManager.AddListener(EventListener, "EFFECTS");//escuta eventos de efeitos, cortada por exemplo
		
		farOffset = 500;
		// eye.z at start is the reference for the distance calculation in Update.
		ini_z = eye.z;
	}
	
	//chamada de fora de forma externa, indica intensidade de shake a ser usada
	public void Shake(float p_intensity){
		shake = p_intensity;
		// The intensity falls to zero over half a second, and the setter stops the roll once it
		// gets there.
		Tween.Add(this, "shake", 0.0f, .5f, 0.0f, Transition.OutCubic);//anima a redução da intensidade, simulando o fim do efeito caso tenha 0 quando chega no 1, se for mais de 0 ele fica balançando
	}
	
	void Update () {
		base.Update();//containnua a inicialização da FeeCamera
		
		Vector3 mid = this.midPoint;
		//camera segue o mídpoint smooth iniciando em 0, quando restart for acionado, move o ponto médio pro centro da tela, os poucos
		at += (mid - at) * 0.05f;
		
		// In STANDBY only the eye position aims at the centre; the look target keeps following the
		// actual midpoint.
		if(Game.state == GameStates.STANDBY){
			mid = Vector3.zero;
		}
		
		//identifica a proporção do espaço onde os elementos estão virados do x no total da quadra, quanto mais perto ele chegar mais perto de 1 a proporcçao vai chegar, e a distância da camera vai ficando menor, evitando com que ele fique muito longe dos elementos
		Vector2 limX = this.limitX;
		float boundsWidth = limX.y - limX.x;
		float courtWidth = Court.WIDTH*0.8f;
		// Players spread over 80% of the court give 0; the closer together they are, the nearer
		// this gets to 1 and the closer the camera comes, e.g. an 80% spread of 0 gives
		// ini_z*distance.
		float proportion = 1 - (boundsWidth/courtWidth);
		
		//movimenta a posição da camera conforme a posição do ponto médio, o valor ini_z é guardado no inicio da aplicação pra usar de referência aqui
		Vector3 pos = eye;
		pos.x += ((mid.x + midPointOffset*paralax)*paralax - pos.x)*0.05f;
		pos.y += ((mid.y + height) - pos.y)*0.05f;
		pos.z += (ini_z*(distance - proportion*.7f) - pos.z)*0.05f;
		eye = pos;
	}
	
	//escuta os eventos, caso acione a cortada faz shake
	void EventListener(object sender, GlobalEvent ev){
		switch(ev.name){
			case "EFFECT_CORTADA":
				Shake(1.0f);
				break;
		}
	}
}
