using UnityEngine;

/// <summary>
/// Builds a ribbon mesh on a separate world-space object from a queue of TrailPoints, each
/// contributing two vertices across the trail's width.
/// </summary>
public class Trail : MonoBehaviour
{
	/*
	 * Trail geometry is composed of TrailPoints, each one represents the central point between two vertices.
	 * TrailPoint: Creates and updates the vertices of the mesh.
	 */
	
	public string tag;

	public bool move; // DESIGN: Si el punto central se mueve o no. Si no lo hace es que el trail tiene la misma           
	// posición en todo momento, si lo hace sigue al transform.

	public bool billboard; // DESIGN: Que hace que el trail vea siempre la camara, deja de tener en cuenta la normal.

	public bool smart; // DESIGN: Utiliza la normal del transform de la entidad asociada en lugar de usar un vector en world space, mejora mucho la calidad visual del VFX

	public bool hasCollider; // Crea un collider del trail ademas del mesh

	public Material trailMaterial;
	private int buffer;
	private Mesh mesh;
	private FixedStack meshIndex;
	private FixedStack meshVertices;
	private FixedStack meshNormals;
	private FixedStack meshUV;
	public FixedQueue trail; // DESIGN: Fila de trailPoints.
	private MeshCollider hit;
	public int maxPoint = 10; // DESIGN: Numero máximo de puntos del trail.
	public float width = 10; // DESIGN: Ancho de los TrailPoints. 
	public float stepDistance = 10; // DESIGN: Distancia recorrida necesaria para insertar un nuevo punto. CONSIDERACIONES: Si la distancia de los trailpoints es muy grande se notarán los escalones, se puede reducir la distancia o aumentar el maximo
	public float fadeTime = 10; // DESIGN: Tiempo que tarda un punto en desaparecer.
	public float lifeTime = 5; // DESIGN: Tiempo de vida de un fade.
	private bool _emit = true;
	public bool emit { 
		get { return _emit; }
		set {
			if ( _emit == value ) return;
			// The assignment inside the condition is intended: turning emission back on clears the
			// old trail so it never joins the new one.
			if ( _emit = value ) Clear();
		}
	}// DESIGN: Emite o no, borra el trail.
	private bool enabledOnce = false;
	public GameObject target;
	private TrailPoint tp;

	public Vector3 normalVector = Vector3.up; // DESIGN: Solo util si se inhabilitan ambos modos, es el vector normal.

	public void Clear()
	{ // Flush de la cola.
		mesh.Clear();
		trail.Clear();
	}

	// INIT:
	public void Start()
	{	
		enabledOnce = false;
		// With fewer than two points no quad can be built, so the minimum is forced to 2.
		maxPoint = maxPoint > 1 ? maxPoint : 2;    // CONSIDERACIONES: 2 de minimo, asegura q siempre exista al menos un quad.
		buffer = 0;
		createTrail();
		createMeshData();
		thisTransform = transform;
		enabledOnce = true;
	}
	
	private Transform thisTransform;
	
	public void OnEnable()
	{
		// Start already builds the trail the first time, so this runs only on later re-enables,
		// giving a fresh queue, target object and mesh buffers in place of the old ones.
		if (enabledOnce)
		{
			Destroy(target);
			maxPoint = maxPoint > 1 ? maxPoint : 2;    // CONSIDERACIONES: 2 de minimo, asegura q siempre exista al menos un quad.
			buffer = 0;
			createTrail();
			createMeshData();
			thisTransform = transform;
		}
	}
	
