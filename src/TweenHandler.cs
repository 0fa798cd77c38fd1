/// <summary>
/// Event callback receiving the sender as an object plus a TweenEvent argument.
/// </summary>
public delegate void TweenHandler(object sender, TweenEvent e);
