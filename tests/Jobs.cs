using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test loads the example's level and plays it with the example's input lines.
public class Jobs
{
    readonly StringWriter output = new StringWriter();

    public Jobs()
    {
        Console.SetOut(output);
        Engine.quit = false;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Input.mousePosition = Vector3.zero;
        Level.Load();
        Level.Play("1");
    }

    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
    int Heard(string start) => output.ToString().Split('\n').Count(l => l.StartsWith(start));

    static void Play(params string[] lines) => Array.ForEach(lines, Level.Play);

    // Walks into the turret's range, where its first bullet hits the player.
    static void WalkIntoRange() => Play("60 W mouse 0 10", "30");

    // Reflects the turret's second and third bullets back into it.
    static void ReflectTwice() => Play("60 W mouse 0 10", "50", "1 Mouse0", "58", "1 Mouse0", "30");

    [Fact]
    public void WalkMovesAtSpeedWithFootstepsAndAnimation()
    {
        Play("60 W mouse 0 10");
        Assert.Equal(5, Player.transform.position.z, 2);
        Assert.Equal(2, Heard("[audio] Step"));
        Assert.True(Player.GetComponent<Animator>().GetFloat("VelocityZ") > 0.9f);
        Play("30 D");
        Assert.Equal(2.5f, Player.transform.position.x, 2);
        Assert.True(Player.GetComponent<Animator>().GetFloat("VelocityX") > 0.5f);
    }

    [Fact]
    public void AimFacesThePointUnderTheMouse()
    {
        Play("1 mouse -3 4");
        Assert.Equal(-0.6f, Player.transform.forward.x, 2);
        Assert.Equal(0.8f, Player.transform.forward.z, 2);
    }