	// UPDATE:
	private void Update()
	{
		Vector3 headPosition = thisTransform.position;

		// The first two updates only seed points, so later frames can always read the last two
		// entries.
		if (trail.Count < 2)
		{
			// Caso 1: Se introduce el TrailPoint inicial.
			AddTrailPoint(headPosition);
			return;
		}

		TrailPoint tp0 = (TrailPoint) trail[trail.Count-1];
		TrailPoint tp1 = (TrailPoint) trail[trail.Count-2];

		// CONSIDERACIONES: Caso 2: El ultimo TrailPoint de la trail tiene que seguir siendo el punto central del transform asociado.
		// Se adapta la posición del último TrailPoint de la cola a la posición actual del transform.
		tp0.pivot = emit ? headPosition : tp0.pivot;
			
		// Se actualiza la direccion del penúltimo TrailPoint.
		float f_distance = Vector3.Distance(tp0.pivot, tp1.pivot);
		// The direction from the previous point to the live head sets the width axis of both,
		// since Recalculate crosses direction with normal.
		tp1.direction = tp0.pivot - tp1.pivot;
		
		// Se actualiza la direccion del último TrailPoint con la direccion de la cola.
		tp0.direction = tp1.direction;
		
		// When not emitting the head stays put, so the new point is taken at the frozen pivot, not
		// the transform.
		headPosition = tp0.pivot;
		
		// Se actualiza el trail.
		updateTrail();

		// Reconstruye el mesh.
		for (int i = 0; i < trail.Count-1; i++)
		{
			tp0 = (TrailPoint) trail[i];
			tp1 = (TrailPoint) trail[i+1];
		}
		buildMesh();

		// Si han transcurrido stepDistance se añade un nuevo TrailPoint.
		if (f_distance >= stepDistance)
		{
			// Caso 3: El ultimo TrailPoint esta suficientemente alejado, se crea un nuevo punto en la cola.
			AddTrailPoint(headPosition);				
		}
	}

	// Añade un nuevo TrailPoint a la cola.
	private void AddTrailPoint(Vector3 p_position)
	{	
		// A stopped trail accepts no new points, so it drains as the existing ones fade out.
		if (!_emit) return;
		buffer++;
		tp = new TrailPoint();
		
		// INIT: Se utiliza el vector up de la entidad asociada en lugar de usar un vector en world space, esto mejora mucho la calidad visual del VFX.
		tp.initialize(width, p_position, (!smart ? normalVector : transform.up), lifeTime, fadeTime);

		trail.Add(tp);

		int count = trail.Count;	
		TrailPoint b = (TrailPoint) trail[trail.Count-1];
		
		// Each new point links back to the one before it; fade uses this link to pull the older
		// neighbour toward it.
		if (count <= 1) b.next = b;
		else if (count >= 2)
		{
			TrailPoint a = (TrailPoint) trail[trail.Count-2];
			b.next = a;
		}
		// The oldest point is dropped once the count reaches maxPoint, so the queue holds at most
		// maxPoint - 1 points after each add.
		if (trail.Count >= maxPoint) RemoveTrailPoint(); // CONSIDERACIONES: Si la cola tiene un tamaño que supere el maximo se extrae un TrailPoint.
	}
	
	// Elimina TrailPoint, los introducidos primero son eliminados si ya no existe espacio en la cola.
	private void RemoveTrailPoint()
	{
		buffer--;
		trail.Remove();
	}
	
	// Actualiza las TrailPoints.
	private void updateTrail()
	{
		for (int i = 0; i < trail.Count; i++)
		{
			tp = (TrailPoint) trail[i];

			// Expired points are removed from the front of the queue while the loop keeps
			// advancing i.
			if (!tp.Update(Time.deltaTime, move)) RemoveTrailPoint(); // Caso 1: TrailPoint acabado su tiempo de vida se elimina.

			if (billboard) {}

			if (!lockNormal) tp.normal = normalVector; // Caso 3: La normal es fija y siempre esta apuntando en la misma dirección.
		}

		// Normals are then pinned to normalVector on the next frame unless both billboard and
		// smart are set.
		lockNormal = !billboard || !smart; // Solo desbloquea la actualización de la normal en el modo billboard + smart.
	}
	
	private bool lockNormal;

