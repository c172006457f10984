/*
 * Holds one console entry in one of two forms. A Simple message keeps a raw stack-trace string. An
 * Advanced message turns a System.Diagnostics.StackTrace into serializable frame objects. The
 * constructor used fixes MessageType, and FirstFrameText and ToString switch on it to choose
 * between the text and the frame array.
 */
using System;
using UnityEngine;
using System.Diagnostics;

[Serializable]
public class ConsoleMessage
{
	[SerializeField]
	private string m_message;
	[SerializeField]
	private ConsoleMessageFrame[] m_stackframes;
	[SerializeField]
	private string m_stackTraceText;
	[SerializeField]
	private LogMessageType m_logType;
	[SerializeField]
	private LogLevel m_level;
	[SerializeField]
	private LogSource m_source;
	[SerializeField]
	private object m_obj;
	[SerializeField]
	private MessageType m_messageType;

	public ConsoleMessage(string message, LogMessageType type, LogLevel level, LogSource source, object obj, string stackTrace)
	{
		m_message = message;
		m_logType = type;
		m_level = level;
		m_source = source;
		m_obj = obj;
		// Only this constructor sets the text trace, so SimpleStackTrace is null for Advanced
		// messages, and StackFrames is null for Simple ones.
		m_stackTraceText = stackTrace;
		m_messageType = MessageType.Simple;
	}

	public ConsoleMessage(string message, LogMessageType type, LogLevel level, LogSource source, object obj, StackTrace stackTrace)
	{
		m_message = message;
		m_logType = type;
		m_level = level;
		m_source = source;
		m_obj = obj;
		m_stackframes = GetFrames(stackTrace);
		m_messageType = MessageType.Advanced;
	}

	public string Message
	{
		get
		{
			return m_message;
		}
	}

	public ConsoleMessageFrame[] StackFrames
	{
		get
		{
			return m_stackframes;
		}
	}

	public string SimpleStackTrace
	{
		get
		{
			return m_stackTraceText;
		}
	}

	public LogMessageType LogType
	{
		get
		{
			return m_logType;
		}
	}

	public LogLevel LogLevel
	{
		get
		{
			return m_level;
		}
	}

	public LogSource LogSource
	{
		get
		{
			return m_source;
		}
	}

	public object SourceObj
	{
		get
		{
			return m_obj;
		}
	}

	public MessageType ConsoleMessageType
	{
		get
		{
			return m_messageType;
		}
	}
	
	/// <summary>
	/// The first two frames of the trace are skipped, so trace frame 2 becomes array index 0; a
	/// 5-frame trace gives 3 entries. Traces with fewer than 3 frames give null rather than an
	/// empty array, which FirstFrame and GetTotalStackTraceText both allow for.
	/// </summary>
	private ConsoleMessageFrame[] GetFrames(StackTrace stackTrace)
	{
		if (stackTrace.FrameCount >= 3)
		{
			ConsoleMessageFrame[] frames = new ConsoleMessageFrame[stackTrace.FrameCount - 2];
			for (int i = 2; i < stackTrace.FrameCount; i++)
			{
				frames[i - 2] = new ConsoleMessageFrame(stackTrace.GetFrame(i));
			}
			return frames;
		}
		return null;
	}
	
	public string FirstFrameText
	{
		get
		{
			switch (m_messageType)
			{
			case MessageType.Simple:
				return m_stackTraceText;
			case MessageType.Advanced:
				// FirstFrame covers both a null and an empty array, so an Advanced message with no
				// kept frames yields null here.
				return FirstFrame != null ? FirstFrame.ToString() : null;
			}
			return m_stackTraceText;
		}
	}

	public ConsoleMessageFrame FirstFrame
	{
		get
		{
			if ((m_stackframes != null) && (m_stackframes.Length > 0))
			{
				return m_stackframes[0];
			}

			return null;
		}
	}

	public override string ToString()
	{
		string message = Message + System.Environment.NewLine;
		switch (m_messageType)
		{
		case MessageType.Simple:
			message += m_stackTraceText;
			break;
		case MessageType.Advanced:
			// This walks m_stackframes directly and adds nothing when the frames array is
			// absent.
			message += GetTotalStackTraceText();
			break;
		}
		return message;
	}
	
	/// <summary>
	/// Each frame is followed by a newline, so with two frames the text ends in a newline after the
	/// second line.
	/// </summary>
	private string GetTotalStackTraceText()
	{
		string message = string.Empty;
		for (int i = 0; m_stackframes != null && i < m_stackframes.Length; i++)
		{
			message += m_stackframes[i].ToString() + System.Environment.NewLine;
		}
		return message;
	}

	public enum MessageType
	{
		Simple,
		Advanced
	}
}
