/*
 * Checks in the loaded scene that AntWorld.GetNearest gives the ant closest to a point among those
 * its filter accepts, or null when none passes.
 */
using UnityEngine;
using Xunit;

public class AntWorldTests
{
    [Fact]
    public void GetNearestReturnsTheNearestAntThatPassesOrNull()
    {
        Game.Load();

        Assert.Equal("Ant2", AntWorld.GetNearest(new Vector3(0, -1.8f, 0), (AntEntity a) => !a.IsFollowMe).name);
        Assert.Equal("Leader", AntWorld.GetNearest(new Vector3(0, -1.8f, 0), (AntEntity a) => a.IsFollowMe).name);
        Assert.Null(AntWorld.GetNearest(Vector3.zero, (AntEntity a) => false));
    }
}