	// CONSIDERACIONES: Aqui se actualiza la información que compondrá el mesh respecto al fixedQueue (cola de TrailPoints).
	private void buildMesh()
	{
		if (trail.Count < 2) return; 
		
		int len = 0;
		int b = 0;

		meshIndex.Clear();
		meshVertices.Clear();
		meshUV.Clear();
		meshNormals.Clear();

		// Two triangles per quad over vertices 0..3 of the segment, where 0/1 are one point's
		// sides and 2/3 the next point's.
		int[] pattern = new int[6] {0,2,1,1,2,3};
		int n;
		int i;
		
		for (i=0; i < trail.Count-1; i++)
		{
			tp = (TrailPoint) trail[i];
			// len grows by 6 per segment, so n = 2*segment is the first vertex index of that
			// segment; for segment 3, n = 6 and the quad uses vertices 6..9.
			n = 2 * (len / 6);

			// Se añaden los indices de los puntos a la FixedQueue meshIndex siguiendo el patrón anterior.
			meshIndex.Push(pattern[(len 	) % 6] + n); 
			meshIndex.Push(pattern[(len + 1) % 6] + n); 
			meshIndex.Push(pattern[(len + 2) % 6] + n); 
			meshIndex.Push(pattern[(len + 3) % 6] + n); 
			meshIndex.Push(pattern[(len + 4) % 6] + n); 
			meshIndex.Push(pattern[(len + 5) % 6] + n);
			
			len += 6;

			meshVertices.Push(tp.point0); 
			meshVertices.Push(tp.point1); 

			
			// V grows by one per point, so the texture repeats once per segment along the trail.
			meshUV.Push(new Vector2(0, b)); meshUV.Push(new Vector2(1, b)); 
			
			meshNormals.Push(tp.normal);
			meshNormals.Push(tp.normal);

			b++;
		}
		
		// After the loop i equals Count-1, so this adds the final point's pair, giving 2*Count
		// vertices for Count-1 quads.
		tp = (TrailPoint) trail[i];
		meshVertices.Push(tp.point0); 
		meshVertices.Push(tp.point1); 
		meshUV.Push(new Vector2(0, b)); meshUV.Push(new Vector2(1, b)); 
		meshNormals.Push(tp.normal);
		meshNormals.Push(tp.normal);
		
		int vertexCount = meshVertices.Count;
		int indexCount = meshIndex.Count;
		
		Vector3[] verticesArray = new Vector3[vertexCount];
		Vector2[] uvArray = new Vector2[vertexCount];
		Vector3[] normalArray = new Vector3[vertexCount];
		int[] indexArray = new int[indexCount];
		
		// Index count (6 per segment) is always at least the vertex count (2 per point) when there
		// are two or more points, so one loop fills both sets of arrays.
		for (i = 0; i < indexCount; i++)
		{
			// Se extraen los valores de la meshIndex y del meshVertices y se meten en el formato de array que soporta el Mesh de Unity.
			if (i < vertexCount)
			{
				verticesArray[i] = (Vector3) meshVertices[i];
				normalArray[i] = (Vector3) meshNormals[i];
				uvArray[i] = (Vector2) meshUV[i];
			}
			
			indexArray[i] = (int) meshIndex[i];
		}

		// Clearing before assignment keeps the new, possibly shorter vertex array from clashing
		// with the old triangle indices.
		mesh.Clear();
		
		mesh.vertices = verticesArray;
		mesh.uv = uvArray;
		mesh.triangles = indexArray;
		mesh.normals = normalArray;
		
		// INIT: Crea un collider que sigue la forma del mesh
		if (hasCollider) hit.sharedMesh = mesh;
	}
	
	// Inicializa los objetos.
	private void createTrail()
	{
		trail = new FixedQueue(maxPoint);

		// The mesh lives on its own unparented object at the origin with identity transform, so
		// vertices in world space render in place.
		target = new GameObject(name + "_Trail");
		target.transform.parent = null;
		target.transform.position = Vector3.zero;
		target.transform.rotation = Quaternion.identity;
		target.transform.localScale = Vector3.one;

		if (hasCollider)
		{
			hit = target.AddComponent(typeof (MeshCollider)) as MeshCollider;
			hit.tag = this.tag;
		}

		MeshFilter meshFilter = target.AddComponent(typeof (MeshFilter)) as MeshFilter;
		mesh = meshFilter.mesh;
		target.AddComponent(typeof (MeshRenderer));
		target.renderer.material = trailMaterial;
	}
	
	private void createMeshData()
	{
		// Sized at 4 vertices and 6 indices per point, more than the 2 vertices and 6 indices each
		// segment uses.
		meshVertices = new FixedStack(maxPoint * 4);
		meshUV = new FixedStack(maxPoint * 4);
		meshIndex = new FixedStack(maxPoint * 6);
		meshNormals = new FixedStack(maxPoint * 4);
	}
}

