using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public abstract class BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private bool m_hasContent; //Boolean indicator to see if the state has actually been set or is simply an empty object

    #endregion

    #region Properties

    public bool HasContent { get { return m_hasContent; } }

    #endregion


    #region Constructors

    public BaseSaveObject() { }

    public BaseSaveObject(bool saveAttempted)
    {
        m_hasContent = saveAttempted;
    }

    #endregion
}
