/*
 * Scene component holding an editable list of named elements, together with an affinity enum of
 * Normal, Weak, Strong and Absorb.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElementalManager : MonoBehaviour
{
    public enum ElementalAffinity
    {
        Normal = 0,
        Weak,
        Strong,
        Absorb
    }

    [System.Serializable]
    public class Element
    {
        public string name;
    }

    public List<Element> elements;
}
