/// <summary>
/// String constants, each equal to its own name; the "SCREEN" literal used with EventManager in
/// Vinhetas matches SCREEN here.
/// </summary>
public static class ContextList
{
    public const string SCREEN = "SCREEN";
    public const string CHAT = "CHAT";
    public const string ROOM = "ROOM";
    public const string GAME = "GAME";
    public const string USER = "USER";
    public const string HUD = "HUD";
    public const string SOUND = "SOUND";
    public const string EFFECTS = "EFFECTS";
}
