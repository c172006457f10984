/*
 * Runs a battle between two MonsterPartyAI players while the component is enabled. It starts
 * disabled. SimulateBattle turns it on, switches off visuals and console logging, installs one AI
 * per side and starts the turn loop. Update then polls until the battle is no longer active, and
 * End restores visuals and logging. The static logger is shared by LogMessage, Init and SaveLog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// This class runs two instances of the MonsterAI so you can watch two characters battle
/// </summary>
public class AutoBattle : MonoBehaviour {

    BattleManager battleManager;
    int battlesRun = 0;
    static Logger battleLog;

    public static void LogMessage(object message)
    {
        if (battleLog == null)
            battleLog = new Logger();

        battleLog.LogMessage(message);
    }

    public void SimulateBattle()
    {
        Init();
    }

    void Awake()
    {
        // Kept disabled so Update does not poll before Init has set battleManager.
        enabled = false;
    }

    void Update()
    {
        if( battleManager.IsBattleActive() == false )
        {
            End();
        }
    }

    void Init()
    {
        enabled = true;

        battleManager = GameManager.BattleManager;
        battleManager.visualManager.visualsEnabled = false;
        // battleLog is created here if LogMessage has not been called yet.
        if (battleLog == null)
            battleLog = new Logger();
        battleLog.logToConsole = false;


        AIHeuristics.logToConsole = false;

        MonsterPartyAI player1 = new MonsterPartyAI();
        MonsterPartyAI player2 = new MonsterPartyAI();

        // Each AI must build its heuristics before the turn loop can call DoTurn on it.
        player1.Init();
        player2.Init();

        System.Collections.Generic.Dictionary<BattleSide, IBattlePlayer> players = new System.Collections.Generic.Dictionary<BattleSide, IBattlePlayer>();
        players.Add(BattleSide.Player, player1 as IBattlePlayer);
        players.Add(BattleSide.Enemy, player2 as IBattlePlayer);

        battleManager.turnManager.players = players;
        // Turns start only after both players are installed.
        battleManager.turnManager.UpdateTurn();
    }

    void End()
    {
        ++battlesRun;
        enabled = false;
        battleManager.visualManager.visualsEnabled = true;
        battleLog.logToConsole = true;
        AIHeuristics.logToConsole = true;
    }

    public static void SaveLog()
    {
        TurnManager turnManager = GameManager.BattleManager.turnManager;
        // Stamps the file name with the current UTC file time, for example
        // Logs/AutoBattle_<ticks>.log.
        long seed = DateTime.Now.ToFileTimeUtc();
        string fightDescription = "AutoBattle";
        // When BattleControls runs the enemy side, the log is named as a human-versus-AI fight.
        if( turnManager.players[BattleSide.Enemy].GetType() == typeof(BattleControls) )
        {
            fightDescription = "HumanVsAI";
        }
        string fileName = string.Format("Logs/{0}_{1}.log", fightDescription, seed);
        battleLog.SaveLog(fileName);        
    }
}
