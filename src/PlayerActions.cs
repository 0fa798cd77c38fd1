/// <summary>
/// Player action codes numbered implicitly from zero, as the trailing comments show, from FREE at 0
/// to MANCHETE_FORTE2 at 24. Inserting a member would renumber every later one and make those
/// comments stale.
/// </summary>
public enum PlayerActions
{
	FREE,			//	0
	TOQUE,			//	1
	MANCHETE,		//	2
	MANCHETE_DIREITA,//	3	
	MANCHETE_ESQUERDA,//4		
	CORTADA,		//	5
	PEIXINHO,//6
	LARGADINHA,//7 DONTPUSH
	JUMPING,		// 8
	NORMAL_SERVICE,//9		
	JUMPING_SERVICE,//10		
	SERVING, //11 
	FOOT,//12 DONTPUSH
	JUMPING_SERVICE_HIT,//13 
	BLOCK,//14
	FREEZE_FOR_JUMP,//15 DONTPUSH
	RAISING_BALL,//16 DONTPUSH
	HITTED,	//17
	CHEERING,//18, DONTPUSH
	SAD,	//19
	HIT,	//20
	VICTORY,//21
	LOST,	//22 DONTPUSH
	MANCHETE_FORTE1,//23
	MANCHETE_FORTE2,//24
}
