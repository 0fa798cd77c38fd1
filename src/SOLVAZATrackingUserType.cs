/// <summary>
/// User kinds for tracking, where NULL is an ordinary member and VISITANTE is the default.
/// </summary>
public enum SOLVAZATrackingUserType {
	VISITANTE,
	REGISTRADO,
	NULL
}
