/// <summary>
/// Event callback receiving the sender as an object plus a TimerEvent argument.
/// </summary>
public delegate void TimerHandler(object sender, TimerEvent e);
