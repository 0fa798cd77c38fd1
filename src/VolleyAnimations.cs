/// <summary>
/// Animation indices numbered implicitly from zero, with the sparse trailing comments marking
/// checkpoints. FOOT is 14 because the two unnumbered LARGADINHA members take 12 and 13, and the
/// list ends with TACTIC_SERVICE_LEFT at 42. Inserting a member would renumber every later index.
/// </summary>
public enum VolleyAnimations
{
	IDLE,//0
	IDLE_SERVICE,//1
	FORWARD,//2
	JUMP,//3
	MANCHETE_RIGHT,//4
	MANCHETE_LEFT,//5
	MANCHETE,//6
	TOQUE,// 7
	RIGHT_JUMPING_SERVICE, //8
	LEFT_JUMPING_SERVICE,//9
	LEFT_CORTADA,//10
	RIGHT_CORTADA,//11
	LEFT_LARGADINHA,		
	RIGHT_LARGADINHA,	
	FOOT, //14
	RIGHT_NORMAL_SERVICE,	
	LEFT_NORMAL_SERVICE,
	PEIXINHO,
	BLOCK,
	FALLING,
	BOLADA_1,
	BOLADA_2,
	SERVICE_WALK_LEFT,
	SERVICE_WALK_RIGHT,
	CHEER1,
	CHEER2,
	SAD1,
	SAD2,
	FINAL_VICTORY_1,
	FINAL_VICTORY_2,
	FINAL_DEFEAT_1,
	FINAL_DEFEAT_2,
	MANCHETE_FORTE_1,//32
	MANCHETE_FORTE_2,//33
	JUMP_LEFT_ATTACK,
	JUMP_RIGHT_ATTACK,//35
	MANCHETE_LOW,
	LEFT_ATTACK_FALL,
	RIGHT_ATTACK_FALL,
	BLOCK_JUMP,
	BLOCK_FALL,
	TACTIC_SERVICE_RIGHT,
	TACTIC_SERVICE_LEFT//42
}
