using UnityEngine;
using Xunit;

// XP awarded to the party raises its characters' levels by their stat progression, and each
// level gained grants that level's skill points.
public class LevelUpTests
{
    [Fact]
    public void XPFromAnActionLevelsThePartyAndGrantsEachNewLevelsSkillPoints()
    {
        using (var run = new GameRun())
        {
            GameCharacter friend = NewGameWithFriend(run);
            Assert.Equal(1, friend.GetLevel());
            Assert.Equal(0, friend.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));

            var addXP = ScriptableObject.CreateInstance<ActionAddXP>();
            GameScene.Set(addXP, "m_xp", 300);
            Assert.True(TestGame.Run(addXP));
            Assert.Equal(300, friend.GetStat(Stats.Static.Experience, Stats.Range.Current));
            Assert.Equal(3, friend.GetLevel());
            Assert.Equal(2 + 3, friend.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Empty(run.Exceptions);
        }
    }

    // Each LevelAll (the debug menu's) raises the party one level, up to the progression's last.
    [Fact]
    public void LevellingThePartyStopsAtTheLastLevelOfItsProgression()
    {
        using (var run = new GameRun())
        {
            GameCharacter friend = NewGameWithFriend(run);
            GameManager.PartyManager.LevelAll();
            Assert.Equal(2, friend.GetLevel());
            for (int i = 0; i < 5; i++) GameManager.PartyManager.LevelAll();

            Assert.Equal(5, friend.GetLevel());
            Assert.Equal(700, friend.GetStat(Stats.Static.Experience, Stats.Range.Current));
            Assert.Equal(2 + 3 + 4 + 5, friend.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Empty(run.Exceptions);
        }
    }

    // A new game whose party the second character (the one with a stat progression) has joined.
    static GameCharacter NewGameWithFriend(GameRun run)
    {
        TestGame.PartyAssets();
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        GameManager.PartyManager.AddPartyMember(2, 0);
        return GameManager.PartyManager.GetCharacter(2);
    }
}
