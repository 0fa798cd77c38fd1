using UnityEngine;

//camera genérica
//parent: variadío
public class FreeCamera : MonoBehaviour {
	
	//alvo que a camera tem que seguir
	public GameObject target;
	
	//bias que aumenta a partir do complemento distancia entre target e camera, evita clipping no teto da quadra e em alguns pontos
	public float farOffset;
	
	//rotação da camera em relação ao eixo z
	public float dolly = 0;
	
	//transform da camera
	private Transform _ct;
	
	//transform do target, pra poder trocar o target
	private Transform _tt;
	
	//get e set doss pontos da camera
	public Vector3 eye{
		get{return _ct.position;}
		// Every setter calls Update right away, so orientation and far plane change at once, and
		// again on every setter call.
		set{_ct.position = value; Update();}
	}
	
	//get e set do target da camera
	public Vector3 at{
		get{return _tt.position;}
		set{_tt.position = value; Update();}
	}
	
	//controla a posição vertical da câmera
	public Vector3 up{
		get{return _ct.up;}
		set{_ct.up = value; Update();}
	}
	
	//guarda transform do target da camera dentro do _tt, e atualiza a camera
	protected void Start () {
		_ct = transform;
		_tt = target.transform;
		Update ();
	}
	
	//faz a câmera olhar para o target e ele sempre ficar no centro da tela e chama a atualização do far da camera
	protected void Update () {
		// Rolling comes first, and LookAt then uses the rolled up vector, so dolly shows as a tilt
		// around the view axis.
		_ct.transform.rotation = Quaternion.AngleAxis(dolly, _ct.transform.forward);//rotaciona a câmera no eixo z
		_ct.transform.LookAt(at, up);//olha pro target
		// Far plane is the eye to target distance plus farOffset; CourtCamera uses 500.
		gameObject.camera.farClipPlane = Vector3.Distance(eye, at) + farOffset;//atualiza o far de acordo com a distância dela do target
	}
}
