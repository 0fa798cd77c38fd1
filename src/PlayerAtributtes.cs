/*
 * Holds one character's gameplay stats. Each stat is stored as a factor, and its getter lerps
 * between a static min/max range shared by all instances. The constructor sets the height, the
 * factors and the flags for each Characters value. LoadAttributes starts a WWW request, and
 * Update, polled afterwards, parses the XML reply. The reply can overwrite the shared ranges and
 * this character's factors. The derived heights scale with height.
 */
using UnityEngine;
using System.Xml;

public class PlayerAtributtes
{
	/// <summary>
	/// Index 0 is the minimum and index 1 the maximum. Update overwrites these arrays in place, so
	/// a loaded range changes the stat of every instance. Mathf.Lerp clamps its factor to 0..1, so
	/// factors outside that range give the end values.
	/// </summary>
	public static float[] SPEED = new float[]{ 2.8f, 6.5f };						// Multiplicador da velocidade
	public static float[] RADIUS = new float[]{ 1.7f, 1.7f };						// Multiplicador do raio de alcance
	public static float[] PRECISION = new float[]{ .3f, 1f };
	public static float[] MAX_JUMP_HEIGHT = new float[]{ .6f, 1.4f };					// Multiplicador do pulo
	public static float[] POWER = new float[]{ .7f, 2.2f };								// Potencia de ataque
	public static float[] LEVANTAMENTO = new float[]{ 45, 55 };
	public static float[] BLOCK_RANGE = new float[]{ .4f, .8f };				 // Raio do Bloqueio
	public static float[] SERVICE = new float[]{ 1f, 1.5f };
	public static float[] BLOCK = new float[]{ 0.7f, 0.95f };						// Qualidade do bloqueio
	
	/// <summary>
	/// These raw factors are what the setters store; reading a property returns the lerped value,
	/// not the factor.
	/// </summary>
	public float _speed;															// Multiplicador da velocidade
	float _radius;																	// Multiplicador do raio de alcance
	float _precision;
	float _maxJumpHeight;															// Multiplicador do pulo
	float _power;																	// Potencia de ataque
	float _levantamento;
	float _blockRange;																// Raio do Bloqueio
	float _service;
	float _block;

	/// <summary>
	/// A fixed value that neither the constructor nor the XML changes.
	/// </summary>
	public float hitRadius = 0.2f;

	public Characters character;
	
	public float height;
	
	public bool leftHanded;
	
	public bool girl;
	
	/// <summary>
	/// With the default range 2.8..6.5 and a factor of 0.6, speed reads 2.8 + 0.6 * 3.7 = 5.02.
	/// </summary>
	public float speed{
		get{
			return Mathf.Lerp( SPEED[0], SPEED[1], _speed );
		}set{
			_speed = value;
		}
	}
	
	public float radius
	{
		get{
			return Mathf.Lerp( RADIUS[0], RADIUS[1], _radius );
		}
		set{
			_radius = value;
		}
	}
	
	public float maxJumpHeight{
		get{
			return Mathf.Lerp( MAX_JUMP_HEIGHT[0], MAX_JUMP_HEIGHT[1], _maxJumpHeight );
		}
		set{
			_maxJumpHeight = value;
		}
	}
	
	
	public float precision{
		get{
			return Mathf.Lerp( PRECISION[0], PRECISION[1], _precision );
		}
		set{
			_precision = value;
		}
	}

	public float power{
		get{
			return Mathf.Lerp( POWER[0], POWER[1], _power );
		}
		set{
			_power = value;
		}
	}

	/// <summary>
	/// With the range 45..55, a factor of 0.6 reads 51.
	/// </summary>
	public float levantamento{
		get{
			return Mathf.Lerp( LEVANTAMENTO[0], LEVANTAMENTO[1], _levantamento );
		}
		set{
			_levantamento = value;
		}
	}
	
	public float blockRange{
		get{
			return Mathf.Lerp( BLOCK_RANGE[0], BLOCK_RANGE[1], _blockRange );
		}
		set{
			_blockRange = value;
		}
	}
	
	public float service{
		get{
			return Mathf.Lerp( SERVICE[0], SERVICE[1], _service );
		}
		set{
			_service = value;
		}
	}
	
	public float block{
		get{
			return Mathf.Lerp( BLOCK[0], BLOCK[1], _block );
		}
		set{
			_block = value;
		}
	}
	
