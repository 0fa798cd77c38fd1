/// <summary>
/// Leaves every ITweenable callback empty; TweenOverlap returns false, which Tween's AWAKE handling
/// reads as leave to drop an older same-property tween.
/// </summary>
public class AnyTween : ITweenable
{
	public AnyTween()
	{
	}
	
	public void TweenStart( TweenNode p_node ) { }
	
	public void TweenDelay( TweenNode p_node ) { }
	
	public void TweenAwake( TweenNode p_node ) { }
	
	public void TweenUpdate( TweenNode p_node ) { }
	
	public void TweenComplete( TweenNode p_node ) { }
	
	public void TweenCancel( TweenNode p_node ) { }
	
	public bool TweenOverlap( TweenNode p_node, TweenNode p_overlap ) { return false; }
}
