using System;

/// <summary>
/// Marks an action class with its menu path and the contexts it may be used in.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class ActionAttribute : Attribute
{
    /// <summary>
    /// Bit flags, so values must stay powers of two to combine with |.
    /// </summary>
    public enum ActionType
    {
        Normal = 1,
        Local = 2,
        Sequence = 4,
    }

    public string namePath { get; private set; }
    public ActionType actionType { get; private set; }

    /// <summary>
    /// By default an action is allowed in normal and sequence contexts but not local ones.
    /// </summary>
    public ActionAttribute(string namePath, ActionType actionType = ActionType.Normal | ActionType.Sequence)
    {
        this.namePath = namePath;
        this.actionType = actionType;
    }
}