	// AUX:
	public float impulse{
		get{
			// With the default range, a factor of 0.6 gives a maxJumpHeight of 1.08, and sqrt(1.08
			// / 0.55) is about 1.40.
			return Mathf.Sqrt( maxJumpHeight / 0.55f );
		}
	}
	
	/// <summary>
	/// For height 2.0 this gives 0.6, and blockEndHeight gives 3.0.
	/// </summary>
	public float blockStartHeight{
		get{
			return 0.3f * height;
		}
	}
	
	public float blockEndHeight{
		get{
			return 1.5f * height;
		}
	}
	
	/// <summary>
	/// For height 2.0, the limits are 3.6 up, 2.6 middle and 0.4 * 2.0 = 0.8 down, and
	/// peixinhoRadius is 4.0.
	/// </summary>
	public float upLimit{
		get{
			return 1.8f * height;
		}
	}
	
	public float middleLimit{
		get{
			return 1.3f * height;
		}
	}
	
	public float downLimit{
		get{
			return 0.4f * height;
		}
	}

	public float peixinhoRadius{
		get{
			return 2f * height;
		}
	}
	
	/// <summary>
	/// A Characters value with no case keeps height 0 and every factor 0, so each stat reads its
	/// minimum and every derived height is 0. girl is not reset here and stays false unless a case
	/// sets it.
	/// </summary>
	public PlayerAtributtes( Characters p_char )
	{
		leftHanded = false;
		
		connection = null;
			
		character = p_char;
		switch( p_char ){
		// These are factors, not final values; with the default ranges, block = 1 reads 0.95 and
		// blockRange = 0.8 reads 0.72.
		case Characters.RODRIGAO:
			height = 2.18f;
			speed = 0.6f;
			radius = 0.4f;
			maxJumpHeight = 0.5f;
			precision = 0.8f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 0.8f;
			service = 0.4f;
			block = 1f;
			break;
		case Characters.EDER:
			height = 2.18f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.4f;
			precision = 0.8f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 1.0f;
			service = 0.2f;
			block = 0.8f;
			break;	
		case Characters.GUSTAVO:
			height = 2.18f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.4f;
			precision = 0.8f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 1f;
			service = 0.2f;
			block = 0.8f;
			break;
		case Characters.MARLON:
			height = 1.88f;
			speed = 0.8f;
			radius = 0.8f;
			maxJumpHeight = 0.6f;
			precision = 0.8f;
			power = 0.4f;
			levantamento = 0.8f;
			blockRange = 0.2f;
			service = 0.6f;
			block = 0.6f;
			break;
		case Characters.MURILO:
			height = 1.87f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.7f;
			power = 0.7f;
			levantamento = 0.6f;
			blockRange = 0.8f;
			service = 0.8f;
			block = 0.8f;
			break;		
		case Characters.ANDRE_H:
			height = 2.05f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.6f;
			power = 0.4f;
			levantamento = 0.6f;
			blockRange = 0.6f;
			service = 0.8f;
			block = 0.6f;
			break;
		case Characters.SERGINHO:
			height = 1.83f;
			speed = 1f;
			radius = 1f;
			maxJumpHeight = 0.6f;
			precision = 0.6f;
			power = 0.2f;
			levantamento = 0.6f;
			blockRange = 0.4f;
			service = 0.4f;
			block = 0.2f;
			break;
		case Characters.BERNARDINHO:
			height = 2f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.6f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 0.6f;
			service = 0.6f;
			block = 0.6f;
			break;
		case Characters.DANTE:
			height = 2.05f;
			speed = 0.8f;
			radius = 0.6f;
			maxJumpHeight = 0.8f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.2f;
			blockRange = 0.8f;
			service = 1f;
			block = 0.4f;
			break;
		case Characters.ANDRE_N:
			height = 2.05f;
			speed = 0.8f;
			radius = 0.6f;
			maxJumpHeight = 0.8f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.2f;
			blockRange = 0.8f;
			service = 1f;
			block = 0.4f;
			// Only this character is set left-handed.
			leftHanded = true;
			break;		
		case Characters.GIBA:
			height = 2f;
			speed = 0.8f;
			radius = 0.4f;
			maxJumpHeight = 1f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.4f;
			blockRange = 0.6f;
			service = 1f;
			block = 0.8f;
			break;
		case Characters.LUCAS:
			height = 2.22f;
			speed = 0.6f;
			radius = 0.2f;
			maxJumpHeight = 0.3f;
			precision = 0.6f;
			power = 0.4f;
			levantamento = 0.8f;
			blockRange = 0.8f;
			service = 0.8f;
			block = 0.8f;
			break;
		case Characters.BRUNO:
			height = 1.87f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.8f;
			power = 0.4f;
			levantamento = 1f;
			blockRange = 0.6f;
			service = 0.8f;
			block = 0.4f;
			break;
		case Characters.SAMUEL:
			height = 2.05f;
			speed = 0.4f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.4f;
			blockRange = 0.8f;
			service = 0.8f;
			block = 0.4f;			
			break;
		case Characters.SIDAO:
			height = 2.08f;
			speed = 0.4f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.4f;
			blockRange = 0.8f;
			service = 0.8f;
			block = 0.8f;
			break;
		case Characters.LEANDRO:
			height = 2.3f;
			speed = 0.2f;
			radius = 0.6f;
			maxJumpHeight = 0.8f;
			precision = 0.6f;
			power = 1f;
			levantamento = 0.4f;
			blockRange = 0.6f;
			service = 0.8f;
			block = 0.6f;
			break;
		case Characters.SHEILA:
			height = 2.08f;
			speed = 0.4f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.4f;
			blockRange = 0.8f;
			service = 0.8f;
			block = 0.8f;
			girl = true;
			break;
		case Characters.FABI:
			height = 1.83f;
			speed = 1f;
			radius = 1f;
			maxJumpHeight = 0.6f;
			precision = 0.6f;
			power = 0.2f;
			levantamento = 0.6f;
			blockRange = 0.4f;
			service = 0.4f;
			block = 0.2f;
			girl = true;
			break;		
		case Characters.MARI:
			height = 2.05f;
			speed = 0.8f;
			radius = 0.6f;
			maxJumpHeight = 0.8f;
			precision = 0.4f;
			power = 0.8f;
			levantamento = 0.2f;
			blockRange = 0.8f;
			service = 1f;
			block = 0.4f;
			girl = true;
			break;
		case Characters.FABIANA:
			height = 2.18f;
			speed = 0.6f;
			radius = 0.4f;
			maxJumpHeight = 0.5f;
			precision = 0.8f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 0.8f;
			service = 0.4f;
			block = 1f;
			girl = true;
			break;
		case Characters.DANI:
			height = 1.88f;
			speed = 0.8f;
			radius = 0.8f;
			maxJumpHeight = 0.6f;
			precision = 0.8f;
			power = 0.4f;
			levantamento = 0.8f;
			blockRange = 0.2f;
			service = 0.6f;
			block = 0.6f;
			girl = true;
			break;	
		
		case Characters.JOSEROBERTO:
			height = 2f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.6f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 0.6f;
			service = 0.6f;
			block = 0.6f;
			break;	
		case Characters.JAQUELINE:
			height = 2f;
			speed = 0.6f;
			radius = 0.6f;
			maxJumpHeight = 0.6f;
			precision = 0.6f;
			power = 0.6f;
			levantamento = 0.6f;
			blockRange = 0.6f;
			service = 0.6f;
			block = 0.6f;
			girl = true;
			break;			
		}
	}
	
