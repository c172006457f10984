/*
 * Toggles a material effect on the renderers found under this object at Awake, which are all
 * registered with the MaterialEffectManager. Each activation switches between effect 0 and the
 * chosen effect ID. The on flag and the ID are saved so that LoadState can apply the effect again.
 */
using UnityEngine;

/**
 * Action object that sets a material effect on itself.
 */
[RequireComponent (typeof (MaterialEffectManager))]
public class ActionMaterialEffectObject : ActionBaseObject {

    private int m_effectID;
    private MaterialEffectManager m_effectManager;
    private bool m_activated;

    private void Awake() {
        m_effectManager = GetComponent<MaterialEffectManager>();

        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        for(int i = 0; i < renderers.Length; i++) {
            m_effectManager.AddMesh(renderers[i]);
        }
    }

    /// <summary>
    /// Only sets the ID for the next switch-on; an effect already showing keeps its old ID until it
    /// is toggled off and on again.
    /// </summary>
    public void SetEffect(int effectID) {
        m_effectID = effectID;
    }

    protected override void ActivateChild() {
        ActivateEffect();
        SaveState();
        Completed();
    }

    /**
     * Load material effect state.
     */
    public override void LoadState() {
        bool? activation = GetSavedActivation();
        if(activation != null) {
            m_activated = (bool)activation;
        }

        // The saved ID is applied only when the saved flag says on; otherwise the manager is left
        // as it is.
        if(m_activated) {
            int? state = GetSavedState();
            if(state != null) {
                m_effectID = (int)state;
                m_effectManager.SetMaterialEffect(m_effectID);
            }
        }
    }

    private void ActivateEffect() {
        if(m_activated) {
            m_effectManager.SetMaterialEffect(0);
            m_activated = false;
        } else {
            m_effectManager.SetMaterialEffect(m_effectID);
            m_activated = true;
        }
    }

    protected override bool GetEnabled() {
        return m_activated;
    }

    protected override int GetState() {
        return m_effectID;
    }
}
