using UnityEngine;
using Xunit;

// The credits, opened by a level's action at the end of the game, roll their main and end
// rolls and then reset the game to its title menu; the demo screen, opened the same way, lets the
// player back into the game.
public class CreditsTests
{
    [Fact]
    public void TheCreditsRollAndEndOnTheTitleMenu()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var open = ScriptableObject.CreateInstance<ActionOpenMenu>();
            open.menuID = MenuID.Credits;
            TestGame.Run(open);
            CreditsRoller credits = Object.FindObjectOfType<CreditsRoller>();
            Assert.NotNull(credits);
            Transform endRoll = credits.transform.Find("Canvas/EndRoll");

            for (int frame = 0; frame < 1200 && !GameScene.TitleMenuOpen(); frame++) EngineLoop.Step();

            Assert.True(GameScene.TitleMenuOpen());
            Assert.Equal(new Vector3(0f, 5f, 0f), endRoll.localPosition);
            Assert.False(credits.gameObject.activeSelf);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void CancelOnTheDemoScreenReturnsToTheGame()
    {
        int cancel = GameScene.Button(InputManager.ButtonType.Cancel);
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var open = ScriptableObject.CreateInstance<ActionOpenMenu>();
            open.menuID = MenuID.Demo;
            TestGame.Run(open);
            EngineLoop.Step(60);
            DemoMenu demo = Object.FindObjectOfType<DemoMenu>();
            Assert.True(GameManager.PauseManager.IsPaused());

            Rewired.ReInput.SetButton(cancel, true);
            EngineLoop.Step(2);
            Rewired.ReInput.SetButton(cancel, false);
            EngineLoop.Step(30);

            Assert.False(demo.gameObject.activeSelf);
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }
}
