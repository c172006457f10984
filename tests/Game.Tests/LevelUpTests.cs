using UnityEngine;
using Xunit;

// J18: XP awarded to the party raises its characters' levels by their stat progression, and each
// level gained grants that level's skill points.
public class LevelUpTests
{
    [Fact]
    public void XPFromAnActionLevelsThePartyAndGrantsEachNewLevelsSkillPoints()
    {
        TestGame.HeroProgression();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameCharacter hero = Assert.Single(GameManager.PartyManager.GetMainParty());
            Assert.Equal(1, hero.GetLevel());
            Assert.Equal(0, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));

            var addXP = ScriptableObject.CreateInstance<ActionAddXP>();
            TestGame.Set(addXP, "m_xp", 300);
            Assert.True(TestGame.Run(addXP));
            Assert.Equal(300, hero.GetStat(Stats.Static.Experience, Stats.Range.Current));
            Assert.Equal(3, hero.GetLevel());
            Assert.Equal(2 + 3, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Empty(run.Exceptions);
        }
    }

    // Each LevelAll (the debug menu's) raises the party one level, up to the progression's last.
    [Fact]
    public void LevellingThePartyStopsAtTheLastLevelOfItsProgression()
    {
        TestGame.HeroProgression();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameCharacter hero = Assert.Single(GameManager.PartyManager.GetMainParty());

            GameManager.PartyManager.LevelAll();
            Assert.Equal(2, hero.GetLevel());
            for (int i = 0; i < 5; i++) GameManager.PartyManager.LevelAll();

            Assert.Equal(5, hero.GetLevel());
            Assert.Equal(700, hero.GetStat(Stats.Static.Experience, Stats.Range.Current));
            Assert.Equal(2 + 3 + 4 + 5, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Empty(run.Exceptions);
        }
    }
}
