/// <summary>
/// Event callback receiving the sender as an object plus a NetworkEvent argument.
/// </summary>
public delegate void NetworkHandler(object sender, NetworkEvent e);