/// <summary>
/// One cross-section of the trail: a pivot, a normal and a direction give the two edge vertices
/// point0 and point1.
/// </summary>
public class TrailPoint
{
	public float duration;
	public float fade;
	public float life;
	public Vector3 point0;
	public Vector3 point1;
	public TrailPoint next;
	
	protected float iniWidth;
	
	private Vector3 dir;
	private float w;
	private Vector3 n;
	private Vector3 p;
	private Vector3 iniPivot;
	
	public void initialize(float p_width, Vector3 p_pivot, Vector3 p_normal, float p_duration, float p_fade)
	{
		this.p = p_pivot;
		this.n = p_normal;
		
		this.w = this.iniWidth = p_width;
		// A zero direction makes the cross product zero, so both vertices sit on the pivot until a
		// direction is set.
		this.dir = Vector3.zero; // Es un trailPoint individual y no puede saberse su direccion.
		
		this.duration = p_duration;
		this.fade = this.iniFade = p_fade;
		iniPivot = p_pivot;
	}
	
	public float width
	{
		get { return this.w; }
		set
		{
			this.w = value;
			Recalculate();
		}
	}
	
	public Vector3 pivot
	{
		get { return this.p; }
		set 
		{
			this.p = value; 		
			Recalculate();
		}
	}
	
	public Vector3 normal
	{
		get { return this.n; }
		set
		{
			this.n = Vector3.Normalize(value);
			Recalculate();
		}
	}
	
	public Vector3 direction
	{
		get { return this.dir; }
		set 
		{ 
			this.dir = value; 		
			Recalculate();
		}

	}
	
	// CONSIDERACIONES: Recalcula los vertices(Point0 y Point1) del trailPoint. Se calcula el producto vectorial entre el vector normal y la dirección
	// de la curva, asi se obtiene un vector perpendicular a la curva. Se le hace la Normalize para asegurarse de que la magnitud del vector es 1.
	// Se le multiplica por width para darle dimensión al TrailPoint a ambos lados de este, finalmente se suman/restan dependiendo del vértice preferido.
	private void Recalculate()
	{
		// With example dir (0,0,1), normal (0,1,0) and width 2, Cross gives (-1,0,0), so the
		// vertices are pivot ± (-2,0,0).
		Vector3 offset = Vector3.Normalize(Vector3.Cross(this.dir, this.n)) * this.w;
		
		this.point0 = this.pivot + offset;
		this.point1 = this.pivot - offset;
	}
	
	private float iniFade;
	
	private float phase;
	
	// CONSIDERACIONES: Actualiza el TrailPoint, fada hace referencia al inicio del fade al final del recorrido del trail, que la cola se acabe no significa
	// que el inicio del fade no pueda aparecer.
	// UPDATE:
	public bool Update(float p_deltatime, bool p_move)
	{
		if (p_move)
		{// Hace oscilar el centro de la cola si esta habilitado el modo FXS, el ajuste de trayectoria no se toca pues esta implementado previamente.  
			// Oscillates along world forward with amplitude 0.3 around the spawn pivot.
			pivot = iniPivot + Vector3.forward * Mathf.Sin(phase) * 0.3f;
			phase += Time.deltaTime;
		}
		
		// Points live for duration seconds, then fade for fade seconds, then report false to be
		// removed.
		if (life < duration)
		{
			life += p_deltatime;
			return true; // El trailPoint sigue con vida.
		}
		
		life = duration;
		
		if (fade > 0)
		{
			fade -= p_deltatime;
			
			// Goes from 0 to 1 as fade runs out; with iniFade = 2 and fade = 0.5, the ratio is 0.75.
			float f_ratio = 1 - ( iniFade <= 0 ? 0 : (fade) / iniFade );

			// During fade the linked neighbour is blended toward this point, collapsing the tail
			// segment smoothly.
			next.direction = pivot - next.pivot;
			next.normal = normal * f_ratio + next.normal * (1 - f_ratio);
			next.pivot = pivot * f_ratio + next.pivot * (1 - f_ratio);

			return true;
		}
		else
		{
			fade = 0;
			
			next.pivot = pivot;
			
			return false;
		}
	}
}
