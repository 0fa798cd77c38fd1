/*
 * One callback per tween stage, each given the TweenNode. TweenOverlap receives both nodes and
 * returns a bool.
 */
using UnityEngine;

public interface ITweenable
{
	void TweenStart(TweenNode p_node);
	void TweenDelay(TweenNode p_node);
	void TweenAwake(TweenNode p_node);
	void TweenUpdate(TweenNode p_node);
	void TweenComplete(TweenNode p_node);
	bool TweenOverlap(TweenNode p_node, TweenNode p_overlap);
	void TweenCancel(TweenNode p_node);
}
