/*
 * Drives the level through typed input lines, as Level.Main does, and checks the printed output of
 * each line: the status plus the [audio], [anim], [vfx] and [impulse] lines. xUnit creates a new
 * Jobs for each fact, so the constructor resets the shared static time, quit and mouse state,
 * captures the console and plays one frame, which builds scene 0. Steps within a fact chain, so
 * positions and timers carry from one step to the next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs
{
    readonly StringWriter output = new();

    public Jobs()
    {
        Console.SetOut(output);
        (Engine.quit, Time.time, Time.fixedTime, Time.timeScale, Time.fixedDeltaTime, Input.mousePosition) = (false, 0, 0, 1, 0.02f, Vector3.zero);
        Level.Load();
        Level.Play("1");
    }

    static GameObject Find(string tag) => GameObject.FindGameObjectWithTag(tag);

    // "<input line> | <text> | ...": the line's output, status included, holds each text but those marked "!".
    void Play(params string[] steps)
    {
        foreach (var step in steps.Select(s => s.Split(" | ")))
        {
            output.GetStringBuilder().Clear();
            Level.Play(step[0]);
            Console.WriteLine(Level.Status());
            foreach (var text in step.Skip(1))
                Assert.True(text.StartsWith('!') != output.ToString().Contains(text.TrimStart('!')), text + " in " + output);
        }
    }

    /// <summary>
    /// 60 frames at speed 5 take the player to z 5, inside the turret's range, with the mouse on
    /// the ground point (0, 0, 10).
    /// </summary>
    const string IntoRange = "60 W mouse 0 10";

    // Turns the turret's second and third bullets back into it.
    static readonly string[] ReflectTwice = { IntoRange, "50", "1 Mouse0", "58", "1 Mouse0", "30 | [anim] Death" };

    [Fact]
    public void WalkMovesWithFootstepsAndAnimation()
    {
        // 36 frames of W give 36 / 60 × 5 = 3.00. With a 0.5 s interval, a step sounds on the
        // first frame, none in the next 25 (under 0.5 s), and another within 10 more.
        Play("1 W mouse 0 10 | [audio] Step", "25 W | ![audio] Step", "10 W | [audio] Step | player=0.00,3.00");
        Assert.True(Find("Player").GetComponent<Animator>().GetFloat("VelocityZ") > 0.9f);
    }

    /// <summary>
    /// The ground point (-3, 0, 4) lies 5 units from the player at the origin, so the facing is
    /// (-3/5, 4/5).
    /// </summary>
    [Fact]
    public void AimFacesThePointUnderTheMouse() => Play("mouse -3 4 | facing=-0.60,0.80");

    /// <summary>
    /// The second Shift comes 21 frames (0.35 s) after the first, within dashRate 1 s, so x stays
    /// at 2.x.
    /// </summary>
    [Fact]
    public void DashThrowsThePlayerStopsAndWaitsForDashRate() => Play("1 D Shift", "20 | player=2.", "1 D Shift", "20 | player=2.");

    [Fact]
    public void SlowMotionSlowsTimeForItsDurationAndWaitsForItsCooldown()
    {
        var music = Camera.main.GetComponent<AudioSource>();
        Play("1 Space | [audio] SlowMotion", "110 | timeScale=0.30");
        Assert.Equal(0.5f, music.pitch);
        Play("20 | timeScale=1.00", "1 Space | timeScale=1.00");
        Assert.Equal(1, music.pitch);
    }

    [Fact]
    public void SwordSlashesAndRaisesTheReflectorForHalfTheAttackRate()
    {
        Play("1 Mouse0 | [vfx] Player | [audio] Sword", "10 Mouse0 | ![vfx]");
        Assert.NotNull(Find("Reflector"));
        Play("10");
        Assert.Null(Find("Reflector"));
        // 102 frames of W put the player at z 8.5, beside the body at z 10. Two slashes 31 frames
        // apart, beyond attackRate, spend its maxHealth 2 at damage 1 each.
        Play("102 W mouse 0 10", "1 Mouse0", "30", "3 Mouse0 | [anim] Death");
    }

    [Fact]
    public void TurretInRangeTurnsToThePlayerAndFiresEveryFireRate()
    {
        Play(IntoRange + " | [anim] isFiring | [audio] Fire | bullets=1", "60 | [audio] Fire");
        Assert.Equal(-1, Find("Enemy").transform.forward.z, 2);
    }

    [Fact]
    public void BulletHurtsThePlayerAndAReflectedOneTurnsBackIntoTheTurret() =>
        Play(IntoRange, "30 | [audio] Hurt | bullets=0", "20", "1 Mouse0", "30 | [impulse] Bullet | [audio] Reflect | ![audio] Hurt | bullets=0");

    [Fact]
    public void EnemyAtZeroHealthLosesItsColliderPlaysDeathAndGoesTwoSecondsLater()
    {
        Play(ReflectTwice);
        Assert.False(Find("Enemy").GetComponent<BoxCollider>().enabled);
        Play("90 S | enemies=1", "60 | enemies=0");
    }

    [Fact]
    public void ThreeHitsKillThePlayer() =>
        Play(IntoRange, "30 | [impulse] Player | dead=False", "120 | [audio] Hurt | [audio] Death | dead=True");

    [Fact]
    public void GameOverStopsTheGameAndRetryLoadsItAfresh()
    {
        Play(IntoRange, "150 | gameOver=True", "120 S Mouse0 | player=0.00,5.00 | ![vfx] | ![audio] Fire");
        Assert.True(Level.gameOverScreen.activeSelf && Level.gameOverScreen.GetComponent<CanvasGroup>().alpha >= 1);
        Play("retry | player=0.00,0.00 | dead=False paused=False gameOver=False");
        Assert.False(Level.gameOverScreen.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndPlayUntilEscapeOrResumeAndQuitEnds()
    {
        Play("1 Space", "1 Escape | [audio] Pause | paused=True gameOver=False timeScale=0.00", "30 W Mouse0 mouse 5 0 | player=0.00,0.00 facing=0.00,1.00 | ![vfx]");
        Assert.True(Level.pauseScreen.activeSelf);
        // Escape is a press on the first frame only, so "130 Escape" pauses at once and the
        // remaining frames run at timeScale 0.
        Play("1 Escape | paused=False gameOver=False timeScale=0.30", "130 Escape | timeScale=0.00", "resume | paused=False gameOver=False timeScale=0.30", "120 | timeScale=1.00");
        Assert.False(Level.pauseScreen.activeSelf);
        // After quit, Engine.quit stops every further frame, so W no longer moves the player.
        Play("quit", "60 W | player=0.00,0.00");
    }

    [Fact]
    public void ExitShowsTheEndMenuOnlyOnceEveryEnemyIsDead()
    {
        // 80 frames of S take the player to z -6.67, inside the exit, while the turret lives; 80
        // frames of W bring it back to z 0.
        Play("80 S | There alive enemies | gameOver=False", "80 W");
        Play(ReflectTwice);
        Play("30 S", "90", "150 S | !There alive enemies | gameOver=True");
    }

    [Fact]
    public void SoundScriptsWithNoClipsStaySilent()
    {
        Engine.Set(Find("Player").GetComponent<SwordSF>(), "attackSounds", new AudioClip[0]);
        Engine.Set(Find("Player").GetComponent<ReflectorSFXScript>(), "reflectSounds", new AudioClip[0]);
        Play("60 W Mouse0 mouse 0 10 | [vfx] Player | ![audio] Sword", "30 | [audio] Hurt | ![audio] Reflect");
    }

    // A slash leaves the turret one hit from death; its bullets then cross it to the player inside.
    [Fact]
    public void BulletNotReflectedPassesAnEnemyUnharmed() => Play("102 W mouse 0 10", "1 Mouse0", "18 W", "200 | [audio] Death | ![anim] Death");
}
