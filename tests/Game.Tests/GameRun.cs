using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A test's run of the game: its own files folder (deleted at the end) and the exceptions the game
// logs meanwhile.
sealed class GameRun : IDisposable
{
    public readonly string Folder = TestGame.NewFolder();
    public readonly List<string> Exceptions = new List<string>();

    public GameRun()
    {
        Debug.logged += Logged;
    }

    void Logged(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) Exceptions.Add(message + "\n" + stackTrace);
    }

    public void Dispose()
    {
        Debug.logged -= Logged;
        Directory.Delete(Folder, true);
    }
}
