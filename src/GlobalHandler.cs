/// <summary>
/// Event callback receiving the sender as an object plus a GlobalEvent argument.
/// </summary>
public delegate void GlobalHandler(object sender, GlobalEvent e);
