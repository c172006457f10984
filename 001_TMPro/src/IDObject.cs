/*
 * Base MonoBehaviour that exposes a serialized objectID and the GameObject's name through the
 * IObjectID properties.
 */
using UnityEngine;

public abstract class IDObject : MonoBehaviour, IObjectID
{
    public int objectID;

    public int ID
    {
        get { return objectID; }
        set { objectID = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }
}
