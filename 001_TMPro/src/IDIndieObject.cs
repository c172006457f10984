/*
 * Serializable name-and-ID pair that Unity stores through its two private fields. The one-argument
 * constructor leaves the ID at 0, and both properties only read and write those fields.
 */
using UnityEngine;

[System.Serializable]
public class IDIndieObject : IObjectID
{
    public IDIndieObject(string name)
    {
        this.Name = name;
        this.ID = 0;
    }

    public IDIndieObject(string name, int id)
    {
        this.ID = id;
        this.Name = name;
    }

    [SerializeField]
    string name;
    [SerializeField]
    int id;

    public int ID
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }
}
