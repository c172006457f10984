using UnityEngine;
using Xunit;

// The story's party actions change the party: a character added joins the main party in the
// first free slot, beside the start character, and leaves it again for the era's reserve; in the
// party menu the player swaps two characters' slots.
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

            Assert.True(TestGame.Run(PartyAction(ActionAddPartyMember.Type.Add)));
            Assert.Equal(2, party.GetMainParty().Count);
            GameCharacter friend = party.GetCharacter(2);
            Assert.Equal(SlotManager.Slots.Back_Left, friend.slot);
            Assert.Same(friend, hero.GetNeighbour());

            Assert.True(TestGame.Run(PartyAction(ActionAddPartyMember.Type.Remove)));
            Assert.Same(hero, Assert.Single(party.GetMainParty()));
            Assert.Null(hero.GetNeighbour());
            Assert.Same(friend, Assert.Single(party.CurrentEra.m_reserveCharacters));
            Assert.Empty(run.Exceptions);
        }
    }

    // The party menu's pairs, opened with the player's buttons: Action picks the start character's
    // slot, Down and Action the other character's, and the two swap slots.
    [Fact]
    public void TwoCharactersPickedInThePartyMenusPairsSwapSlots()
    {
        TestGame.PartyAssets();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.True(TestGame.Run(PartyAction(ActionAddPartyMember.Type.Add)));
            PartyMenu menu = TestGame.OpenPage(MenuMode.Pairs);
            Assert.True(GameManager.PauseManager.IsPaused());
            Assert.Same(menu.mainCharacterMenu, menu.currentMenu);
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID), friend = GameManager.PartyManager.GetCharacter(2);
            GameScene.Press(InputManager.ButtonType.Action);
            GameScene.Press(InputManager.ButtonType.Down);
            GameScene.Press(InputManager.ButtonType.Action);

            Assert.Equal(SlotManager.Slots.Back_Left, hero.slot);
            Assert.Equal(SlotManager.Slots.Front_Left, friend.slot);
            Assert.Same(friend, GameManager.PartyManager.GetMainCharacter());
            Assert.Empty(run.Exceptions);
        }
    }

    // Another party of the era set by an action takes the place of the current one, which waits
    // with its characters until it is set again.
    [Fact]
    public void AnotherPartySetByAnActionReplacesTheCurrentOneUntilItIsSetBack()
    {
        TestGame.PartyAssets();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameCharacter hero = Assert.Single(GameManager.PartyManager.GetMainParty());

            Assert.True(TestGame.Run(SetParty(2)));
            Assert.Equal(2, Assert.Single(GameManager.PartyManager.GetMainParty()).character.ID);
            Assert.Null(GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID));

            Assert.True(TestGame.Run(SetParty(1)));
            Assert.Same(hero, Assert.Single(GameManager.PartyManager.GetMainParty()));
            Assert.Empty(run.Exceptions);
        }
    }

    static ActionParty SetParty(int party)
    {
        var action = ScriptableObject.CreateInstance<ActionParty>();
        action.eraID = BuildConfig.StartEraID;
        action.partyID = party;
        return action;
    }

    static ActionAddPartyMember PartyAction(ActionAddPartyMember.Type type)
    {
        var action = ScriptableObject.CreateInstance<ActionAddPartyMember>();
        GameScene.Set(action, "m_type", type);
        action.characterID = 2;
        return action;
    }
}
