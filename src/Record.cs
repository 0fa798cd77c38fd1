/*
 * Records snapshots from an IReplayable node into a bounded FixedQueue and replays them by
 * blending neighbouring frames. Rec stores the clone returned for each frame and drops the oldest
 * once the queue is full. Play maps a 0-to-1 ratio onto the recorded frames.
 */
using UnityEngine;

public class Record
{
	public IReplayable	node;
	private FixedQueue	tape;
	
	// -----------------------------------

	public Record(IReplayable p_node, int p_frame_count)
	{
		node = p_node;
		tape = new FixedQueue(p_frame_count);
	}
	
	// -----------------------------------
	
	public void	Play(float p_ratio)
	{
		int length = tape.Count;

		// get play data
		float	ratio	= p_ratio * (length - 1);
		int		a		= (int) ratio;
		int		b		= (int) (ratio + 1);
		
		// At ratio 1 with 5 frames, b would be 5, so it is clamped to the last frame, 4.
		b = b < length ? b : length - 1;
		
		node.ReplayPLAY(tape[a], tape[b], ratio - (int) ratio);
	}
	
	// -----------------------------------
	
	public void	Reset()
	{
		tape.Clear();
	}
	
	// -----------------------------------
	
	public void	Rec()
	{
		object frame = node.ReplayREC().Clone();
		
		tape.Add(frame);
		
		// Removing once the queue reaches capacity leaves at most Length - 1 frames stored; for
		// example, a frame count of 100 keeps 99.
		if (tape.Count >= tape.Length)
			tape.Remove();
	}
}
