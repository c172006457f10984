using System.IO;
using UnityEngine;
using Xunit;

// J31: a pause registered by a source pauses the game's managers at its level until the source
// lets go: at Time level the system pause stops game time.
public class PauseTests
{
    [Fact]
    public void ATimePauseStopsGameTimeUntilItsSourceUnpauses()
    {
        string folder = TestGame.NewFolder();
        Assert.True(GameScene.Boot(folder, s => { }));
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
        Directory.Delete(folder, true);
    }
}
