/*
 * Gives a component a serialized FoMGUID that the property and SetID/GetID all read and write;
 * IsValidID is false while both halves are still zero.
 */
using UnityEngine;

public class FoMMonoBehaviour : MonoBehaviour, IFoMObject
{
    [SerializeField] private FoMGUID m_fomGUID;

    public FoMGUID fomGUID
    {
        get { return m_fomGUID; }
        set { m_fomGUID = value; }
    }

    public bool IsValidID()
    {
        return m_fomGUID.IsValid();
    }

    public void SetID(FoMGUID fomGUID)
    {
        m_fomGUID = fomGUID;
    }

    public FoMGUID GetID()
    {
        return m_fomGUID;
    }
}
