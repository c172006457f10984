using UnityEngine;
using Xunit;

// J19: a friendship unlocked by an action joins the era's friendships; levelling it up grants its
// characters in the party the new level's skill points.
public class FriendshipTests
{
    [Fact]
    public void AnUnlockedFriendshipLevelsUpAndGrantsItsCharacterSkillPoints()
    {
        TestGame.PartyAssets();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.Empty(GameManager.PartyManager.GetFriendships());
            GameCharacter hero = Assert.Single(GameManager.PartyManager.GetMainParty());
            Assert.Equal(0, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));

            var unlock = ScriptableObject.CreateInstance<ActionUnlockFriendship>();
            unlock.friendshipID = 1;
            Assert.True(TestGame.Run(unlock));
            GameFriendship friendship = Assert.Single(GameManager.PartyManager.GetFriendships());
            Assert.Equal(1, friendship.level);
            GameManager.PartyManager.LevelFriendships();
            Assert.Equal(2, friendship.level);
            Assert.Equal(100, friendship.stats.GetStat(Stats.Static.Experience, Stats.Range.Normal));
            Assert.Equal(1, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Empty(run.Exceptions);
        }
    }
}
