/*
 * Base for sphere-trigger interactables: when a player enters or leaves the collider, it reports
 * itself to the action object manager, and subclasses supply Trigger. It answers the activation
 * interface with fixed defaults: no required players, no text and no player prompt. Its
 * interaction range is the sphere radius.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public abstract class SimpleActivateTrigger : MonoBehaviour, IActivateTrigger
{
    public string Name
    {
        get { return this.name; }
    }

    /// <summary>
    /// This field hides the inherited transform and is filled in Awake; before that it is null, and
    /// Transform logs a warning.
    /// </summary>
    Transform transform;
    public Transform Transform
    {
        get
        {
            if (this.transform == null)
                Debug.LogWarning("Simple Activate Trigger is not valid but is still in use");
            return this.transform;
        }
    }

    public bool Enabled
    {
        get { return this.enabled; }
    }

    [SerializeField] protected bool directional;
    public bool Directional { get { return this.directional; } }

    [SerializeField] protected bool hidePrompt;
    public bool HidePrompt { get { return this.hidePrompt; } }

    public List<int> RequiredPlayers { get { return null; } }

    public bool ShowPlayerPrompt { get { return false; } }

    public bool RequiresPlayer() { return false; }

    public bool ShowText { get { return false; } }

    public LocalizationInfo Text { get { return null; } }

    public float InteractableDistance
    {
        get
        {
            return this.Collider.radius;
        }
    }

    protected SphereCollider collider;

    public SphereCollider Collider
    {
        get
        {
            // Fetched lazily. If no SphereCollider exists, one is added as a trigger; an existing
            // collider's trigger flag is left as authored.
            if (!this.collider)
            {
                this.collider = this.GetComponent<SphereCollider>();
                if (!this.collider)
                {
                    this.collider = this.gameObject.AddComponent<SphereCollider>();
                    this.collider.isTrigger = true;
                }
            }
            return this.collider;
        }
    }

    void Awake()
    {
        this.transform = this.GetComponent<Transform>();
    }

    public virtual bool Interactable()
    {
        return true;
    }

    public virtual bool Interact()
    {
        return false;
    }

    public abstract void Trigger();

    public void OnTriggerEnter(Collider c)
    {
        // Only player colliders count, so other objects passing through do not register the
        // trigger.
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            GameManager.ActionObjectManager.EnteredActivationTrigger(this);
        }
    }

    public void OnTriggerExit(Collider c)
    {
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            GameManager.ActionObjectManager.ExitedActivationTrigger(this);
        }
    }
}
