/*
 * Switches a nav mesh obstacle together with a trigger collider of matching shape, and resets
 * roaming critters that stand inside it. InitChild finds the obstacle, makes sure a collider
 * exists, and copies the obstacle's starting enabled flag to both. ActivateBlock and
 * DeactivateBlock change that flag and save it, and LoadState restores it from the saved
 * activation.
 */
using UnityEngine;
using UnityEngine.AI;

/**
 * Action object that activates and deactivates a nav mesh obstacle.
 */
[RequireComponent (typeof(NavMeshObstacle))]
public class ActionNavBlockObject : ActionBaseObject {
    private NavMeshObstacle m_obstacle;
    private Collider m_collider;

    /// <summary>
    /// Null only before the first SetState; until then, GetEnabled falls back to the obstacle's own
    /// enabled flag.
    /// </summary>
    private bool? m_activated;

    public bool IsActive {
        get { return m_obstacle.enabled; }
    }

    protected override void InitChild() {
        base.InitChild();
        m_obstacle = GetComponent<NavMeshObstacle>();
        AddCollider();
        SetState(m_obstacle.enabled);
    }

    /**
     * Activate nav mesh obstacle.
     */
    public void ActivateBlock() {
        SetState(true);
        SaveState();
    }

    /**
     * Deactivate nav mesh obstacle.
     */
    public void DeactivateBlock() {
        SetState(false);
        SaveState();
    }

    private void SetState(bool enabled) {
        m_obstacle.enabled = enabled;
        m_collider.enabled = enabled;

        m_activated = enabled;
    }

    /// <summary>
    /// A collider already on the object is reused. Otherwise one is added using the obstacle's
    /// center and dimensions. It is made a trigger, so it reports critters inside it instead of
    /// colliding with them.
    /// </summary>
    private void AddCollider() {
        m_collider = GetComponent<Collider>();
        if (!m_collider) {
            switch (m_obstacle.shape) {
                case NavMeshObstacleShape.Capsule:
                    CapsuleCollider capsule = gameObject.AddComponent<CapsuleCollider>();
                    capsule.center = m_obstacle.center;
                    capsule.height = m_obstacle.height;
                    capsule.radius = m_obstacle.radius;
                    m_collider = capsule;
                    break;

                case NavMeshObstacleShape.Box:
                    BoxCollider box = gameObject.AddComponent<BoxCollider>();
                    box.size = m_obstacle.size;
                    box.center = m_obstacle.center;
                    m_collider = box;
                    break;
            }
        }

        m_collider.isTrigger = true;
    }

    private void OnTriggerStay(Collider c) {
        // If a critter gets into the object, punt it out
        if (FoMUtility.IsAI(c.gameObject)) {
            BaseCritter critter = c.gameObject.GetComponent<BaseCritter>();
            ResetAI(critter);
        }
    }

    private void ResetAI(BaseCritter critter) {
        // Guard and Idle critters are skipped; any other behaviour type is passed to the current
        // level's critter manager to be reset.
        if (critter.defaultBehaviourType != CritterBehaviourType.Guard && critter.defaultBehaviourType != CritterBehaviourType.Idle) {
            GameManager.LevelManager.GetCurrentLevel().CritterManager.ResetCritter(critter);
        }
    }

    public override void LoadState() {
        bool? activation = GetSavedActivation();
        if(activation != null) {
            SetState((bool)activation);
        }
    }

    protected override bool GetEnabled() {
        if (m_activated != null) {
            return (bool)m_activated;
        }

        return m_obstacle.enabled;
    }
}
