/*
 * Each click goes through PanelScene on one built panel and returns the objects it spawned; the
 * test checks their names, positions and the GUI tooltip that click leaves.
 */
using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the whole process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PanelTests
{
    [Fact]
    public void ClickingAButtonSpawnsItsEffectOnceAtItsHeight()
    {
        ME04_SampleSceneGUI panel = PanelScene.Build(new[] { 5 });

        var spawned = PanelScene.Click(panel, 8);
        Assert.Single(spawned);
        Assert.Equal("ME04_Circle08(Clone)", spawned[0].name);
        Assert.Equal(new Vector3(0, 0.2f, 0), spawned[0].transform.position);
        Assert.Equal("ME04_Circle08", GUI.tooltip);

        spawned = PanelScene.Click(panel, 13);
        Assert.Equal("ME04_Expo01(Clone)", Assert.Single(spawned).name);
        Assert.Equal(new Vector3(0, 1.5f, 0), spawned[0].transform.position);

        // A number that spawns nothing also leaves the tooltip empty.
        Assert.Empty(PanelScene.Click(panel, 99));
        Assert.Equal("", GUI.tooltip);

        // Clicking 5, the value passed to Build, throws instead of spawning.
        Assert.Throws<ArgumentException>(() => PanelScene.Click(panel, 5));
    }
}
