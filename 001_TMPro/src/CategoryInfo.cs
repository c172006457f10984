using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Container for a scene category, giving access to its levels and arenas.
/// </summary>
[System.Serializable]
public class CategoryInfo : BaseAsset
{
    [SerializeField]
    public ArenaConnection arena;

    #region CONSTRUCTORS
    protected override void Init()
    {
        // Starts with ID 0, the same value ResetSelection sets.
        this.arena = new ArenaConnection(true);
    }
    #endregion

    #region GETTERS

    /// <summary>
    /// The path is built from Name with nothing between it and "Scenes", so renaming a category
    /// changes which lists are read.
    /// </summary>
    public GenericIDList<LevelInfo> Levels { get { return DatabaseLoader.GetList<LevelInfo>("Scenes/Categories/" + Name + "Scenes/Levels/"); } }
    public GenericIDList<ArenaInfo> Arenas { get { return DatabaseLoader.GetList<ArenaInfo>("Scenes/Categories/" + Name + "Scenes/Arenas/"); } }

    #endregion

}
