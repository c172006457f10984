/*
 * Serializable holder for a single name, kept in a private field that Unity serializes.
 */
using UnityEngine;

[System.Serializable]
public class NameIndieObject
{
    public NameIndieObject(string name)
    {
        this.Name = name;
    }

    [SerializeField]
    string name;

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
