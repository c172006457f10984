/*
 * Asset holding two FoMGUID values, named warrior and protector.
 */
using UnityEngine;

public class TeamSetup : BaseAsset
{
    public FoMGUID warrior;
    public FoMGUID protector;
}
