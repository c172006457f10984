using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// J8: an ability used in battle hurts its target through the ability resolver, and the turn
// passes on.
public class BattleAbilityTests
{
    const int StrikeID = 1;

    // A plain strike (one enemy, a fixed 10 damage to Health; its settings' classes made as Unity's
    // serializer makes them) in the abilities folder, read again in case an earlier game read it,
    // and the start character's Health (100 at level 1) in its stat progression. Once per process.
    static BaseAbility Strike()
    {
        BattleTests.BattleData();
        BaseAbility strike = Resources.Load<BaseAbility>("Database/Abilities/Abilities/Strike_1");
        if (strike != null) return strike;
        strike = TestGame.Ability("Database/Abilities/Abilities/Strike_1", StrikeID, BaseAbility.ModifyStatType.Damage, 10);
        TestGame.HeroHealth();
        return strike;
    }

    // On the player's turn the character uses the strike on the enemy, as the battle controls'
    // ExecuteCurrentAbility does; the enemy loses Health and the next turn comes.
    [Fact]
    public void AnAbilityUsedInBattleLowersTheTargetsHealthAndTheTurnPassesOn()
    {
        BaseAbility strike = Strike();
        using (var run = new GameRun())
        {
            BattleTests.StartBattle(run);
            TurnManager turns = GameManager.BattleManager.turnManager;
            BattleCharacter user = null, target = null;
            int health = 0, turnsAfter = 0;
            turns.OnReadyForTurnEvent += character =>
            {
                if (user != null) { turnsAfter++; return; }
                if (character.Side != BattleSide.Player) return;
                user = character;
                target = GameManager.BattleManager.GetCurrentState().monsters[0];
                health = target.gameCharacter.GetStat(Stats.Main.Health, Stats.Range.Current);
                turns.AddAction(new BattleActionAbilityReady(character, strike, new[] { target }));
            };
            EngineLoop.Step(600);

            Assert.NotNull(user);
            Assert.Equal(100, health);
            Assert.Equal(90, target.gameCharacter.GetStat(Stats.Main.Health, Stats.Range.Current));
            Assert.True(turnsAfter > 0);
            Assert.Empty(run.Exceptions);
        }
    }
}
