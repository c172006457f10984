/// <summary>
/// Three severities a logged message can have: plain message, warning or error.
/// </summary>
public enum LogMessageType
{
	Message,
	Warning,
	Error
}
