using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// A conversation started by an action shows its lines, in the player's language, in the
// dialog window; the player's clicks advance it, an option chosen decides where it goes on, and
// the last click ends it and lets the action sequence go on; an NPC in a level the player switched
// to talks when the player presses Action at it. A narration shows for its time; a
// monologue's text window and a confirm prompt hold the game until the player presses Action.
public class DialogTests
{

    const int ConversationID = 1, ChoiceConversationID = 2;

    // Two conversations and their English text in the language package (its master ID, location,
    // sub-location and conversation key, then one row per line): one of two lines, and one whose
    // first line offers a choice: to leave (the conversation ends) or to ask on (it goes on at its
    // third line). Once per process.
    static void Conversations()
    {
        TestGame.HostAssets();
        if (Resources.Load<Conversation>("Database/Conversations/Greeting") != null) return;
        NewConversation("Greeting", ConversationID, 2);
        Conversation choice = NewConversation("Rope", ChoiceConversationID, 3);
        choice.dialogs[0].branches.Add(new Conversation.Dialog.Branch("Leave", 1) { text = "Leave.", endType = Conversation.Dialog.EndType.End });
        choice.dialogs[0].branches.Add(new Conversation.Dialog.Branch("Ask", 2) { text = "Any rope?", goToDialogId = 3 });
        Resources.Load<LanguagePackage>("GameContent/Languages/Packages/English").m_conversations.m_texts.Add(new TextAsset("x;7\n" +
            "Town;Square;Greeting;1;;;Hello there.\nTown;Square;Greeting;2;;;Fine weather.\n" +
            "Town;Square;Rope;1;;;Can I help?\nTown;Square;Rope;2;;;Goodbye.\nTown;Square;Rope;3;;;Rope is sold out.\n"));
    }

    static Conversation NewConversation(string key, int id, int lines)
    {
        var conversation = TestGame.Asset<Conversation>("Database/Conversations/" + key, id);
        conversation.masterID = 7;
        conversation.locationID = "Town";
        conversation.subLocationID = "Square";
        conversation.conversationID = key;
        for (int line = 1; line <= lines; line++)
            conversation.dialogs.Add(new Conversation.Dialog("Line", line));
        return conversation;
    }

    // Starts the conversation by its action at a level's trigger; true once the trigger's action
    // has ended.
    static System.Func<bool> Talk(int conversationID)
    {
        var talk = ScriptableObject.CreateInstance<ActionActivateConversation>();
        talk.conversationID = conversationID;
        ActionActivateTrigger trigger = TestGame.AtTrigger(talk);
        return () => !trigger.IsActivated;
    }

    static TMP_Text Shown(string name)
    {
        return GameManager.DialogManager.dialogWindow.GetComponentsInChildren<TMP_Text>(true).First(t => t.name == name);
    }

