/*
 * Abstract single condition that requirement lists evaluate through IsActive.
 */
using System;

[Serializable]
public abstract class BaseRequirement
{
    public abstract bool IsActive();
}
