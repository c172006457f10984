using UnityEngine;
using Xunit;

// J11: the story's party actions change the party: a character added joins the main party in the
// first free slot, beside the start character, and leaves it again for the era's reserve.
public class PartyTests
{
    [Fact]
    public void ACharacterAddedByAnActionJoinsTheMainPartyAndLeavesItForTheReserve()
    {
        TestGame.PartyAssets();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            PartyManager party = GameManager.PartyManager;
            GameCharacter hero = Assert.Single(party.GetMainParty());

            Assert.True(Run(PartyAction(ActionAddPartyMember.Type.Add)));
            Assert.Equal(2, party.GetMainParty().Count);
            GameCharacter friend = party.GetCharacter(2);
            Assert.Equal(SlotManager.Slots.Back_Left, friend.slot);
            Assert.Same(friend, hero.GetNeighbour());

            Assert.True(Run(PartyAction(ActionAddPartyMember.Type.Remove)));
            Assert.Same(hero, Assert.Single(party.GetMainParty()));
            Assert.Null(hero.GetNeighbour());
            Assert.Same(friend, Assert.Single(party.CurrentEra.m_reserveCharacters));
            Assert.Empty(run.Exceptions);
        }
    }

    static ActionAddPartyMember PartyAction(ActionAddPartyMember.Type type)
    {
        var action = ScriptableObject.CreateInstance<ActionAddPartyMember>();
        TestGame.Set(action, "m_type", type);
        action.characterID = 2;
        return action;
    }

    // Activates an action as a level's trigger would and runs frames; true once it has ended.
    static bool Run(ActionBase action)
    {
        bool done = false;
        GameManager.ActionManager.ActivateAction(action, () => done = true);
        EngineLoop.Step(5);
        return done;
    }
}
