using UnityEngine;

//define o caminho dos carros pelo cenario dependendo do estadio 
//parent: CarClosePath_0 CarClosePath_1 CarTerracoPath
public class carsManager : MonoBehaviour {
	
	//array dos pontos do caminho que os carros devem percorrer
	public Vector3[] caminho = new Vector3[4] {new Vector3(-15.6f, 0.24f, -57.15f), new Vector3(-15.6f, -0.24f, -15.53f), new Vector3(21.08f, -0.24f, -14.68f), new Vector3(21.08f, -0.24f, 58.97f)};
	//aceleração dos carros
	public float acceleration = 10f;
	//informa se o carro esta ou não rodando, se não espera o startTime e chama Initialize
	public bool running = false;
	//distância até do ponto onde o carro que começar a girar 
	public float distanceToTurn = 1.5f;
	//velocidade da rotação dos carros
	public float rotationDamping = 3.0f;
	//velocidade máxima dos carros, definida dentro de Initialize
	private float maxSpeed;
	//ponto que o carro está indo, indica qual ponto do array caminho o carro deve seguir
	private int nextPoint;
	//velocidade atual do carro, altera com a aceleração
	private float currentVelocity;
	//se o carro estiver virando fica true
	private bool turning = false;
	private bool desacelerating = false;
	//tempo de espera até o carro iniciar de novo
	private float startTime = 0.0f;
	
	//controla se o carro inicia ou não, false é inicio desligado paar os carros de baixo
	public bool b_Start = true;
	
	void Start () {
		startTime = 0.0f;
		running = false;
	}
	
	void Update () {
		
		if (running){
			UpdatePos();
			CheckTurnPos();
		}
		
		if (!running){
			startTime -= Time.deltaTime;
			if(startTime <= 0.0f)
				Initialize();
		}
	}
	
	//inicia os valores das variáveis
	void Initialize(){
		currentVelocity = 0;
		maxSpeed = 4.0f;
		
		// The car starts at the first point, facing the second; the path needs at least two
		// points.
		Vector3 nextDirection = caminho[1] - caminho[0];
		transform.position = caminho[0];
		transform.rotation = Quaternion.LookRotation(nextDirection);
		nextPoint = 1;
		
		turning = false;
		desacelerating = false;
		running = true;
	}
	
	//move o carro
	void UpdatePos(){
		transform.position = transform.position + transform.forward * currentVelocity * Time.deltaTime;
		BroadcastMessage("Wheels", currentVelocity);
		
		if (currentVelocity < maxSpeed && !desacelerating){
			currentVelocity += acceleration * Time.deltaTime;
		}
	}
	
	//checa se o carro está na velocidade de virar, ele vira conforme sua distância do ponto do caminho
	void CheckTurnPos(){
		if (!turning){	
			if (nextPoint < caminho.Length - 1){
				if (Vector3.Distance(transform.position, caminho[nextPoint]) <= distanceToTurn){
					turning = true;
				}
			}
			else{//quando chega no último ponto do caminho
				// The final point uses twice the turn distance so the car ends its run before
				// reaching it.
				if (Vector3.Distance(transform.position, caminho[nextPoint]) <= distanceToTurn * 2){
					startTime = 0.0f;
					running = false;
				}
			}
		}
		else{
			// Only reached while nextPoint is below the last index, so nextPoint+1 is always
			// valid.
			Vector3 nextDirection = caminho[nextPoint+1] - caminho[nextPoint];
			nextDirection.y = 0;
			
			Quaternion endRot = Quaternion.LookRotation(nextDirection, new Vector3(0, 1, 0));
			
			// The car keeps slerping while within twice the turn distance; once it leaves that
			// range it snaps to the new direction and moves to the next point.
			if (Mathf.Abs(Vector3.Angle(nextDirection, caminho[nextPoint] - transform.position)) != 90){
				if (Vector3.Distance(transform.position, caminho[nextPoint]) <= distanceToTurn * 2){//vira diferente
					if (!desacelerating) 
						transform.rotation = Quaternion.Slerp(transform.rotation, endRot, Time.deltaTime * rotationDamping);
				}
				else{
					turning = false;
					nextPoint++;
					transform.rotation = Quaternion.LookRotation(nextDirection);
				}
			}
		}
		
		if (desacelerating){
			if (currentVelocity > 0){
				// Slows at three times the acceleration; reaching zero stops the car until
				// GoAgain.
				currentVelocity -= acceleration*3f*Time.deltaTime;
			}
			else{
				currentVelocity = 0;
				desacelerating = false;
				running = false;
				startTime = Mathf.Infinity;
			}
		}
		
		if(!running){
			startTime -= Time.deltaTime;
			if(startTime <= 0.0f)
				Initialize();
			
		}
	}
	
	//indica com que o carro comece a desacelerar
	void StopAndWait(){
		if (running){
			desacelerating = true;
		}
	}
	
	//ativa o carro 
	public void GoAgain(){
		running = true;
	}
}
