/*
 * Drives scene 1 through the same commands and frame loop as the example host, then checks what
 * the player would see and the game scripts' public fields after each step. xUnit builds a new
 * GameTests for each test, so the constructor's Program.Start gives every test a freshly reset
 * engine, cleared prefs and a newly built scene. Helpers wrap the commands: StartPlay taps past
 * the menu, Touch forces one trigger, Die takes away the last health and Menu pulls one field from
 * Status. Engine, Input, Program and the game's singletons are all static, which is why parallel
 * test runs are switched off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Scene 1 as the example builds it, played frame by frame through the stand-in's loop.</summary>
public class GameTests
{
    public GameTests()
    {
        Program.Start();
    }

    static GameManager Manager { get { return GameManager._intance; } }
    static BirdFly Bird { get { return BirdFly._instance; } }
    static Rigidbody2D Body(GameObject o) { return o.GetComponent<Rigidbody2D>(); }
    static float Alpha(GameObject o) { return o.GetComponent<SpriteRenderer>().color.a; }
    static string Text(GameObject o) { return o.GetComponent<Text>().text; }
    static string Sprite(GameObject o) { return o.GetComponent<Image>().sprite.name; }
    static int Count<T>() where T : Component { return Engine.objects.Count(o => o.GetComponent<T>() != null); }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    static void StartPlay()
    {
        // Five taps: the first test below shows that four leave the game on the menu and the fifth
        // starts play.
        Run("click", "click", "click", "click", "click");
    }

    /// <summary>Puts one object on another and plays a frame, so that the loop delivers the touch.</summary>
    static void Touch(GameObject mover, GameObject target)
    {
        // Triggers fire only for a pair that begins to overlap, so a pair that is already touching
        // gets no second message. Two unscaled circles of radius 0.5 overlap when their centres
        // are less than 1 apart, and a shared position always is.
        mover.transform.position = target.transform.position;
        Program.Play(1);
    }

    static void Die()
    {
        // Leaves a hundredth of a point, less than the 1/60 point that the health test's
        // one-point-a-second drain takes in a single frame.
        Bird.hpCurrent = 0.01f;
        Program.Play(2);
    }

    static string Menu()
    {
        // Status fields are space-separated key=value pairs, so this returns a field such as
        // menu=hidden.
        return Program.Status().Split(' ').First(p => p.StartsWith("menu="));
    }

    [Fact]
    public void FourMenuTapsRefreshTheAnimationAndTheFifthStartsPlay()
    {
        Run("click", "click", "click", "click");
        Assert.Equal(GameManager.GAMESTATE_MENU, Manager.GameState);
        // Each tap in the menu reaches the target's animator as clickNum, here 4.
        Assert.Equal(4, Program.aim.GetComponent<Animator>().parameters["clickNum"]);
        Assert.Equal(0, Body(Program.bird).gravityScale);
        Run("click", "wait 7");
        Assert.Equal(GameManager.GAMESTATE_PLAYING, Manager.GameState);
        Assert.Equal(1, Body(Program.bird).gravityScale);
        Assert.True(Body(Program.aim).velocity.y > 1, "the aim is kicked upwards");
    }

    [Fact]
    public void AHeldButtonLiftsTheBirdAndEverythingWraps()
    {
        StartPlay();
        // Thirty held frames, half a second, must raise the bird to between 1.5 and 2.5.
        Run("hold 30");
        Assert.InRange(Program.bird.transform.position.y, 1.5f, 2.5f);
        GameObject bubble = Program.AddBubble();
        Program.Play(1);
        foreach (GameObject o in new[] { Program.bird, Program.aim, bubble })
        {
            // All three are put at y 6.1; one frame later each must be back near the bottom,
            // between -4.9 and -4.
            o.transform.position = new Vector3(o.transform.position.x, 6.1f, 0);
        }
        Program.Play(1);
        Assert.All(new[] { Program.bird, Program.aim, bubble }, o => Assert.InRange(o.transform.position.y, -4.9f, -4));
    }

    [Fact]
    public void FlightIgnoresTheTopStripAndCapsTheFall()
    {
        StartPlay();
        // Screen.height - 100 is 620 pixels, inside the top 150 of the 720-pixel screen.
        Run("hold 30 " + (Screen.height - 100));
        Assert.True(Body(Program.bird).velocity.y < 0, "a hold in the top 150 pixels lifts nothing");
        Run("wait 120");
        // After two more seconds of falling, the downward speed sits near 10 instead of growing as
        // gravity alone would make it.
        Assert.InRange(Body(Program.bird).velocity.y, -10.2f, -9.8f);
    }

    [Fact]
    public void HealthDrainsOneASecondAndTheRunDiesBelowZero()
    {
        StartPlay();
        Run("wait 60");
        // Sixty frames of 1/60 s make one second, which must leave the bar at 49/50.
        Assert.Equal(49f / 50, Bird.hpScrollbar.size, 0.001f);
        // With half a point left, 20 frames (a third of a second) keep the run alive and 40 frames
        // (two thirds) end it.
        Bird.hpCurrent = 0.5f;
        Run("wait 20");
        Assert.Equal(GameManager.GAMESTATE_PLAYING, Manager.GameState);
        Run("wait 20");
        Assert.Equal(GameManager.GAMESTATE_ChoicePAUSE, Manager.GameState);
    }

    [Fact]
    public void ScoreTicksWhilePlaying()
    {
        // In the menu 150 frames add nothing; in play, 250 frames (about 4.2 seconds) bring the
        // score to 2.
        Run("wait 150");
        Assert.Equal("0", Text(Manager.scoreText));
        StartPlay();
        Run("wait 250");
        Assert.Equal("2", Text(Manager.scoreText));
    }

    [Fact]
    public void TheTargetJumpsAheadWhenBehindAndFadesBackIn()
    {
        // Placed 1 unit behind the bird at -7, the target is moved ahead on the next frame to
        // between -5 and -3 and drops to 0.21 alpha, then regains full alpha within 80 frames.
        Program.aim.transform.position = new Vector3(-8, 0, 0);
        Program.Play(1);
        Assert.InRange(Program.aim.transform.position.x, -5f, -3f);
        Assert.Equal(0.21f, Alpha(Program.aim), 0.001f);
        Run("wait 80");
        Assert.True(Alpha(Program.aim) >= 1);
    }

    [Fact]
    public void ACatchHealsShowsHeartsAddsAWingAndMovesTheTarget()
    {
        StartPlay();
        // Health 30 must be between 44.9 and 45 after a catch, the frame's 1/60 drain keeping it
        // just under 45; a second catch at 45 fills the bar to size 1.
        Bird.hpCurrent = 30;
        Touch(Program.aim, Program.bird);
        Assert.InRange(Bird.hpCurrent, 44.9f, 45f);
        Assert.InRange(Program.aim.transform.position.x - Program.bird.transform.position.x, 3f, 5f);
        Run("wait 1");
        Assert.Equal("X 1", Text(Bird.wingText));
        Assert.True(Bird.loving.activeSelf);
        // The hearts are shown one frame after the catch and gone 125 frames later, about two
        // seconds.
        Run("wait 125");
        Assert.False(Bird.loving.activeSelf);
        Bird.hpCurrent = 45;
        Touch(Program.aim, Program.bird);
        Run("wait 2");
        Assert.Equal(1f, Bird.hpScrollbar.size, 0.001f);
    }

    [Fact]
    public void FlamesScrollAndATouchedOneBoostsAndBurnsOut()
    {
        StartPlay();
        GameObject flame = Program.AddFlame();
        Run("wait 1");
        // A new flame appears between x 5.05 and 5.4 and, at speed 2, moves 2 units left in one
        // second.
        Assert.InRange(flame.transform.position.x, 5.05f, 5.4f);
        float x = flame.transform.position.x;
        Run("wait 60");
        Assert.Equal(x - 2, flame.transform.position.x, 0.01f);
        // Touching the flame raises speed to 4 and shows burning and the boost buff, whose text
        // reads 9.98 one frame later.
        Touch(flame, Program.bird);
        Run("wait 1");
        Assert.Equal(4, Manager.speed);
        Assert.True(Bird.burning.activeSelf);
        Assert.Equal("boost", Sprite(Bird.buffImage));
        Assert.Equal("9.98", Text(Bird.buffText));
        float hp = Bird.hpCurrent;
        // During the boost, health must fall 2 points in a second, twice the rate checked in the
        // health test, and the touched flame must be gone.
        Run("wait 60");
        Assert.Equal(hp - 2, Bird.hpCurrent, 0.01f);
        Assert.Equal(0, Count<Flame>());
        flame = Program.AddFlame();
        Run("wait 1");
        // A flame put at -12.99 must be removed within one more frame.
        flame.transform.position = new Vector3(-12.99f, 0, 0);
        Run("wait 1");
        Assert.Equal(0, Count<Flame>());
    }

    [Fact]
    public void BubblesDriftPopAndSlowTheBirdOutsideABoost()
    {
        // The bird is moved far left, to -30, so the drifting bubble never meets it.
        Program.bird.transform.position = new Vector3(-30, 0, 0);
        GameObject bubble = Program.AddBubble();
        Run("wait 1");
        Assert.InRange(bubble.transform.position.x, 5.1f, 5.6f);
        Assert.InRange(bubble.transform.localScale.x, 0.2f, 1.5f);
        // The bubble must still be there after 231 frames and gone after 491.
        Run("wait 230");
        Assert.Equal(1, Count<BubbleFly>());
        Run("wait 260");
        Assert.Equal(0, Count<BubbleFly>());
        StartPlay();
        bubble = Program.AddBubble();
        Run("wait 1");
        // Outside a boost a bubble slows the bird: speed 1, the slow buff and no score, with speed
        // 2 again a second later.
        Touch(bubble, Program.bird);
        Run("wait 1");
        Assert.Equal(1, Manager.speed);
        Assert.Equal("slow", Sprite(Bird.buffImage));
        Assert.Equal("0", Text(Manager.scoreText));
        Run("wait 60");
        Assert.Equal(2, Manager.speed);
        Assert.Equal(0, Count<BubbleFly>());
    }

    [Fact]
    public void ABubbleScoresDuringABoostAndFlamesPopBubbles()
    {
        StartPlay();
        // With a boost running, the bubble must add a point and no slow time instead.
        Bird.superSpeedTime = 5;
        GameObject bubble = Program.AddBubble();
        Run("wait 1");
        Touch(bubble, Program.bird);
        Assert.Equal(1, Manager.score);
        Assert.Equal(0, Bird.slowTime);
        GameObject flame = Program.AddFlame();
        bubble = Program.AddBubble();
        Run("wait 1");
        // A bubble touching a flame must be marked to die.
        Touch(bubble, flame);
        Assert.True(bubble.GetComponent<BubbleFly>().bubbleDie);
    }

    [Fact]
    public void TheBurningEffectRemovesItselfNearTheEndOfItsAnimation()
    {
        // The burning effect must still be present after 55 frames and gone by 60, one second of
        // its animation.
        Run("wait 55");
        Assert.Contains(Program.burningEffect, Engine.objects);
        Run("wait 5");
        Assert.DoesNotContain(Program.burningEffect, Engine.objects);
    }

    [Fact]
    public void DeathFadesAndStopsTheBirdAndOffersTheMenuAfterTwoSeconds()
    {
        StartPlay();
        // Two seconds of play before dying must give a score of 1, which also becomes the best.
        Run("wait 120");
        Die();
        Assert.Equal(0, Body(Program.bird).velocity.y);
        Assert.Equal(0, Body(Program.aim).gravityScale);
        Assert.Equal(Text(Manager.scoreText), Text(GameMenu._instance.heightText));
        Assert.Equal("1", Text(GameMenu._instance.bestText));
        // The menu stays hidden right after death and offers restart two seconds later, by which
        // time the bird has faded out.
        Assert.Equal("menu=hidden", Menu());
        Run("wait 120");
        Assert.Equal("menu=restart", Menu());
        Assert.True(Alpha(Program.bird) <= 0);
    }

    [Fact]
    public void RevivalPaysTheWingsAndPutsTheBirdBack()
    {
        StartPlay();
        // Five wings are exactly the first revival's cost, shown as X5. Paying leaves X 0, puts
        // the bird back at x -7 with a three-quarter bar and keeps the score of 7.
        Bird.wingCurrentNum = 5;
        Manager.score = 7;
        Die();
        Run("wait 120");
        Assert.Equal("menu=revive/X5", Menu());
        Run("revive");
        Assert.Equal("menu=hidden", Menu());
        Assert.Equal(GameManager.GAMESTATE_MENU, Manager.GameState);
        Assert.Equal("X 0", Text(Bird.wingText));
        Assert.Equal(-7, Program.bird.transform.position.x);
        Assert.Equal(0.75f, Bird.hpScrollbar.size);
        Assert.Equal(7, Manager.score);
        Run("click");
        Assert.Equal(GameManager.GAMESTATE_PLAYING, Manager.GameState);
    }

    [Fact]
    public void RevivalCostsRiseAndAreRefusedWhileTheWingsFallShort()
    {
        StartPlay();
        Bird.wingCurrentNum = 49;
        // The costs rise 5, 15, 25: 49 wings pay all three and leave 4, too few for a fourth
        // revival, so that revive is refused and the game stays in ChoicePAUSE.
        foreach (string cost in new[] { "5", "15", "25" })
        {
            Die();
            Run("wait 125");
            Assert.Equal("menu=revive/X" + cost, Menu());
            Run("revive", "click");
        }
        Die();
        Run("wait 125", "revive");
        Assert.Equal("menu=restart", Menu());
        Assert.Equal(GameManager.GAMESTATE_ChoicePAUSE, Manager.GameState);
        Assert.Equal(4, Bird.wingCurrentNum);
    }

    [Fact]
    public void PauseStopsTimeAndReturnsToPlay()
    {
        int ads = Advertisement.requests;
        StartPlay();
        // Thirty paused frames must leave health untouched with the button showing resume.
        // Unpausing must restore play, time scale 1 and two more ad requests.
        Run("pause", "wait 30");
        Assert.Equal(GameManager.GAMESTATE_PAUSE, Manager.GameState);
        Assert.Equal("resume", Sprite(Manager.stopButton));
        Assert.Equal(1, Bird.hpScrollbar.size);
        Run("pause");
        Assert.Equal(GameManager.GAMESTATE_PLAYING, Manager.GameState);
        Assert.Equal("pause", Sprite(Manager.stopButton));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(ads + 2, Advertisement.requests);
    }

    [Fact]
    public void PauseFromTheMenuReturnsToTheMenu()
    {
        // Pausing twice from the menu must return to the menu, not start play.
        Run("pause", "pause");
        Assert.Equal(GameManager.GAMESTATE_MENU, Manager.GameState);
    }

    [Fact]
    public void MusicSwitchesOffAndOn()
    {
        Run("music");
        Assert.False(Program.sound.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("musicOff", Sprite(Manager.musicButton));
        Run("music");
        Assert.True(Program.sound.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("musicOn", Sprite(Manager.musicButton));
    }

    [Fact]
    public void RestartBuildsSceneOneAnew()
    {
        int ads = Advertisement.requests;
        StartPlay();
        GameManager old = Manager;
        // The restart takes effect after the next frame and loads a fresh scene 1 with a new
        // manager. The first page is kept, not duplicated, so exactly one remains.
        Run("pause", "restart", "wait 1");
        Assert.NotSame(old, Manager);
        Assert.Equal(GameManager.GAMESTATE_MENU, Manager.GameState);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(ads + 2, Advertisement.requests);
        Assert.Single(Engine.objects, o => o.GetComponent<GameFirstPage>() != null);
    }

    [Fact]
    public void AfterDeathOnlyTheMenusRestartWorks()
    {
        StartPlay();
        Die();
        GameManager old = Manager;
        // After death, pause, music and restart must change nothing: the manager, time scale and
        // music stay as they were until restart2.
        Run("pause", "music", "restart", "wait 1");
        Assert.Same(old, Manager);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Program.sound.GetComponent<AudioSource>().isPlaying);
        Run("restart2", "wait 1");
        Assert.NotSame(old, Manager);
    }

    [Fact]
    public void AFlameACatchOrABubbleAfterDeathChangesNothing()
    {
        StartPlay();
        Die();
        // After death a catch, a flame and a bubble must leave wings, boost time and slow time at
        // 0.
        GameObject flame = Program.AddFlame(), bubble = Program.AddBubble();
        Run("wait 1");
        Touch(Program.aim, Program.bird);
        Touch(flame, Program.bird);
        Touch(bubble, Program.bird);
        Assert.Equal(0, Bird.wingCurrentNum);
        Assert.Equal(0, Bird.superSpeedTime);
        Assert.Equal(0, Bird.slowTime);
    }

    [Fact]
    public void TheBestScoreOutlivesARestartAndAWorseRun()
    {
        StartPlay();
        // A score of 9 becomes the best. The later run scoring 0 keeps best at 9, because
        // PlayerPrefs outlives scene loads and is cleared only by Program.Start.
        Manager.score = 9;
        Die();
        Run("restart2", "wait 1");
        StartPlay();
        Die();
        Assert.Equal("0", Text(GameMenu._instance.heightText));
        Assert.Equal("9", Text(GameMenu._instance.bestText));
    }

    [Fact]
    public void EndHidesTheInterfaceAndLoadsSceneTwo()
    {
        // End must hide the UI at once; the scene is still 1 after 10 frames and must be 2 after
        // 75 frames, 1.25 seconds.
        Run("end", "wait 10");
        Assert.False(Program.ui.activeSelf);
        Assert.Equal(1, Engine.scene);
        Run("wait 65");
        Assert.Equal(2, Engine.scene);
    }

    [Fact]
    public void EscapeTwiceQuits()
    {
        // "escape 3" is one frame with Escape down and two without, which must not quit; a second
        // Escape must.
        Run("escape 3");
        Assert.False(Program.quit);
        Run("escape");
        Assert.True(Program.quit);
    }
}