	/// <summary>
	/// Non-null from the start of a request until Update disposes it; while canLoad is false, a
	/// further LoadAttributes call does nothing.
	/// </summary>
	private WWW connection;
	private bool canLoad = true;
	
	/// <summary>
	/// Starts the download at most once per load cycle. Update sets canLoad again after finishing,
	/// which lets this run again.
	/// </summary>
	public void LoadAttributes()
	{
		if( canLoad )
		{
			string file = "";
			
			
			if( Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer )
				file = "http://";
			else
				file = "file://";
			
			file = file + Application.dataPath + "/attributes.xml"	;
			file = "http://www.volleystudio.example/projects/volley/balanceamento/balanceamento.xml";
			
			connection = new WWW ( file );
			// Blocks further requests until Update finishes this one and resets the flag.
			canLoad = false;
		}
	}
	
	/// <summary>
	/// Poll this every frame after LoadAttributes. When the request completes it applies the ranges
	/// and this character's factors, then drops the connection. On the next call it sets canLoad
	/// back.
	/// </summary>
	public void Update()
	{
		// The cycle runs over calls: the request is waited on while not done, then parsed,
		// disposed and cleared. The call after that sets canLoad back.
		if( !canLoad )
		{
			if( connection != null )
			{
				if( connection.isDone )
				{
					// A null or empty error counts as success; on an error, parsing is skipped but
					// the connection is still disposed.
					if( connection.error == null || connection.error == "" )
					{
						// Escaped angle brackets are turned back into markup, so a reply holding
						// "&lt;range" parses as a real range element.
						string rawData = connection.data.Replace( "&gt;", ">" ).Replace( "&lt;", "<" );
						
						XmlDocument doc = new XmlDocument();
						// With no resolver, external resources referenced by the document are not
						// fetched.
						doc.XmlResolver = null;
						// A missing attribute raises a NullReferenceException and a malformed
						// number raises a FormatException. Both land in the catch, and any ranges
						// written before the failure stay changed.
						try
						{
							doc.LoadXml( rawData );
							
							XmlNodeList rangeList = doc.GetElementsByTagName( "range" );
							
							foreach( XmlNode range in rangeList )
							{
								// The file's numbers use a dot, whatever the device's culture.
								float min = float.Parse( range.Attributes["min"].Value, ApplicationManager.FloatInfo() );
								float max = float.Parse( range.Attributes["max"].Value, ApplicationManager.FloatInfo() );
								
								string id = range.Attributes["label"].Value;
								
								// Unknown labels are skipped; if a label repeats, the later range
								// wins.
								switch( id )
								{
									case "speed":
										SPEED[0] = min;
										SPEED[1] = max;
										break;
									case "radius":
										RADIUS[0] = min;
										RADIUS[1] = max;
										break;
									case "precision":
										PRECISION[0] = min;
										PRECISION[1] = max;
										break;
									case "jumpHeight":
										MAX_JUMP_HEIGHT[0] = min;
										MAX_JUMP_HEIGHT[1] = max;
										break;
									case "power":
										POWER[0] = min;
										POWER[1] = max;
										break;
									case "levantamento":
										LEVANTAMENTO[0] = min;
										LEVANTAMENTO[1] = max;
										break;
									case "blockRange":
										BLOCK_RANGE[0] = min;
										BLOCK_RANGE[1] = max;
										break;
									case "service":
										SERVICE[0] = min;
										SERVICE[1] = max;
										break;
									case "block":
										BLOCK[0] = min;
										BLOCK[1] = max;
										break;	
									default:
										break;
								}
							}
							
							XmlNodeList characterList = doc.GetElementsByTagName( "character" );
							
							foreach( XmlNode character in characterList )
							{
								string id = character.Attributes["id"].Value;
								
								// Compared case-insensitively with the enum name, so "giba"
								// matches Characters.GIBA.
								if( id.ToLower() == this.character.ToString().ToLower() )
								{
									// A child that is not an element, such as an XML comment, has
									// null Attributes and throws, which ends the load in the
									// catch.
									foreach( XmlNode attribute in character.ChildNodes )
									{
										
										string label = attribute.Attributes["id"].Value;
										
										switch( label )
										{
											case "blockRange":
												// Each parsed value goes through the setter as a
												// factor and is read back against the ranges loaded
												// above.
												this.blockRange = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "jumpHeight":
												this.maxJumpHeight = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "levantamento":
												this.levantamento = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "power":
												this.power = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "precision":
												this.precision = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "radius":
												this.radius = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "service":
												this.service = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "speed":
												this.speed = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											case "block":
												this.block = float.Parse( attribute.Attributes["value"].Value, ApplicationManager.FloatInfo() );
												break;
											default:
												break;
										}
									}
									// Stops at the first matching character; later entries with
									// the same id are ignored.
									break;
								}
							}
						}
						catch( System.Exception e )
						{
							// The error is logged and swallowed, so the connection below is still
							// disposed.
							WebDebugger.Log("PlayerAttributes - Error loading XML: " + e.ToString() );
						}
					}
					
					// Once the reference is dropped, the next Update call sets canLoad, so
					// LoadAttributes can start another download.
					connection.Dispose();
					connection = null;
				}
			}
			else
			{
				canLoad = true;
			}
		}
	}
}
