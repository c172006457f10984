using UnityEngine;
using Xunit;

// The party menu the player opens pauses the game; its settings page's quit to title asks
// for confirmation and returns to the title menu, from which a new game starts again.
public class PauseTests
{
    [Fact]
    public void QuitToTitleInThePartyMenuReturnsToTheTitleMenu()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameScene.Press(InputManager.ButtonType.Menu);
            PartyMenu menu = GameManager.GUIManager.GetPartyMenu();
            Assert.True(menu.IsOpen);
            Assert.True(GameManager.PauseManager.IsPaused());

            GameScene.Choose(menu.topMenu, (int)MenuMode.Settings);
            GameScene.Choose(menu.currentMenu, menu.currentMenu.CurrentButtonList.FindIndex(b => b.name == "QuitToTitle"));
            Assert.NotNull(Object.FindObjectOfType<BasicConfirmPrompt>());
            GameScene.Press(InputManager.ButtonType.Action);
            for (int frame = 0; frame < 600 && !GameScene.TitleMenuOpen(); frame++) EngineLoop.Step();

            Assert.True(GameScene.TitleMenuOpen());
            Assert.False(menu.IsOpen);
            Assert.True(GameScene.ClickTitleButton("NewGame"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }

    // A level's pause step at a trigger ends at once: the trigger's action completes, and with it
    // the action manager's pause is let go.
    [Fact]
    public void APauseStepAtATriggerEndsAndTheGamePlaysOn()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var pause = ScriptableObject.CreateInstance<ActionPauseGame>();
            pause.pauseType = ActionPauseGame.PauseType.Pause;

            Assert.True(TestGame.Run(pause));
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }

    // A pause registered by a source (a system prompt's) at Time level stops game time until the
    // source lets go.
    [Fact]
    public void ATimePauseStopsGameTimeUntilItsSourceUnpauses()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            PauseManager pause = GameManager.PauseManager;
            var popup = new object();

            pause.RegisterPause(PauseManager.PauseLevel.Time, popup);
            Assert.True(pause.IsPaused());
            Assert.Equal(0f, Time.timeScale);
            float time = Time.time;
            EngineLoop.Step(5);
            Assert.Equal(time, Time.time);

            pause.RegisterUnPause(popup);
            Assert.False(pause.IsPaused());
            Assert.Equal(1f, Time.timeScale);
            EngineLoop.Step();
            Assert.True(Time.time > time);
            Assert.Empty(run.Exceptions);
        }
    }
}
