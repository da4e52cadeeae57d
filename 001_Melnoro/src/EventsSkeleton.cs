/*
 * Empty GameEvent subclass; its overrides do nothing and never call the base methods.
 */
using UnityEngine;

public class EventsSkeleton : GameEvent {
	public void Start() {
	}

	public override void Play() {
	}

	public override void UpdateState() {
	}

	public override void Stop() {
	}

	public EventsSkeleton() {
	}
}
