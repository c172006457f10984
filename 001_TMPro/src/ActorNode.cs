/*
 * Remembers the actor a subclass spawned; DeSpawn destroys its GameObject if it still exists and
 * clears the reference.
 */
using UnityEngine;

public abstract class ActorNode : IDObject {
	private BaseActor m_actor;
	public BaseActor Actor { get { return m_actor; }}

	protected void ActorSpawned(BaseActor actor) {
		m_actor = actor;
	}

	public virtual void DeSpawn() {
		if (m_actor) {
			Destroy(m_actor.gameObject);
		}
		m_actor = null;
	}
}
