using UnityEngine;
using Xunit;

// J31: a pause registered by a source pauses the game's managers at its level until the source
// lets go: at Time level the system pause stops game time.
public class PauseTests
{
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
