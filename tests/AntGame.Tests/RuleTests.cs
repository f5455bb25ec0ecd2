/*
 * Tests for ant, bird and frog game rules. Each test calls Game.Load first, then changes scene
 * objects directly, through public fields, methods, or private members read or invoked by
 * Game.Field and Game.Call. Game.Hold steps are placed between those changes and the asserts.
 * AntAIDragResource.TaskGrab is static, so the value one test assigns remains visible to later
 * code.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void AFetchEndingWithNoLeaderLeftBeginsNothing()
    {
        Game.Load();
        AntEntity ant2 = Game.Ant("Ant2");
        Game.Hold(1);
        // Deat is called on the leader before Ant2's drag starts, so no leader is left when the
        // fetch ends; the asserts then require Ant2 to be neither following nor dragging.
        Game.Ant("Leader").Deat();
        Game.Hold(1);

        AntAIDragResource.TaskGrab = Game.Find<ResurceItems>("Pile");
        ant2.GetComponent<AntAI>().UpdateCurentBehavior();
        Game.Hold(250);
        // Single throws unless exactly one GrabItem exists, so this also rules out duplicates.
        Assert.NotNull(Object.FindObjectsOfType<GrabItem>().Single());
        Assert.False(ant2.GetComponent<AntAIFollowInChain>().IsActive);
        Assert.False(ant2.GetComponent<AntAIDragResource>().IsActive);
    }

    [Fact]
    public void AChainIsJoinedAtItsFreeTailAndClosedBehindAnAntThatLeaves()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader"), ant1 = Game.Ant("Ant1"), ant2 = Game.Ant("Ant2");
        AntAIFollowInChain follow = ant1.GetComponent<AntAIFollowInChain>();
        Game.Hold(1);
        // Stopping Ant1's follow closes the gap behind it: the asserts expect Ant2 to link
        // straight to Leader and Ant1 to have no target.
        follow.Stop();
        Assert.Same(ant2, leader.Follower);
        Assert.Same(leader, ant2.Target);
        Assert.Null(ant1.Target);

        // Priority is expected to be 1 before Begin. After Begin, Ant1 joins at the tail, behind
        // Ant2.
        follow.UpdatePriority();
        Assert.Equal(1, follow.Priority);
        follow.Begin();
        Assert.Same(ant2, ant1.Target);
        Assert.Same(ant1, ant2.Follower);
    }

    [Fact]
    public void BirdAndFrogPatrolBackAndForth()
    {
        Game.Load();
        Bird bird = Object.FindObjectsOfType<Bird>().Single();
        Frog frog = Object.FindObjectsOfType<Frog>().Single();
        // Points are (0,0) to (3,0). With cyclicPatrol off, six updates from index 0 should bounce
        // at the end: 1, 2, 3, then 2, 1, 0.
        List<Vector2> points = Enumerable.Range(0, 4).Select(i => new Vector2(i, 0)).ToList();
        bird.points = frog.points = points;
        bird.cyclicPatrol = frog.cyclicPatrol = false;
        foreach (MonoBehaviour walker in new MonoBehaviour[] { bird, frog })
        {
            List<int> order = new List<int> { Game.Field<int>(walker, "currentPointIndex") };
            for (int i = 0; i < 6; i++)
            {
                Game.Call(walker, "UpdateNextPointIndex");
                order.Add(Game.Field<int>(walker, "currentPointIndex"));
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 0 }, order);
        }
    }

    [Fact]
    public void TheBirdNeitherSpotsNorStrikesAHiddenAnt()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        AntConditions player = Game.Find<AntConditions>("Player");
        Bird bird = Object.FindObjectsOfType<Bird>().Single();
        Game.Hold(1);
        player.ishide = true;
        // The leader is moved while ishide is set, and playerDetected must stay false.
        leader.Head.position = new Vector3(0, -5, 0);
        Game.Hold(5);
        Assert.False(Game.Field<bool>(bird, "playerDetected"));

        player.ishide = false;
        Game.Hold(2);
        Assert.True(Game.Field<bool>(bird, "playerDetected"));
        player.ishide = true;
        // Unity's overloaded == reports destroyed objects as null, so this checks the leader
        // survived after hiding again.
        Game.Hold(250);
        Assert.False(leader == null);
    }

    [Fact]
    public void APoisonedFrogStaysStill()
    {
        Game.Load();
        Frog frog = Object.FindObjectsOfType<Frog>().Single();
        frog.isPoisoned = true;
        Game.Hold(1);
        Game.Ant("Leader").Head.position = new Vector3(-9, 5, 0);
        Game.Hold(200);
        Assert.False(Game.Ant("Leader") == null);
        // The poisoned frog must keep its position at (-9, 6, 0) even with the leader placed just
        // below it.
        Assert.Equal(new Vector3(-9, 6, 0), frog.transform.position);
    }

    [Fact]
    public void GrabbingWhileHoldingReleasesTheOldItem()
    {
        Game.Load();
        AntGrabItem hands = Game.Ant("Leader").GetComponent<AntGrabItem>();
        ResurceItems pile = Game.Find<ResurceItems>("Pile");
        GrabItem first = pile.GetItem();
        hands.Grab(first);
        GrabItem second = pile.GetItem();
        // Grabbing while holding releases the first item: its collider is enabled again and its
        // parent is cleared.
        hands.Grab(second);
        Assert.Same(second, hands.CurrentItem);
        Assert.True(first.GetComponent<Collider2D>().enabled);
        Assert.Null(first.transform.parent);
    }

    [Fact]
    public void AntsStandingOnEachOtherInTheKillZoneLive()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader"), ant1 = Game.Ant("Ant1");
        Game.Hold(1);
        leader.Head.position = new Vector3(6.75f, 5, 0);
        // Ant1 sits 0.25 below the leader at the same x, so the two ants are stacked.
        ant1.Head.position = new Vector3(6.75f, 4.75f, 0);
        Game.Hold(30);
        Assert.False(leader == null);
        Assert.False(ant1 == null);
    }
}
