using System.Collections.Generic;
using System.Linq;
using Xunit;

// The states a game reaches in a journal chain become journal entries, newest first, with
// their journal texts, on the party menu's journal page; states that are not journal states leave
// the journal as it is. A save keeps the journal.
public class JournalTests
{
    static void SetState(int stateID) { TestGame.ReachState(7100, stateID); }

    // The journal page lists the entries (their names), newest first; the text of the one chosen
    // shows beside them.
    [Fact]
    public void StatesReachedInAJournalChainAreListedNewestFirstOnTheJournalPage()
    {
        TestGame.StateChains();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            SetState(7101);
            SetState(7102);
            SetState(7103);

            PartyMenu menu = TestGame.OpenPage(MenuMode.GnartsJournal);
            Assert.Equal(new[] { "The trader", "Arrival" }, TestGame.Listed(menu, MenuMode.GnartsJournal, "QuestLogList"));
            Assert.Equal("A trader sells rope.", menu.modeTemplates[(int)MenuMode.GnartsJournal].transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TheJournalIsSavedAndContinued()
    {
        TestGame.StateChains();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            SetState(7101);
            SetState(7103);
            TestGame.Save();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Continue"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));
            List<JournalManager.JournalList> journal = GameManager.JournalManager.GetJournalEntries();
            Assert.Equal(7100, Assert.Single(journal).m_stateChainID);
            Assert.Equal(new[] { 7103, 7101 }, journal[0].m_entries.Select(e => e.ID));
            Assert.Empty(run.Exceptions);
        }
    }
}
