using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// J10: a conversation started by an action shows its lines, in the player's language, in the
// dialog window; the player's clicks advance it, and the last one ends it and lets the action
// sequence go on.
public class DialogTests
{
    const int ConversationID = 1;

    // A conversation of two lines and their English text in the language package (its master ID,
    // location, sub-location and conversation key, then one row per line). Once per process.
    static void TwoLineConversation()
    {
        TestGame.HostAssets();
        if (Resources.Load<Conversation>("Database/Conversations/Greeting") != null) return;
        var conversation = TestGame.Asset<Conversation>("Database/Conversations/Greeting", ConversationID);
        conversation.masterID = 7;
        conversation.locationID = "Town";
        conversation.subLocationID = "Square";
        conversation.conversationID = "Greeting";
        conversation.dialogs.Add(new Conversation.Dialog("Line", 1));
        conversation.dialogs.Add(new Conversation.Dialog("Line", 2));
        Resources.Load<LanguagePackage>("GameContent/Languages/Packages/English").m_conversations.m_texts.Add(
            new TextAsset("x;7\nTown;Square;Greeting;1;;;Hello there.\nTown;Square;Greeting;2;;;Fine weather.\n"));
    }

    [Fact]
    public void AConversationActionShowsEachLineAndEndsOnTheLastClick()
    {
        TwoLineConversation();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var talk = ScriptableObject.CreateInstance<ActionActivateConversation>();
            talk.conversationID = ConversationID;
            bool ended = false;
            GameManager.ActionManager.ActivateActions(new List<ActionBase> { talk }, ActionActivateMultipleActions.ActivationSequence.Sequence, () => ended = true);

            DialogWindow window = GameManager.DialogManager.dialogWindow;
            TMP_Text text = window.GetComponentsInChildren<TMP_Text>(true).First(t => t.name == "DialogText");
            GUIMenuController menu = window.GetComponentInChildren<GUIMenuController>(true);
            EngineLoop.Step(120);
            Assert.Equal("Hello there.", text.text);
            Assert.True(GameManager.DialogManager.IsDialogActive);

            menu.OnMouseClick(0);
            EngineLoop.Step(120);
            Assert.Equal("Fine weather.", text.text);
            Assert.False(ended);

            menu.OnMouseClick(0);
            EngineLoop.Step(5);
            Assert.True(ended);
            Assert.False(GameManager.DialogManager.IsDialogActive);
            Assert.False(window.transform.Find("Dialog").gameObject.activeSelf);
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
            bool ended = false;
            GameManager.ActionManager.ActivateActions(new List<ActionBase> { narrate }, ActionActivateMultipleActions.ActivationSequence.Sequence, () => ended = true);
            EngineLoop.Step(5);

            NarrationWindow window = Object.FindObjectOfType<NarrationWindow>();
            Assert.Equal("Press any button", window.GetComponentInChildren<TMP_Text>().text);
            Assert.False(ended);

            EngineLoop.Step(Mathf.CeilToInt((narrate.m_fadeTime + narrate.m_time + narrate.m_fadeOutTime) / Time.deltaTime) + 5);
            Assert.True(ended);
            Assert.Null(Object.FindObjectOfType<NarrationWindow>());
            Assert.Empty(run.Exceptions);
        }
    }
}
