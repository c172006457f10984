/*
 * Marks an action class with a menu path and the kinds of context it is allowed in. The
 * constructor and the named properties set the same two values.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class ActionAttribute : Attribute
{
    /// <summary>
    /// The values are powers of two, so they combine with |. For example, Normal | Local | Sequence
    /// is 1 + 2 + 4 = 7.
    /// </summary>
    public enum ActionType
    {
        Normal = 1,
        Local = 2,
        Sequence = 4,
        Script = 8,
        Content = 16,
        Object = 32,
        Other = 64,
        Function = 128,
    }

    public string namePath { get; private set; }
    public ActionType actionType { get; private set; }

    // The named form: [ActionAttribute(Action = "...", Type = ...)].
    public string Action { get { return namePath; } set { namePath = value; } }
    public ActionType Type { get { return actionType; } set { actionType = value; } }

    /// <summary>
    /// With no type given, the default is Normal | Sequence, which is 5.
    /// </summary>
    public ActionAttribute(string namePath = null, ActionType actionType = ActionType.Normal | ActionType.Sequence)
    {
        this.namePath = namePath;
        this.actionType = actionType;
    }
}
