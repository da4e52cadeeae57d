using UnityEngine;

/// <summary>
/// An animation preloader (a prefab under DynamicLoad/AnimationPreloaders): adds its clips to the
/// Animation of the object named objectName, and takes them off again when the object unloads.
/// </summary>
public class SceneAnimationList : MonoBehaviour
{
	public string objectName;
	public AnimationClip[] clips = new AnimationClip[0];

	public void animPreloader()
	{
		Animation animation = FindAnimation();
		if (animation == null) return;
		foreach (AnimationClip clip in clips)
		{
			if (animation.GetClip(clip.name) == null) animation.AddClip(clip, clip.name);
		}
	}

	public void unloadClips()
	{
		Animation animation = FindAnimation();
		if (animation == null) return;
		foreach (AnimationClip clip in clips)
		{
			animation.RemoveClip(clip);
		}
	}

	private Animation FindAnimation()
	{
		GameObject target = GameObject.Find(objectName);
		return target != null ? target.GetComponent<Animation>() : null;
	}
}
