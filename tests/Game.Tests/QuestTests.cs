using UnityEngine;
using Xunit;

// A quest activated by an action leads the player through its objectives one after the
// other; completing the last one completes the quest and pays its reward. An objective may complete
// by itself when the game reaches its requirement. A save keeps a quest in progress at its
// objective.
public class QuestTests
{
    const int QuestID = 1, AutoQuestID = 2;

    // A side quest of two objectives, each one after the other, with a money reward; and one whose
    // objective completes by itself once the journal chain of the tests' state chains reaches its
    // third state. Once per process.
    static void Quests()
    {
        TestGame.StateChains();
        if (Resources.Load<DatabaseQuest>("Database/States/Quests/Errand") != null) return;
        var quest = TestGame.Asset<DatabaseQuest>("Database/States/Quests/Errand", QuestID);
        quest.m_objectives.Add(new DatabaseQuest.QuestObjective("Fetch", 1));
        quest.m_objectives.Add(new DatabaseQuest.QuestObjective("Return", 2));
        quest.m_rewards.m_daler = 25;

        var meet = new DatabaseQuest.QuestObjective("MeetTrader", 1) { m_autoCompletes = true };
        meet.m_requirements.stateRequirements.m_containers.Add(new GameStateRequirement { m_statesID = 7100, m_atID = 7103 });
        TestGame.Asset<DatabaseQuest>("Database/States/Quests/Trader", AutoQuestID).m_objectives.Add(meet);
    }

    static ActionActivateQuest Activate(int questID)
    {
        var activate = ScriptableObject.CreateInstance<ActionActivateQuest>();
        activate.m_questID = questID;
        return activate;
    }

    static ActionCompleteObjective Objective(int id)
    {
        var complete = ScriptableObject.CreateInstance<ActionCompleteObjective>();
        complete.m_questID = QuestID;
        complete.m_objectiveID = id;
        return complete;
    }

    [Fact]
    public void AnActivatedQuestGoesThroughItsObjectivesAndPaysOnCompletion()
    {
        Quests();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            QuestManager quests = GameManager.QuestManager;
            int money = GameManager.InventoryManager.GetMoney();
            TestGame.Run(Activate(QuestID));
            Assert.True(quests.IsQuestAtState(QuestID, QuestManager.QuestState.Active));
            Assert.True(quests.IsObjectiveAtState(QuestID, 1, QuestManager.QuestState.Active));
            Assert.False(quests.IsObjectiveAtState(QuestID, 2, QuestManager.QuestState.Active));

            TestGame.Run(Objective(1));
            Assert.True(quests.IsObjectiveAtState(QuestID, 1, QuestManager.QuestState.Completed));
            Assert.True(quests.IsObjectiveAtState(QuestID, 2, QuestManager.QuestState.Active));
            Assert.True(quests.IsQuestAtState(QuestID, QuestManager.QuestState.Active));

            TestGame.Run(Objective(2));
            Assert.True(quests.IsQuestAtState(QuestID, QuestManager.QuestState.Completed));
            Assert.Equal(money + 25, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // The quest log page opens on the main quests (none); Right shows the side quests, the two
    // activated.
    [Fact]
    public void TheQuestLogPageListsTheActivatedSideQuests()
    {
        Quests();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.Run(Activate(QuestID));
            TestGame.Run(Activate(AutoQuestID));

            PartyMenu menu = TestGame.OpenPage(MenuMode.QuestLog);
            Assert.Empty(TestGame.Listed(menu, MenuMode.QuestLog, "QuestLogList"));
            GameScene.Press(InputManager.ButtonType.Right);
            Assert.Equal(2, TestGame.Listed(menu, MenuMode.QuestLog, "QuestLogList").Length);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AQuestInProgressIsSavedAndContinuedAtItsObjective()
    {
        Quests();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.Run(Activate(QuestID));
            TestGame.Run(Objective(1));
            TestGame.Save();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Continue"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));
            QuestManager quests = GameManager.QuestManager;
            Assert.True(quests.IsObjectiveAtState(QuestID, 1, QuestManager.QuestState.Completed));
            Assert.True(quests.IsObjectiveAtState(QuestID, 2, QuestManager.QuestState.Active));

            TestGame.Run(Objective(2));
            Assert.True(quests.IsQuestAtState(QuestID, QuestManager.QuestState.Completed));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AnObjectiveCompletesByItselfWhenTheGameReachesItsRequirement()
    {
        Quests();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            QuestManager quests = GameManager.QuestManager;
            TestGame.Run(Activate(AutoQuestID));
            Assert.True(quests.IsObjectiveAtState(AutoQuestID, 1, QuestManager.QuestState.Active));

            TestGame.ReachState(7100, 7103);
            Assert.True(quests.IsQuestAtState(AutoQuestID, QuestManager.QuestState.Completed));
            Assert.Empty(run.Exceptions);
        }
    }
}
