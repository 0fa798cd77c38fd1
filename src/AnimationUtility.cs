/*
 * A context-menu command that finds every loaded AnimationClip, assets included, and adds each one
 * whose name contains group_name to this object's animation under its own name; an empty
 * group_name matches every clip.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimationUtility : MonoBehaviour
{
    public string group_name;

    [ContextMenu("Add By Name")]
    void AddAnimationByName()
    {
        var animationClip = FindObjectsOfTypeIncludingAssets(typeof(AnimationClip));
        foreach (Object _animationClip in animationClip)
        {
            AnimationClip clipe = (AnimationClip)_animationClip;
            if (clipe.name.Contains(group_name))
            {
                animation.AddClip(clipe, clipe.name);
            }
        }
    }
}
