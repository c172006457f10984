/*
 * Picks one of three runs from the command-line arguments and turns its outcome into the exit
 * code: 0 on success, 1 when the game did not reach the expected state, and 2 for arguments it
 * does not recognise. Boot and NewGame drive GameScene and then print state read back from
 * GameManager. Panel builds the demo panel through PanelScene and clicks the requested buttons in
 * order, reporting what each click spawned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The start. With no arguments it boots the game to its title menu; `newgame` boots it, clicks
// New Game on the title menu and prints the started game; `panel N ... [--unset N]` opens the
// demo panel of 002_part and clicks its buttons.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "panel") return Panel(args);
        // "newgame" is taken only as the sole argument, so "newgame x" falls through to the usage
        // message.
        if (args.Length == 1 && args[0] == "newgame") return NewGame();
        if (args.Length > 0)
        {
            Console.WriteLine("usage: dotnet run --project host [-- newgame | panel N... [--unset N]...]");
            return 2;
        }
        return Boot();
    }

    static int Boot()
    {
        bool open = GameScene.Boot(null, Console.WriteLine);
        if (!open)
        {
            Console.WriteLine("the title menu did not open");
            return 1;
        }
        Console.WriteLine("title menu open; profile loaded: " + GameManager.SaveGame.IsProfileLoaded);
        // Lists the settings files found in the persistent data folder; when there are none,
        // nothing is printed and the run still succeeds.
        foreach (string file in System.IO.Directory.GetFiles(Application.persistentDataPath, "*.efomsettings"))
            Console.WriteLine("settings file: " + file);
        return 0;
    }

    static int NewGame()
    {
        if (!GameScene.NewGame(null, Console.WriteLine))
        {
            Console.WriteLine("the new game did not reach its start level");
            return 1;
        }
        Console.WriteLine("level: " + GameManager.LevelManager.CurrentLevelID + " (zone " + GameManager.LevelManager.CurrentZone.name + ")");
        foreach (GameCharacter character in GameManager.PartyManager.GetMainParty())
            Console.WriteLine("party: " + character.character.name + ", level " + character.gameStats.level);
        Console.WriteLine("save: new (" + GameManager.SaveGame.CurrentSave.VersionType + "), checkpoint saved: " + (GameManager.SaveGame.CurrentCheckPoint != null));
        return 0;
    }

    static int Panel(string[] args)
    {
        var clicks = new List<int>();
        var unset = new List<int>();
        for (int i = 1; i < args.Length; i++)
        {
            // "--unset" consumes the next argument, so "panel 3 --unset 5 7" clicks buttons 3 and
            // 7 and leaves effect05 unset. A trailing "--unset" or a non-number throws here,
            // before the panel is built, because no try surrounds the parsing.
            if (args[i] == "--unset") unset.Add(int.Parse(args[++i]));
            else clicks.Add(int.Parse(args[i]));
        }
        ME04_SampleSceneGUI panel = PanelScene.Build(unset);
        foreach (int n in clicks)
        {
            // A failing click is reported and the loop goes on to the next button, so the exit
            // code stays 0.
            try
            {
                List<GameObject> spawned = PanelScene.Click(panel, n);
                if (spawned.Count == 0) Console.WriteLine("button " + n + ": nothing spawned");
                foreach (GameObject go in spawned)
                    Console.WriteLine("button " + n + ": spawned " + go.name + " at " + go.transform.position);
                Console.WriteLine("button " + n + ": tooltip label \"" + GUI.tooltip + "\"");
            }
            catch (Exception e)
            {
                Console.WriteLine("button " + n + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
        return 0;
    }
}
