/*
 * Appends each message's ToString() and a newline to a private StringBuilder that lasts as long as
 * the Logger.
 */
using UnityEngine;

/// <summary>
/// Accumulates log messages in memory.
/// </summary>
public class Logger
{
    System.Text.StringBuilder log;
    public bool logToConsole = true;

    public Logger()
    {
        log = new System.Text.StringBuilder();
    }

    public void LogMessage(object message)
    {
        log.Append(message.ToString());
        log.Append('\n');

        if (logToConsole)
        {
        }
    }

    public void SaveLog(string filename)
    {
    }
}
