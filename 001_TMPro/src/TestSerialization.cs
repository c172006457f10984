/*
 * Declares serializable dictionary subclasses; EnumDictionary calls OnAfterDeserialize from its
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class FoMDictionary<T, K> : UDictionary<T, K>
{

}

[Serializable]
public class EnumDictionary<T, K> : FoMDictionary<T, K>
{
    public EnumDictionary()
    {
        OnAfterDeserialize();
    }


}
