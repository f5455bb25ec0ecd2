/*
 * Plays the example scene as a player would: each test reloads it with Game.Load, sets keys and
 * the mouse, runs frames and asserts on positions, components, UI and which objects still exist.
 * Destroyed objects are checked with ==, not Assert.Null, because a destroyed UnityEngine.Object
 * compares equal to null while the reference is still set.
 */
using System;
using System.IO;
using System.Linq;
using DitzelGames.FastIK;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of the game, through the example's scene.
/// </summary>
public class JobTests
{
    [Fact]
    public void KeysMoveTheAntAlongItsHeadAndTheHeadTurnsToTheMouse()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        // Mouse(0, 5) puts the cursor 150 pixels above the centre; 25 frames of W should then
        // carry the head about one unit up.
        Game.Mouse(0, 5);
        Game.Hold(25, KeyCode.W);
        Assert.InRange(leader.Head.position.y, 0.8f, 1.1f);
        // The Player object must sit exactly on the leader's head.
        Assert.Equal(leader.Head.position, Game.Obj("Player").transform.position);
        Game.Hold(25, KeyCode.D);
        Assert.InRange(leader.Head.position.x, 0.8f, 1.1f);

        // With the mouse to the right and no keys, 50 frames should turn the head until its up
        // vector points almost along +x.
        Game.Mouse(6, 1);
        Game.Hold(50);
        Assert.True(leader.Head.up.x > 0.9f);
    }

    [Fact]
    public void ETakesAnItemAtThePileAndDropsItBesideTheHead()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        AntGrabItem hands = leader.GetComponent<AntGrabItem>();
        // Away from the pile, E takes nothing.
        Game.Hold(1, KeyCode.E);
        Assert.Null(hands.CurrentItem);

        Game.Mouse(-3, 0);
        Game.Hold(70, KeyCode.W);
        // A frame with no keys ends the walk toward the pile, so that E arrives alone in the next
        // frame.
        Game.Hold(1);
        Game.Hold(1, KeyCode.E);
        GrabItem item = hands.CurrentItem;
        Assert.NotNull(item);
        Assert.False(item.GetComponent<Collider2D>().enabled);
        // A carried item has its collider off and hangs under Inventory.
        Assert.Equal("Inventory", item.transform.parent.name);

        Game.Hold(1);
        Game.Hold(1, KeyCode.E);
        Assert.Null(hands.CurrentItem);
        Assert.True(item.GetComponent<Collider2D>().enabled);
        Assert.Null(item.transform.parent);
        // Dropping re-enables the collider, detaches the item and puts it 0.3 units from the head.
        Assert.InRange((item.transform.position - leader.Head.position).magnitude, 0.29f, 0.31f);
    }

    [Fact]
    public void QSendsTheNearestAntToCarryAnItemToTheAnthill()
    {
        Game.Load();
        Game.Hold(1, KeyCode.Q);
        // Q before reaching the pile sets no grab task.
        Assert.Null(AntAIDragResource.TaskGrab);

        Game.Mouse(-3, 0);
        Game.Hold(70, KeyCode.W);
        Game.Hold(1);
        Game.Hold(1, KeyCode.Q);
        AntEntity ant1 = Game.Ant("Ant1");
        Assert.True(ant1.GetComponent<AntAIDragResource>().IsActive);
        Game.Hold(1);
        Game.Hold(1, KeyCode.Q);
        // A second Q keeps Ant1 on its task and leaves TaskGrab null.
        Assert.True(ant1.GetComponent<AntAIDragResource>().IsActive);
        Assert.Null(AntAIDragResource.TaskGrab);

        // 200 idle frames later exactly one GrabItem exists, within one unit of the Anthill, and
        // Ant1 is back to following.
        Game.Hold(200);
        GrabItem item = Assert.Single(Object.FindObjectsOfType<GrabItem>());
        Assert.True((item.transform.position - Game.Obj("Anthill").transform.position).magnitude < 1);
        Assert.Null(ant1.GetComponent<AntGrabItem>().CurrentItem);
        Assert.False(ant1.GetComponent<AntAIDragResource>().IsActive);
        Assert.True(ant1.GetComponent<AntAIFollowInChain>().IsActive);
        Assert.NotNull(ant1.Target);
    }

    [Fact]
    public void AntsFollowTheLeaderInAChain()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader"), ant1 = Game.Ant("Ant1"), ant2 = Game.Ant("Ant2");
        Game.Hold(1);
        // One frame forms the chain: Ant1 follows the Leader and Ant2 follows Ant1.
        Assert.Same(leader, ant1.Target);
        Assert.Same(ant1, ant2.Target);

        Game.Mouse(0.3f, 9);
        // After 100 frames walking almost straight up and 50 to settle, each follower's head must
        // be within 0.45 of its target's End.
        Game.Hold(100, KeyCode.W);
        Game.Hold(50);
        Assert.True(ant2.Head.position.y > 1);
        foreach (AntEntity ant in new[] { ant1, ant2 })
            Assert.True((ant.Head.position - ant.Target.End.position).magnitude < 0.45f);
    }

    [Fact]
    public void WhenTheControlledAntDiesTheKeysSteerTheNearestAnt()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader"), ant1 = Game.Ant("Ant1");
        Game.Hold(1);
        // One frame after Deat the leader is expected to be gone, its Blood object detached, and
        // the keys given to Ant1.
        leader.Deat();
        Game.Hold(1);
        Assert.True(leader == null);
        Assert.Null(AntWorld.GetNearest(Vector3.zero, (AntEntity a) => a.IsFollowMe));
        Assert.Null(Game.Obj("Blood").transform.parent);
        Assert.Same(ant1, Game.Find<AntControlSwitch>("AntControl").CurrentAnt);

        float start = ant1.Head.position.y;
        // 25 frames of S must move Ant1 more than half a unit down.
        Game.Hold(25, KeyCode.S);
        Assert.True(ant1.Head.position.y < start - 0.5f);
    }

    [Fact]
    public void AnAntOffTheGroundInTheKillZoneDiesAfterAGrace()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        int deaths = 0;
        leader.DeatAction += () => deaths++;
        Game.Hold(1);
        leader.Head.position = new Vector3(6.75f, 5, 0);
        // The leader is alive 3 frames after the move and dead, once, 10 frames later, so the
        // grace ends somewhere from the 4th to the 13th frame.
        Game.Hold(3);
        Assert.False(leader == null);
        Game.Hold(10);
        Assert.True(leader == null);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void TheBirdTeleportsOntoTheVisiblePlayerKillsItAndReturns()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        Bird bird = Object.FindObjectsOfType<Bird>().Single();
        Game.Hold(1);
        leader.Head.position = new Vector3(0, -5, 0);
        // 76 frames after the player is placed at (0, -5) the bird sits on it; 155 more bring the
        // kill, and 2 more the bird's return to (0, -7).
        Game.Hold(76);
        Assert.Equal(Game.Obj("Player").transform.position, bird.transform.position);
        Game.Hold(155);
        Assert.True(leader == null);
        Game.Hold(2);
        Assert.Equal(new Vector3(0, -7, 0), bird.transform.position);
    }

    [Fact]
    public void TheFrogStopsWaitsAndKillsThePlayer()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        Frog frog = Object.FindObjectsOfType<Frog>().Single();
        Game.Hold(1);
        leader.Head.position = new Vector3(-9, 4.5f, 0);
        // From 2 frames after the player is placed, the frog must stay still for 95 frames with
        // the player alive, and kill it within 60 more.
        Game.Hold(2);
        Vector3 at = frog.transform.position;
        Game.Hold(95);
        Assert.Equal(at, frog.transform.position);
        Assert.False(leader == null);
        Game.Hold(60);
        Assert.True(leader == null);
    }

    [Fact]
    public void TheMushroomHidesThePlayerOnlyWhileFullyInside()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        AntConditions player = Game.Find<AntConditions>("Player");
        Game.Hold(1);
        leader.Head.position = new Vector3(3, 5, 0);
        Game.Hold(12);
        Assert.True(player.ishide);
        // Moving 0.8 units right, partly out of the mushroom, must clear ishide on the next frame.
        leader.Head.position = new Vector3(3.8f, 5, 0);
        Game.Hold(1);
        Assert.False(player.ishide);

        // With a copy of the player's object added, going in and out again must leave neither flag
        // set.
        AntConditions second = Object.Instantiate(player.gameObject).GetComponent<AntConditions>();
        leader.Head.position = new Vector3(3, 5, 0);
        Game.Hold(25);
        leader.Head.position = new Vector3(3.8f, 5, 0);
        Game.Hold(1);
        Assert.False(player.ishide || second.ishide);
    }

    [Fact]
    public void ThePileGivesItsItemsShowingTheNextSpriteThenGoes()
    {
        Game.Load();
        ResurceItems pile = Game.Find<ResurceItems>("Pile");
        SpriteRenderer view = pile.GetComponent<SpriteRenderer>();
        // Each item taken advances the sprite, pile_1 then pile_2; the third hides the renderer,
        // and a fourth request gives null.
        Assert.NotNull(pile.GetItem());
        Assert.Equal("pile_1", view.sprite.name);
        Assert.NotNull(pile.GetItem());
        Assert.Equal("pile_2", view.sprite.name);
        Assert.NotNull(pile.GetItem());
        Assert.False(view.enabled);
        Assert.Null(pile.GetItem());
        Game.Hold(1);
        // One frame after running out the pile is destroyed, yet IsLive still reads false on it.
        Assert.True(pile == null);
        Assert.False(pile.IsLive);
    }

    [Fact]
    public void DayAndNightShowTheirObjectsAndTheNightListWins()
    {
        Game.Load();
        DaySystem day = Object.FindObjectsOfType<DaySystem>().Single();
        SpriteRenderer sun = Game.Find<SpriteRenderer>("Sun"), moon = Game.Find<SpriteRenderer>("Moon");
        GameObject butterflies = Game.Obj("DayGroup").transform.GetChild(0).gameObject;
        GameObject fireflies = Game.Obj("NightGroup").transform.GetChild(0).gameObject;
        Game.Hold(1);
        // The DayNight button turns day to night: sun off, moon on, the first DayGroup child
        // inactive and the first NightGroup child active.
        Game.Find<Button>("DayNight").onClick.Invoke();
        Assert.False(day.isDay);
        Assert.Equal((false, true, false, true), (sun.enabled, moon.enabled, butterflies.activeSelf, fireflies.activeSelf));
        day.SetDay(true);
        Assert.Equal((true, false, true, false), (sun.enabled, moon.enabled, butterflies.activeSelf, fireflies.activeSelf));

        day.nightObjects.Add(sun.gameObject);
        // An object on both lists stays hidden on SetDay(true), so the night list takes
        // precedence.
        day.SetDay(true);
        Assert.False(sun.enabled);
    }

    [Fact]
    public void TheRainTimerShowsTheTimePlayedAndTurnsTheSkyDisk()
    {
        Game.Load();
        RainTimer timer = UIManager.Instance.rainTimer;
        Game.Hold(50);
        int seconds = (int)Time.time;
        Assert.Equal($"{seconds / 60:00}:{seconds % 60:00}", timer.timerText.text);

        // 125 seconds of 200 show as 2 minutes 5 seconds, "02:05", with the sky disk's z at 135.
        timer.UpdateTimer(125, 200);
        Assert.Equal("02:05", timer.timerText.text);
        Assert.Equal(135, timer.skyDisk.localEulerAngles.z, 0.01f);
    }

    [Fact]
    public void TheAntCounterShowsTheCountAndFlashesRedOnAFall()
    {
        Game.Load();
        AntCounter counter = UIManager.Instance.antCounter;
        counter.UpdateAnts(3, 5);
        Assert.Equal("3 / 5", counter.countText.text);
        Assert.Equal(Color.white, counter.countText.color);
        counter.UpdateAnts(2, 5);
        Assert.Equal(Color.red, counter.countText.color);
        // Dropping from 3 to 2 ants turns the text red for at most 11 frames.
        Game.Hold(11);
        Assert.Equal(Color.white, counter.countText.color);
    }

    [Fact]
    public void TheDangerWarningShowsTheSecondsAndBlinksTheVignette()
    {
        Game.Load();
        DangerUI danger = Object.FindObjectsOfType<DangerUI>().Single();
        danger.ShowWarning(2.1f);
        Assert.True(danger.dangerPanel.activeSelf);
        // 2.1 seconds show as "3", rounded up; after 26 frames the vignette has blinked off while
        // the panel stays.
        Assert.Equal("3", danger.enemyTimerText.text);
        Assert.True(danger.screenVignette.gameObject.activeSelf);
        Game.Hold(26);
        Assert.False(danger.screenVignette.gameObject.activeSelf);
        Assert.True(danger.dangerPanel.activeSelf);
    }

    [Fact]
    public void VictoryAndDefeatShowTheirScreensAndRestartReloads()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        UIManager ui = UIManager.Instance;
        ui.SetVictory();
        Assert.True(ui.victoryScreen.activeSelf);
        ui.SetDefeat();
        // Only the defeat screen among the UIManager's children stays active after SetDefeat.
        foreach (Transform child in ui.transform)
            Assert.Equal(child.gameObject == ui.defeatScreen, child.gameObject.activeSelf);

        Game.Find<Button>("Restart").onClick.Invoke();
        // Restart reloads the scene: the old leader is destroyed, and the new UIManager hides its
        // defeat screen.
        Assert.True(leader == null);
        Assert.NotNull(Game.Ant("Leader"));
        Assert.False(UIManager.Instance.defeatScreen.activeSelf);
        Assert.Equal(GameScene.Name, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheSearchButtonOpensTheUrl()
    {
        Game.Load();
        Game.Hold(1);
        // Console output is captured to read what the button prints, and restored in finally even
        // if the click throws.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Game.Find<Button>("Search").onClick.Invoke();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("open https://example.com/search?q=ant+colony", output.ToString().Trim());
    }

    [Fact]
    public void ALegStepsTowardItsAnchorButNotWhileItsPairSteps()
    {
        Game.Load();
        AntEntity leader = Game.Ant("Leader");
        LegStep left = leader.GetComponentInChildren<LegStep>();
        // blockLeg, read by reflection, is the leg paired with the left one.
        LegStep right = Game.Field<LegStep>(left, "blockLeg");
        Transform rightFoot = right.GetComponent<FastIKFabric>().Target;
        Game.Mouse(0, 9);
        Game.Hold(1);
        Vector3 rightStart = rightFoot.position;
        // With the head moved one unit up, the left leg starts a step while its pair waits with
        // its foot unmoved.
        leader.Head.position += new Vector3(0, 1, 0);
        Game.Hold(1);
        Assert.True(left.IsSteping);
        Assert.False(right.IsSteping);
        Assert.Equal(rightStart, rightFoot.position);

        // 20 frames later both feet must be within 0.05 of their private point anchors.
        Game.Hold(20);
        foreach (LegStep leg in new[] { left, right })
            Assert.True((leg.GetComponent<FastIKFabric>().Target.position - Game.Field<Transform>(leg, "point").position).magnitude <= 0.05f);
    }

    [Fact]
    public void ResetRotationKeepsOnlyTheMaskedAxes()
    {
        Game.Load();
        Transform player = Game.Obj("Player").transform;
        // With TransformCopyRotation off, one frame must leave only the 50-degree z of the set
        // rotation.
        player.GetComponent<TransformCopyRotation>().enabled = false;
        player.rotation = Quaternion.Euler(30, 40, 50);
        Game.Hold(1);
        Vector3 angles = player.localEulerAngles;
        Assert.Equal(0, angles.x, 0.01f);
        Assert.Equal(0, angles.y, 0.01f);
        Assert.Equal(50, angles.z, 0.01f);
    }
}
