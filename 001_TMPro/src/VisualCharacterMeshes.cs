using UnityEngine;
using System.Collections.Generic;

#region Class VisualCharacterMeshes

/// <summary>
/// Caches the renderers of one part and owns the MaterialEffectManager that material effects go
/// through.
/// </summary>
public class VisualCharacterMeshes : MonoBehaviour
{
    #region Fields

    private List<Renderer> m_meshes	= new List<Renderer>( );    // List of all the renderers on the character
    private MaterialEffectManager m_materialEffectManager;

    #endregion
    #region Properties

    public MaterialEffectManager MaterialEffectsManager
    {
        get { return m_materialEffectManager; }
    }

    /// <summary>
    /// Gets the mesh list.
    /// </summary>
    /// <value>The mesh list.</value>
    public List<Renderer> MeshList
    {
        get { return m_meshes; }
    }

    /// <summary>
    /// Gets the count of renderers.
    /// </summary>
    /// <value>The count of renderers.</value>
    public int Count
    {
        get { return m_meshes.Count; }
    }

    #endregion
    #region Methods

    private void Awake()
    {
        // The existing manager is reused when one is already on the object, so only one manager
        // exists per object.
        m_materialEffectManager = gameObject.GetComponent<MaterialEffectManager>();
        if (!m_materialEffectManager)
                m_materialEffectManager = gameObject.AddComponent<MaterialEffectManager>();
        
    }
    // Finds the mesh and caches it
    /// <summary>
    /// Finds the mesh.
    /// </summary>
    /// <param name="target">Target.</param>
    public void FindMesh( Transform target )
    {
        // A MeshRenderer is cached but not registered with the material effect manager; only
        // skinned meshes are.
        MeshRenderer mesh = target.GetComponent<MeshRenderer>();
        if( mesh )
            m_meshes.Add( mesh );

        SkinnedMeshRenderer skinnedMesh = target.GetComponent<SkinnedMeshRenderer>( );
        // Skinned meshes on the shadow layer are skipped, so material effects and dissolve never
        // touch shadow geometry.
        if( skinnedMesh && skinnedMesh.gameObject.layer != (int)Ground.ShadowLayer)
        {
            m_meshes.Add( skinnedMesh );
            // Register mesh with effects system
            m_materialEffectManager.AddMesh(skinnedMesh);        
        }
     }

    // Finds the meshes and caches them
    public void FindMeshes( Transform target )
    {
        // This walks the whole subtree and adds nothing to the material effect manager. Together
        // with FindMesh it can add the same renderer twice.
        m_meshes.AddRange( target.GetComponentsInChildren<MeshRenderer>( ) );
        m_meshes.AddRange( target.GetComponentsInChildren<SkinnedMeshRenderer>( ) );
    }

    /// <summary>
    /// Set Material Effect.
    /// </summary>
    /// <param name="effectID">Effect identifier.</param>
    public void SetMaterialEffect(int effectID)
    {
        m_materialEffectManager.SetMaterialEffect(effectID);
    }

    /// <summary>
    /// Stops the material effect.
    /// </summary>
    /// <param name="effectID">Effect identifier.</param>
    public void StopMaterialEffect(int effectID)
    {
        m_materialEffectManager.StopMaterialEffect(effectID);
    }

    #endregion
}

#endregion
