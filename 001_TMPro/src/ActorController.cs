/*
 * Actor whose Init, run by InitVisual, calls InitAsController on the character's animators.
 */
using UnityEngine;

public class ActorController : BaseActor
{

	public override void Init() {
		VisualCharacter.CharacterAnimators.InitAsController();
	}
}
