/// <summary>
/// Action codes whose members 0 to 24 match PlayerActions in both name and value, so casting an
/// integer between the two keeps the name. MANCHETE_BAIXA at 25 has no counterpart there.
/// </summary>
public enum VolleyActions
{
	FREE,//0
	TOQUE,//1
	MANCHETE,//2
	MANCHETE_DIREITA,//3						
	MANCHETE_ESQUERDA,//4		
	CORTADA,	//5
	PEIXINHO,//6
	LARGADINHA,//7
	JUMPING,//8
	NORMAL_SERVICE,//9		
	JUMPING_SERVICE,//10		
	SERVING, //11 
	FOOT,//12
	JUMPING_SERVICE_HIT,//13 
	BLOCK,//14
	FREEZE_FOR_JUMP,//15
	RAISING_BALL,//16
	HITTED,	//17
	CHEERING,//18
	SAD,	//19
	HIT,	//20
	VICTORY,//21
	LOST,	//22
	MANCHETE_FORTE1,//23
	MANCHETE_FORTE2,//24
	MANCHETE_BAIXA//25
}
