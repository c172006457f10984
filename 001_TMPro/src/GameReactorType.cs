/// <summary>
/// How a list of requirements combines: Any one of them, or All of them.
/// </summary>
public enum GameReactorType
{
    Any,
    All
}
