/// <summary>
/// String key for networked selection-screen control moves, with a value matching its name.
/// </summary>
public static class EventsSelectionScreen {
    public const string NET_MOVE_CONTROLS = "NET_MOVE_CONTROLS";
}
