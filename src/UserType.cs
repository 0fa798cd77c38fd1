/// <summary>
/// User roles, where PLAYER is zero and so is the default.
/// </summary>
public enum UserType { PLAYER, SPECTATOR }
