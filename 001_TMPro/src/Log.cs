/*
 * Static log store. Each message is wrapped in a ConsoleMessage, appended to a shared list,
 * counted by type and level in three LogCounter instances, and then handed to subscribers of
 * logMessageRecieved. Info, Warning and Error forward to DoLog with a fixed LogMessageType.
 * GetLogCategory maps Unity's LogType values onto the same three categories. Clear resets the list
 * and every counter together, so LogCount and GetLogCount stay consistent.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public enum LogLevel
{
	Info,
	Low_Priority,
	High_Priority
}

public enum LogSource
{
	Generic,
	Changeling,
	Cinematics,
	Combat,
	Combat_Debug,
	DatabaseLoader,
	Heath_Potion,
	Inventory,
	Modular_Characters,
	Pawn,
	Puzzles,
	Quests,
	SaveLoad,
	Scaler,
	Scenario,
	Menu
}

public class Log
{
	public delegate void MessageRecieved(ConsoleMessage message);

	[System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
private static Log.MessageRecieved  m_messageRecieved = new  Log.MessageRecieved (IgnoreMessage);
	public static event MessageRecieved logMessageRecieved
	{
		add
		{
			// Lock-free add: a combined delegate is built from the value read and stored only if
			// the field still holds that value; otherwise the loop retries with whatever another
			// thread stored.
			MessageRecieved messageReceived = m_messageRecieved;
			MessageRecieved previous;
			
			do
			{
				previous = messageReceived;
				messageReceived = System.Threading.Interlocked.CompareExchange(ref m_messageRecieved, (MessageRecieved)Delegate.Combine(previous, value), messageReceived);
			}
			while (messageReceived != previous);
		}
		remove
		{
			// Same compare-and-swap retry as add, but using Delegate.Remove.
			MessageRecieved messageReceived = m_messageRecieved;
			MessageRecieved previous;
			
			do
			{
				previous = messageReceived;
				messageReceived = System.Threading.Interlocked.CompareExchange(ref m_messageRecieved, (MessageRecieved)Delegate.Remove(previous, value), messageReceived);
			}
			while (messageReceived != previous);
		}
	}

	private static void IgnoreMessage (ConsoleMessage message)
	{
	}
	
	/// <summary>
	/// One counter per LogLevel; a level outside the three enum values is neither counted nor
	/// reported, and GetCount returns 0 for it.
	/// </summary>
	[Serializable]
	private class LogCounter
	{
		[SerializeField]
		private int m_infoLevelCount;
		[SerializeField]
		private int m_lowLevelCount;
		[SerializeField]
		private int m_highLevelCount;

		public int GetCount(LogLevel logLevel)
		{
			switch (logLevel)
			{
			case LogLevel.Info:
				return m_infoLevelCount;
			case LogLevel.Low_Priority:
				return m_lowLevelCount;
			case LogLevel.High_Priority:
				return m_highLevelCount;
			}
			return 0;
		}

		public void Count(LogLevel logLevel)
		{
			switch (logLevel)
			{
			case LogLevel.Info:
				m_infoLevelCount++;
				break;
			case LogLevel.Low_Priority:
				m_lowLevelCount++;
				break;
			case LogLevel.High_Priority:
				m_highLevelCount++;
				break;
			}
		}

		public void Clear()
		{
			m_infoLevelCount = 0;
			m_lowLevelCount = 0;
			m_highLevelCount = 0;
		}
	}

	/// <summary>
	/// Grows with every AddMessage until Clear is called; indices are insertion order.
	/// </summary>
	private static List<ConsoleMessage> m_consoleMessages = new List<ConsoleMessage>();
	/// <summary>
	/// One counter per LogMessageType, so GetLogCount(type, level) reads one cell of a
	/// three-by-three table.
	/// </summary>
	private static LogCounter m_infoCount = new LogCounter();
	private static LogCounter m_warningCount = new LogCounter();
	private static LogCounter m_errorCount = new LogCounter();
	/// <summary>
	/// When false, UnityLogMessage returns at once.
	/// </summary>
	private static bool m_addUnityMessage = true;

	public static int LogCount
	{
		get
		{
			return m_consoleMessages.Count;
		}
	}

	/// <summary>
	/// An out-of-range index returns null instead of throwing.
	/// </summary>
	public static ConsoleMessage GetMessage(int index)
	{
		if ((index >= 0) && (index < m_consoleMessages.Count))
		{
			return m_consoleMessages[index];
		}
		return null;
	}
		
	public static int GetLogCount(LogMessageType type, LogLevel level)
	{
		switch (type)
		{
		case LogMessageType.Message:
			return m_infoCount.GetCount(level);
		case LogMessageType.Warning:
			return m_warningCount.GetCount(level);
		case LogMessageType.Error:
			return m_errorCount.GetCount(level);
		}
		return 0;
	}

	public static void Clear()
	{
		m_consoleMessages.Clear();
		m_infoCount.Clear();
		m_warningCount.Clear ();
		m_errorCount.Clear ();
	}
	
	/// <summary>
	/// The message is stored and broadcast before DebugUnity runs. obj reaches DebugUnity only if
	/// it is a UnityEngine.Object; otherwise the as cast passes null.
	/// </summary>
	private static void LogMessage(string message, LogMessageType type, LogLevel level, LogSource source, object obj, System.Diagnostics.StackTrace stackTrace)
	{
		AddMessage(new ConsoleMessage(message, type, level, source, obj, stackTrace));
		DebugUnity(message, type, obj as UnityEngine.Object);
	}

	private static void DebugUnity(string message, LogMessageType type, UnityEngine.Object obj)
	{
	}

	/// <summary>
	/// The list is added to and the counter bumped before the event fires, so a handler that reads
	/// LogCount or GetLogCount already sees this message. An exception thrown by a handler reaches
	/// the caller after the message has been stored.
	/// </summary>
	private static void AddMessage(ConsoleMessage consoleMessage)
	{
		m_consoleMessages.Add(consoleMessage);
		switch (consoleMessage.LogType)
		{
		case LogMessageType.Message:
			m_infoCount.Count(consoleMessage.LogLevel);
			break;
		case LogMessageType.Warning:
			m_warningCount.Count(consoleMessage.LogLevel);
			break;
		case LogMessageType.Error:
			m_errorCount.Count(consoleMessage.LogLevel);
			break;
		}
		m_messageRecieved(consoleMessage);
	}

	private static void DoLog(string message, LogMessageType type, LogLevel level = LogLevel.Info, LogSource source = LogSource.Generic, UnityEngine.Object obj = null)
	{
	}

	/// <summary>
	/// These wrappers default to Low_Priority and always pass the level, so DoLog's own Info
	/// default never applies through them.
	/// </summary>
	public static void Info(string message, LogLevel level = LogLevel.Low_Priority, LogSource source = LogSource.Generic, UnityEngine.Object obj = null)
	{
		DoLog(message, LogMessageType.Message, level, source, obj);
	}

	public static void Warning(string message, LogLevel level = LogLevel.Low_Priority, LogSource source = LogSource.Generic, UnityEngine.Object obj = null)
	{
		DoLog(message, LogMessageType.Warning, level, source, obj);
	}

	public static void Error(string message, LogLevel level = LogLevel.Low_Priority, LogSource source = LogSource.Generic, UnityEngine.Object obj = null)
	{
		DoLog(message, LogMessageType.Error, level, source, obj);
	}

	public static void UnityLogMessage(string condition, string stackTrace, UnityEngine.LogType type)
	{
		if (!m_addUnityMessage)
		{
			return;
		}
	}

	/// <summary>
	/// Error, Exception and Assert all map to Error, and Warning maps to Warning. Every other
	/// value, such as Log, becomes Message.
	/// </summary>
	private static LogMessageType GetLogCategory(UnityEngine.LogType type)
	{
		switch (type)
		{
		case UnityEngine.LogType.Error:
		case UnityEngine.LogType.Exception:
		case UnityEngine.LogType.Assert:
			return LogMessageType.Error;
		case UnityEngine.LogType.Warning:
			return LogMessageType.Warning;
		}
		return LogMessageType.Message;
	}
}
