/*
 * Unity component that only holds an inspector-assignable array of animation clips.
 */
using UnityEngine;

public class RandomAnimationList : MonoBehaviour {

	public AnimationClip[] clipList;
}
