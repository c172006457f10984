/// <summary>
/// Mouse input system that adds only a parameterless constructor to BaseInputSystem.
/// </summary>
public class MouseInputSystem : BaseInputSystem
{
  public MouseInputSystem()
  {    
  }
}