    [Fact]
    public void DashThrowsThePlayerThenStops()
    {
        Play("1 D Shift", "20");
        Assert.InRange(Player.transform.position.x, 1.9f, 2.5f);
        Assert.Equal(Vector3.zero, Player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void SlowMotionSlowsTimeForItsDurationThenRestores()
    {
        var music = Camera.main.GetComponent<AudioSource>();
        Play("1 Space");
        Assert.Equal(1, Heard("[audio] SlowMotion"));
        Assert.Equal(0.3f, Time.timeScale);
        Assert.Equal(0.5f, music.pitch);
        Play("110");
        Assert.Equal(0.3f, Time.timeScale);
        Play("20");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, music.pitch);
    }

    [Fact]
    public void SwordSlashesAndRaisesTheReflectorForHalfTheAttackRate()
    {
        Play("1 Mouse0");
        Assert.Equal(1, Heard("[vfx] Slash"));
        Assert.Equal(1, Heard("[audio] Sword"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("Reflector"));
        Play("20");
        Assert.Null(GameObject.FindGameObjectWithTag("Reflector"));
    }

    [Fact]
    public void TurretInRangeTurnsToThePlayerAndFiresEveryFireRate()
    {
        Play("60 W mouse 0 10");
        Assert.Equal(1, Heard("[anim] isFiring"));
        Assert.Equal(1, Heard("[audio] Fire"));
        Assert.Equal(1, Count("Bullet"));
        Assert.Equal(-1, GameObject.FindGameObjectWithTag("Enemy").transform.forward.z, 2);
        Play("60");
        Assert.Equal(2, Heard("[audio] Fire"));
    }

    [Fact]
    public void BulletHurtsThePlayerAndGoesAndAReflectedOneFliesBackIntoTheTurret()
    {
        WalkIntoRange();
        Assert.Equal(1, Heard("[audio] Hurt"));
        Assert.Equal(0, Count("Bullet"));
        Play("20", "1 Mouse0", "30");
        Assert.Equal(1, Heard("[impulse] Bullet"));
        Assert.Equal(1, Heard("[audio] Hurt"));
        Assert.Equal(0, Count("Bullet"));
    }

    [Fact]
    public void EnemyAtZeroHealthLosesItsColliderPlaysDeathAndGoesTwoSecondsLater()
    {
        ReflectTwice();
        Assert.Equal(1, Heard("[anim] Death"));
        Assert.False(GameObject.FindGameObjectWithTag("Enemy").GetComponent<BoxCollider>().enabled);
        Play("30 S", "60");
        Assert.Equal(1, Count("Enemy"));
        Play("60");
        Assert.Equal(0, Count("Enemy"));
    }

    [Fact]
    public void ThreeHitsKillThePlayer()
    {
        WalkIntoRange();
        Assert.Equal(1, Heard("[impulse] Player"));
        Assert.False(Player.GetComponent<PlayerHealth>().isDead);
        Play("120");
        Assert.Equal(3, Heard("[audio] Hurt"));
        Assert.True(Player.GetComponent<PlayerHealth>().isDead);
        Assert.Equal(1, Heard("[audio] Death"));
    }

    [Fact]
    public void GameOverStopsTheGameAndRetryLoadsItAfresh()
    {
        WalkIntoRange();
        Play("120");
        Assert.True(GameOverMenu.isGameOver);
        Assert.True(Level.gameOverScreen.activeSelf);
        Assert.False(Player.GetComponent<PlayerMovement>().enabled);
        Assert.False(Player.GetComponent<PlayerAttack>().enabled);
        int fired = Heard("[audio] Fire");
        Play("120 S");
        Assert.Equal(fired, Heard("[audio] Fire"));
        Assert.True(Level.gameOverScreen.GetComponent<CanvasGroup>().alpha >= 1);
        Play("retry");
        Assert.False(GameOverMenu.isGameOver);
        Assert.False(Level.gameOverScreen.activeSelf);
        Assert.False(Player.GetComponent<PlayerHealth>().isDead);
        Assert.Equal(0, Player.transform.position.z);
    }

    [Fact]
    public void PauseStopsTimeAndPlayUntilEscapeOrResume()
    {
        Play("1 Space", "1 Escape");
        Assert.True(PauseMenuScript.isPaused);
        Assert.True(Level.pauseScreen.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, Heard("[audio] Pause"));
        Play("30 W Mouse0 mouse 5 0");
        Assert.Equal(Vector3.zero, Player.transform.position - new Vector3(0, 1, 0));
        Assert.Equal(1, Player.transform.forward.z);
        Assert.Equal(0, Heard("[vfx]"));
        Play("1 Escape");
        Assert.False(PauseMenuScript.isPaused);
        Assert.Equal(0.3f, Time.timeScale);
        Play("1 Escape", "resume");
        Assert.False(Level.pauseScreen.activeSelf);
        Assert.Equal(0.3f, Time.timeScale);
        Play("quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ExitShowsTheEndMenuOnlyOnceEveryEnemyIsDead()
    {
        Play("80 S");
        Assert.True(Heard("There alive enemies") > 0);
        Assert.False(GameOverMenu.isGameOver);
        Play("80 W");
        ReflectTwice();
        Play("30 S", "90", "150 S");
        Assert.True(GameOverMenu.isGameOver);
        Assert.True(Level.gameOverScreen.activeSelf);
    }

    [Fact]
    public void DashSlowMotionAndAttackWaitForTheirCooldowns()
    {
        Play("1 D Shift", "20", "1 D Shift", "20");
        Assert.InRange(Player.transform.position.x, 1.9f, 2.5f);
        Play("1 Space", "130", "1 Space");
        Assert.Equal(1, Time.timeScale);
        Play("1 Mouse0", "10", "1 Mouse0");
        Assert.Equal(1, Heard("[vfx] Slash"));
    }

    [Fact]
    public void SoundScriptsWithNoClipsStaySilent()
    {
        Engine.Set(Player.GetComponent<SwordSF>(), "attackSounds", new AudioClip[0]);
        Engine.Set(Player.GetComponent<ReflectorSFXScript>(), "reflectSounds", new AudioClip[0]);
        WalkIntoRange();
        Play("1 Mouse0");
        Assert.Equal(1, Heard("[vfx] Slash"));
        Assert.Equal(0, Heard("[audio] Sword") + Heard("[audio] Reflect"));
    }

    [Fact]
    public void BulletNotReflectedPassesAnEnemyUnharmed()
    {
        Play("102 W mouse 0 10", "1 Mouse0", "18 W", "200");
        Assert.Equal(1, Heard("[audio] Death"));
        Assert.Equal(0, Heard("[anim] Death"));
    }
}
