/// <summary>
/// Declares an empty abstract type with no members or behavior of its own.
/// </summary>
public abstract class BaseInputSystem 
{
}
