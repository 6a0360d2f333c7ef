// The host's part: builds the level as scene 0 and plays typed input, a line at a time, printing a status line after each.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;
using static System.FormattableString;

public static class Level
{
    public static GameOverMenu gameOver;
    public static PauseMenuScript pause;
    public static GameObject gameOverScreen, pauseScreen;

    public static void Main()
    {
        Load();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Status());
        }
    }

    public static void Load()
    {
        Engine.scenes[0] = Build;
        SceneManager.LoadScene(0);
    }

    // "<frames> [W] [A] [S] [D] [Shift] [Space] [Mouse0] [Escape] [mouse <x> <y>]", or a click: retry, resume, quit.
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "retry":
                gameOver.Retry();
                break;
            case "resume":
                pause.ResumeGame();
                break;
            case "quit":
                pause.QuitGame();
                break;
            default:
                frames = int.Parse(words[0]);
                break;
        }
        Input.axes["Vertical"] = (words.Contains("W") ? 1 : 0) - (words.Contains("S") ? 1 : 0);
        Input.axes["Horizontal"] = (words.Contains("D") ? 1 : 0) - (words.Contains("A") ? 1 : 0);
        foreach (var key in Enum.GetValues<KeyCode>().Where(k => words.Contains(k == KeyCode.LeftShift ? "Shift" : k.ToString())))
        {
            Input.down.Add(key);
        }
        int mouse = words.IndexOf("mouse");
        if (mouse >= 0)
        {
            Input.mousePosition = new Vector3(float.Parse(words[mouse + 1]), float.Parse(words[mouse + 2]), 0);
        }
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Step();
        }
    }

    public static string Status()
    {
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        return Invariant($"t={Time.time:F2} player={player.position.x:F2},{player.position.z:F2} facing={player.forward.x:F2},{player.forward.z:F2} dead={player.GetComponent<PlayerHealth>().isDead} paused={PauseMenuScript.isPaused} gameOver={GameOverMenu.isGameOver} timeScale={Time.timeScale:F2} enemies={GameObject.FindGameObjectsWithTag("Enemy").Length} bullets={GameObject.FindGameObjectsWithTag("Bullet").Length}");
    }

    static void Build()
    {
        Engine.layers[8] = "Environment";
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40)).layer = 8;
        Box("Wall", new Vector3(0, 2, 20), new Vector3(40, 4, 1)).layer = 8;
        var camera = Make("Camera", new Vector3(0, 20, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var player = Box("Player", new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        var reflector = Box("Reflector", new Vector3(0, 0, 1), new Vector3(2, 2, 1), true, player.transform);
        reflector.tag = "Reflector";
        reflector.SetActive(false);
        var postProcessing = Make("PostProcessing", Vector3.zero);
        postProcessing.SetActive(false);
        var movement = player.AddComponent<PlayerMovement>();
        var attack = player.AddComponent<PlayerAttack>();
        var health = Engine.Set(player.AddComponent<PlayerHealth>(), "maxHealth", 3f, "impulseSource", player.AddComponent<CinemachineImpulseSource>(),
            "hurtSound", Sound(player, "Hurt"), "deathSound", Sound(player, "Death"));
        var slowMotion = Engine.Set(player.AddComponent<SlowMotion>(), "slowdownForce", 0.3f, "slowdownDuration", 2f, "postProcessing", postProcessing,
            "slowMotionEffect", Sound(player, "SlowMotion"), "BGMusic", Sound(camera, "Music"));
        var footsteps = Engine.Set(player.AddComponent<FootstepsScript>(), "footstepSounds", Clips("Step1", "Step2"), "footstepInterval", 0.5f, "playerMovement", movement);
        Engine.Set(movement, "movementSpeed", 5f, "dashForce", 20f, "dashRate", 1f, "maxSpeed", 20f, "slowMotionCD", 5f,
            "environmentLayer", new LayerMask { value = 1 << 8 }, "slowMotion", slowMotion, "footsteps", footsteps);
        Engine.Set(attack, "attackRate", 0.5f, "attackDamage", 1, "reflector", reflector,
            "slashEffect", Make("Slash", Vector3.zero, player.transform).AddComponent<VisualEffect>(),
            "attackSF", Engine.Set(player.AddComponent<SwordSF>(), "attackSounds", Clips("Sword1", "Sword2"), "audioSource", player.AddComponent<AudioSource>()),
            "reflectorSFX", Engine.Set(player.AddComponent<ReflectorSFXScript>(), "reflectSounds", Clips("Reflect1", "Reflect2"), "audioSource", player.AddComponent<AudioSource>()));

        var bullet = Box("Bullet", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), true);
        bullet.tag = "Bullet";
        bullet.AddComponent<CinemachineImpulseSource>();
        Engine.Set(bullet.AddComponent<BulletBehavior>(), "bulletSpeedForce", 10f, "bulletDamage", 1, "rb", bullet.AddComponent<Rigidbody>());
        Engine.Prefab(bullet);
        var turret = Box("Turret", new Vector3(0, 1, 10), new Vector3(12, 2, 12), true);
        Engine.Set(turret.AddComponent<Firing>(), "fireRate", 1f, "fireSFX", Sound(turret, "Fire"), "bulletObj", bullet,
            "bulletSpawn", Make("BulletSpawn", new Vector3(0, 0, 1), turret.transform).transform, "anim", turret.AddComponent<Animator>());
        var body = Box("Body", Vector3.zero, new Vector3(1, 2, 1), false, turret.transform);
        body.tag = "Enemy";
        Engine.Set(body.AddComponent<EnemyHealth>(), "maxHealth", 2f, "Enemy", turret);

        var ui = Make("UI", Vector3.zero);
        gameOverScreen = Make("GameOverMenu", Vector3.zero, ui.transform);
        pauseScreen = Make("PauseMenu", Vector3.zero, ui.transform);
        gameOver = Engine.Set(ui.AddComponent<GameOverMenu>(), "gameOverM", gameOverScreen, "gameOverSound", Sound(ui, "GameOver"),
            "gameOverFade", gameOverScreen.AddComponent<CanvasGroup>(), "playerHealth", health,
            "disableScripts", Engine.Set(ui.AddComponent<DisableScriptsScript>(), "components", new List<MonoBehaviour> { movement, attack }));
        pause = Engine.Set(ui.AddComponent<PauseMenuScript>(), "pauseM", pauseScreen, "pauseMenuSound", Sound(ui, "Pause"));
        Engine.Set(Box("Exit", new Vector3(0, 1, -6), new Vector3(2, 2, 2), true).AddComponent<LevelPassed>(), "gameOverMenu", gameOver);
    }

    static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = localPosition;
        return o;
    }

    static GameObject Box(string name, Vector3 localPosition, Vector3 size, bool isTrigger = false, Transform parent = null)
    {
        var o = Make(name, localPosition, parent);
        var box = o.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return o;
    }

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    static AudioSource Sound(GameObject o, string clip)
    {
        var source = o.AddComponent<AudioSource>();
        source.clip = Clips(clip)[0];
        return source;
    }
}
