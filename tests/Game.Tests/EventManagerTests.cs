/*
 * Checks the rules of the static EventManager, Timer and Tween that the game relies on, by calling
 * their update methods directly instead of running frames. Each test first clears the shared
 * static state that other tests may have left behind. Listeners and timed calls record into
 * instance fields, and the asserts check those fields. The update counts bracket each delay, and
 * they hold for steps of about a sixtieth of a second.
 */
using System.Collections.Generic;
using Xunit;

// The event, timer and tween rules every job rests on.
public class EventManagerTests
{
	private readonly List<string> heard = new List<string>();

	private void Listener(object sender, GlobalEvent ev)
	{
		// Records "name@context:param"; a null param adds nothing after the colon, as in
		// "VINHETA_END@SCREEN:".
		heard.Add(ev.name + "@" + ev.context + ":" + ev.param);
	}

	[Fact]
	public void EventsReachTheirContextOnlyAndNameAtContextSplits()
	{
		EventManager.ClearAll();
		EventManager.AddListener(Listener, "SCREEN");
		EventManager.Dispatch(this, "MOUSE_CLICK", "SCREEN", 3);
		EventManager.Dispatch(this, "MOUSE_CLICK", "GAME", 4);
		// The single-string form splits at '@', so this reaches the SCREEN listener as name
		// GO_BACK.
		EventManager.Dispatch(this, "GO_BACK@SCREEN", (object)5);
		EventManager.RemoveListener(Listener, "SCREEN");
		EventManager.Dispatch(this, "MOUSE_CLICK", "SCREEN", 6);
		Assert.Equal(new[] { "MOUSE_CLICK@SCREEN:3", "GO_BACK@SCREEN:5" }, heard);
	}

	[Fact]
	public void TimedEventsFireOnceWhenTheirTimeIsUp()
	{
		EventManager.ClearAll();
		Timer.Clear();
		Timer.Update();
		EventManager.AddListener(Listener, "SCREEN");
		EventManager.TimedEvent(0.5f, this, "VINHETA_END", "SCREEN");
		// 29 updates stay below 0.5 s at 1/60 s each (about 0.483 s), so nothing may have fired
		// yet; the later 60 updates pass the delay, and exactly one entry must appear.
		for (int i = 0; i < 29; i++) Timer.Update();
		Assert.Empty(heard);
		for (int i = 0; i < 60; i++) Timer.Update();
		Assert.Equal(new[] { "VINHETA_END@SCREEN:" }, heard);
	}
}

public class TimerTests
{
	public int calls;
	/// <summary>
	/// Private on purpose: the assert shows that TimedAttrib sets a field by its name even when it
	/// is not public.
	/// </summary>
	private int hidden = 1;
	public string lastArgument;

	/// <summary>
	/// Private and looked up by name through TimedFunction, so it must keep this name and
	/// signature.
	/// </summary>
	private void Called(string p_argument)
	{
		calls++;
		lastArgument = p_argument;
	}

	[Fact]
	public void TimedFunctionAndTimedAttribRunAtTheirTimeAndClearDropsThem()
	{
		Timer.Clear();
		Timer.Update();
		Timer.TimedFunction(0.1f, this, "Called", "done");
		Timer.TimedAttrib(0.1f, this, "hidden", 7);
		for (int i = 0; i < 5; i++) Timer.Update();
		Assert.Equal(0, calls);
		for (int i = 0; i < 10; i++) Timer.Update();
		Assert.Equal(1, calls);
		Assert.Equal("done", lastArgument);
		Assert.Equal(7, hidden);

		Timer.TimedFunction(0.1f, this, "Called", "again");
		Timer.Clear();
		for (int i = 0; i < 20; i++) Timer.Update();
		// Clear dropped the pending "again" call, so the count stays at 1.
		Assert.Equal(1, calls);
	}

	[Fact]
	public void RepeatingTimerCompletesEachRepeatThenStops()
	{
		Timer.Clear();
		Timer.Update();
		int completed = 0;
		// A 0.05 s delay repeated 2 times; each repeat counts one COMPLETE event in the listener.
		Timer t = new Timer(0.05f, 2);
		t.AddListener((s, ev) => { if (ev.type == TimerEvent.COMPLETE) completed++; });
		t.Start();
		for (int i = 0; i < 30; i++) Timer.Update();
		Assert.Equal(2, completed);

		// Started again after it is done, it runs once more.
		t.Reset();
		t.Start();
		for (int i = 0; i < 30; i++) Timer.Update();
		// completed also keeps the 2 events from the first run, so one more run makes 3.
		Assert.Equal(3, completed);
	}
}

public class TweenTests
{
	public float alpha;
	public UnityEngine.Vector3 place;

	[Fact]
	public void TweenReachesItsValueAndANewTweenOnTheSamePropertyReplacesTheOld()
	{
		Tween.CancelAll();
		bool completed = false;
		// Linear from 0 to 1 over 0.5 s: after 15 steps (0.25 s) alpha is about 0.5, and 35 steps
		// pass the end.
		Tween.Add(this, "alpha", 1f, 0.5f, 0f, Transition.Linear, (s, ev) => { if (ev.type == TweenEvent.COMPLETE) completed = true; });
		for (int i = 0; i < 15; i++) Tween.Update();
		Assert.InRange(alpha, 0.4f, 0.6f);
		for (int i = 0; i < 20; i++) Tween.Update();
		Assert.Equal(1f, alpha, 4);
		Assert.True(completed);

		Tween.Add(this, "place", new UnityEngine.Vector3(10, 0, 0), 1f, Transition.Linear);
		Tween.Update();
		// If the 1 s tween toward +10 kept running, it would end last and leave x at 10; x ends at
		// -10 only if this tween replaces it.
		Tween.Add(this, "place", new UnityEngine.Vector3(-10, 0, 0), 0.1f, Transition.Linear);
		for (int i = 0; i < 120; i++) Tween.Update();
		Assert.Equal(-10f, place.x, 3);

		// A delayed tween listed before the running one does not keep that one running.
		Tween.Add(this, "alpha", 0f, 0.1f, 10f, Transition.Linear, null);
		Tween.Add(this, "alpha", 0f, 1f, Transition.Linear);
		Tween.Update();
		Tween.Add(this, "alpha", 5f, 0.1f, Transition.Linear);
		for (int i = 0; i < 20; i++) Tween.Update();
		Assert.Equal(5f, alpha, 4);
	}
}
