/// <summary>
/// Has an empty Activate and never calls EndAction itself.
/// </summary>
[Action("Conversation/Continue Conversation", ActionAttribute.ActionType.Sequence)]
public class ActionContinueSequenceConversation : ActionBase
{
  protected override void Activate()
  {
  }
}
