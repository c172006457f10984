/*
 * DatabaseAttribute subtype that adds nothing and forwards the list ID.
 */
using UnityEngine;

public class IndieObjectListAttribute : DatabaseAttribute
{
    public IndieObjectListAttribute(string assetListID)
        : base(assetListID)
    { }
}