    [Fact]
    public void AConversationActionShowsEachLineAndEndsOnTheLastClick()
    {
        Conversations();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            System.Func<bool> ended = Talk(ConversationID);
            DialogWindow window = GameManager.DialogManager.dialogWindow;
            TMP_Text text = Shown("DialogText");
            GUIMenuController menu = window.GetComponentInChildren<GUIMenuController>(true);
            EngineLoop.Step(120);
            Assert.Equal("Hello there.", text.text);
            Assert.True(GameManager.DialogManager.IsDialogActive);

            menu.OnMouseClick(0);
            EngineLoop.Step(120);
            Assert.Equal("Fine weather.", text.text);
            Assert.False(ended());

            menu.OnMouseClick(0);
            EngineLoop.Step(5);
            Assert.True(ended());
            Assert.False(GameManager.DialogManager.IsDialogActive);
            Assert.False(window.transform.Find("Dialog").gameObject.activeSelf);
            Assert.Empty(run.Exceptions);
        }
    }

    // An NPC in the second level, who speaks the choice conversation; its prefab holds the trigger
    // the player talks to it at. Once per process.
    static void TraderInTheSecondLevel()
    {
        Conversations();
        if (Resources.Load<DatabaseNPC>("Database/AI/NPCS/Trader_1") == null)
        {
            var trader = TestGame.Asset<DatabaseNPC>("Database/AI/NPCS/Trader_1", 1);
            trader.visualActor = GameScene.StartCharacterID;
            GameScene.Set(trader, "m_behaviourSettings", new NPCBehaviour.NPCBehaviourSettings());
            trader.npcPrefab.resourcePath = "GameContent/NPC/Trader";
            var prefab = EngineLoop.NewAsset("Trader").AddComponent<NPCEntity>();
            prefab.gameObject.AddComponent<NPCBehaviour>();
            TestGame.Child<ActionNPCConversationTrigger>(prefab.transform, "Talk");
            Resources.Add(trader.npcPrefab.resourcePath, prefab.gameObject);
            trader.dialogs.Add(new DatabaseNPC.NPCDialog("Rope") { conversationID = ChoiceConversationID });
            DatabaseLoader.NPCs.LoadList();
        }
        TestGame.SecondLevel(critters => TestGame.Child<NPCSpawner>(critters, "Trader").npcID = 1);
    }

    // After a level switch the player talks to an NPC with Action and picks the second option with
    // Down and Action; the conversation goes on where that option leads and ends on the last Action.
    [Fact]
    public void AfterALevelSwitchAnNPCsConversationGoesOnWhereTheOptionChosenLeads()
    {
        TraderInTheSecondLevel();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.WalkToSecondLevel();
            Assert.Equal(TestGame.SecondLevelID, GameManager.LevelManager.CurrentLevelID);
            TestGame.WalkUpTo(Object.FindObjectOfType<ActionNPCConversationTrigger>());

            GameScene.Press(InputManager.ButtonType.Action);
            EngineLoop.Step(120);
            Assert.Equal("Can I help?", Shown("DialogText").text);
            Assert.Equal(new[] { "Leave.", "Any rope?" }, GameManager.DialogManager.dialogWindow.GetComponentsInChildren<TMP_Text>().Where(t => t.name == "Text").Select(t => t.text));
            GameScene.Press(InputManager.ButtonType.Down);
            GameScene.Press(InputManager.ButtonType.Action);
            EngineLoop.Step(120);
            Assert.Equal("Rope is sold out.", Shown("DialogText").text);

            GameScene.Press(InputManager.ButtonType.Action);
            EngineLoop.Step(5);
            Assert.False(GameManager.DialogManager.IsDialogActive);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ANarrationShowsItsTextForItsTimeThenLetsTheSequenceGoOn()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var narrate = ScriptableObject.CreateInstance<ActionActivateNarration>();
            narrate.m_waitForCompletion = true;
            narrate.m_textSelection = new LocalizationSelection { m_utilityType = LocalizationManager.UtilityType.GUI, m_id = 1, m_info = UtilityLocalizationData.BaseLocalization.Info.Text };
            ActionActivateTrigger trigger = TestGame.AtTrigger(narrate);

            NarrationWindow window = Object.FindObjectOfType<NarrationWindow>();
            Assert.Equal("Press any button", window.GetComponentInChildren<TMP_Text>().text);
            Assert.True(trigger.IsActivated);

            EngineLoop.Step(Mathf.CeilToInt((narrate.m_fadeTime + narrate.m_time + narrate.m_fadeOutTime) / Time.deltaTime) + 5);
            Assert.False(trigger.IsActivated);
            Assert.Null(Object.FindObjectOfType<NarrationWindow>());
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AMonologueWindowHoldsTheGameUntilThePlayerPressesAction()
    {
        TestGame.HostAssets();
        Resources.Load<LanguagePackage>("GameContent/Languages/Packages/English").m_utility[LocalizationManager.UtilityType.Monolouges] =
            new TextAsset("#ID;Key;Text\n1;Lost;Where did I put that map?\n");
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var monologue = ScriptableObject.CreateInstance<ActionDisplayUtilityText>();
            monologue.type = ActionDisplayUtilityText.Type.Monolouge;
            monologue.monolougeID = 1;
            ActionActivateTrigger trigger = TestGame.AtTrigger(monologue);
            EngineLoop.Step(55);
            Assert.True(GameManager.TextWindowManager.IsVisible);
            Assert.Equal("Where did I put that map?", Object.FindObjectOfType<TextWindow>().GetComponentsInChildren<TMP_Text>().First(t => t.name == "DialogText").text);
            Assert.True(GameManager.Instance.IsPaused);
            Assert.True(trigger.IsActivated);

            GameScene.Press(InputManager.ButtonType.Action);
            Assert.False(trigger.IsActivated);
            Assert.False(GameManager.TextWindowManager.IsVisible);
            Assert.False(GameManager.Instance.IsPaused);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ALoseProgressPromptPausesTheGameUntilThePlayerConfirms()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            bool confirmed = false, canceled = false;
            GameManager.SystemPromptsManager.DisplayLoseProgressPrompt(() => confirmed = true, () => canceled = true);
            EngineLoop.Step(2);
            Assert.NotNull(Object.FindObjectOfType<BasicConfirmPrompt>());
            Assert.True(GameManager.Instance.IsPaused);

            GameScene.Press(InputManager.ButtonType.Action);
            Assert.True(confirmed);
            Assert.False(canceled);
            Assert.Null(Object.FindObjectOfType<BasicConfirmPrompt>());
            Assert.False(GameManager.Instance.IsPaused);
            Assert.Empty(run.Exceptions);
        }
    }
}
