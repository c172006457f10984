/*
 * Fires a particle effect on an ActionParticleObject, found from m_particleObject or particleID.
 * The Once type keeps the action running for the duration the object reports, timed in Update
 * against Time.time. Any other type, or no object found, ends the action at once. The particle
 * object's GameObject is the action's inherited object.
 */
using UnityEngine;

[ActionAttribute(Action="Graphic/Particle", Type = ActionAttribute.ActionType.Object)] 
public class ActionParticle : ActionBase
{
    public enum ParticleType
    {
        Once,
        Continuous,
        Toggle,
        Stop,
        Off
    }

    public ActionParticleObject m_particleObject;

    public int particleID = -1;
    public ParticleType particleType = ParticleType.Once;

    /// <summary>
    /// Both are set only for Once: time holds the effect's duration and actionTimer holds Time.time
    /// at activation.
    /// </summary>
    float time = 0.0f;
    float actionTimer = 0.0f;

	protected override void Activate()
	{
        ActionParticleObject obj = GetActionObject<ActionParticleObject>(m_particleObject, particleID);

        if (obj != null)
		{
            obj.ActivateParticle(particleType);

            if (particleType == ParticleType.Once)
            {
                actionTimer = Time.time;
                time = obj.GetDuration();
            }
            else
            {
                EndAction();
            }
        }
                
        else
        {
            EndAction();
        }
    }

    public override void Update()
    {
        // Example: started at 10.0 s with a duration of 2.5 s, EndAction fires on the first Update
        // at or after 12.5 s.
        if (actionTimer + time <= Time.time)
        {
            EndAction();
        }
    }

    public override bool CanInherit()
    {
        return true;
    }

    public override GameObject GetInheritedObject()
    {
        ActionParticleObject obj = GetActionObject<ActionParticleObject>(m_particleObject, particleID);

        if (obj)
            return obj.gameObject;

        return null;
    }
}
