/*
 * Both tests start a new game with character 2 in the party and friendship 1 added, then call
 * LevelFriendships once and compare state before and after. The first test adds the member and
 * friendship by running actions through TestGame.Run. The second calls the party manager directly.
 * Each sets up assets with TestGame.PartyAssets before the run and ends by asserting the run
 * recorded no exceptions.
 */
using UnityEngine;
using Xunit;

// A friendship unlocked by an action joins the era's friendships and bonds its two characters
// standing as a pair in the party; levelling it up grants both the new level's skill points.
public class FriendshipTests
{
    [Fact]
    public void AnUnlockedFriendshipBondsThePairAndLevelsUpWithSkillPointsForBoth()
    {
        TestGame.PartyAssets();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var join = ScriptableObject.CreateInstance<ActionAddPartyMember>();
            join.characterID = 2;
            Assert.True(TestGame.Run(join));
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID), friend = GameManager.PartyManager.GetCharacter(2);
            // Before the unlock there are no friendships and the hero has no friend, so the bond
            // asserted below comes only from the unlock action.
            Assert.Empty(GameManager.PartyManager.GetFriendships());
            Assert.False(hero.HasFriend());

            var unlock = ScriptableObject.CreateInstance<ActionUnlockFriendship>();
            unlock.friendshipID = 1;
            Assert.True(TestGame.Run(unlock));

            GameFriendship friendship = Assert.Single(GameManager.PartyManager.GetFriendships());
            Assert.Same(friend, hero.GetFriend());
            Assert.Same(friendship, hero.GetFriendship());
            // Traced: the friendship starts at level 1 and the hero at 0 skill points; one
            // LevelFriendships call gives level 2, 100 experience and 1 skill point to each of the
            // pair.
            Assert.Equal(1, friendship.level);
            Assert.Equal(0, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            GameManager.PartyManager.LevelFriendships();
            Assert.Equal(2, friendship.level);
            Assert.Equal(100, friendship.stats.GetStat(Stats.Static.Experience, Stats.Range.Normal));
            Assert.Equal(1, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Equal(1, friend.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Empty(run.Exceptions);
        }
    }

    // The friendship's perk unlocks at its level, goes to both friends and is marked new.
    [Fact]
    public void AFriendshipsPerkUnlocksAtItsLevelForBothFriends()
    {
        TestGame.PartyAssets();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            // The same setup as the first test, done without actions.
            GameManager.PartyManager.AddPartyMember(2, 0);
            GameManager.PartyManager.AddFriendship(1);
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID), friend = GameManager.PartyManager.GetCharacter(2);
            GameFriendship friendship = hero.GetFriendship();
            Assert.Empty(friendship.GetUnlockedPerks());
            Assert.Empty(hero.m_friendPassiveAbilities.GetAllPerks());

            GameManager.PartyManager.LevelFriendships();
            // From level 1, one level-up unlocks exactly one perk, ID 1, and both friends must
            // hold that same instance.
            ActiveStatus perk = Assert.Single(friendship.GetUnlockedPerks());
            Assert.Equal(1, perk.ID);
            Assert.Same(perk, Assert.Single(hero.m_friendPassiveAbilities.GetAllPerks()));
            Assert.Same(perk, Assert.Single(friend.m_friendPassiveAbilities.GetAllPerks()));
            // The new-perk flag is looked up by the friendship's database ID and the perk ID
            // together.
            Assert.True(GameManager.NewEntryManager.IsPerkNew(friendship.friendship.ID, perk.ID));
            Assert.Empty(run.Exceptions);
        }
    }
}
