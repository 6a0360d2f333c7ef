// The host's part: builds the level as scene 0 and plays typed input (see README).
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
    /// <summary>
    /// Build reassigns these on every run, so after a scene reload they point at the new scene's
    /// menus. They stay null until the first Engine.Step after Load has built the scene.
    /// </summary>
    public static GameOverMenu gameOver;
    public static PauseMenuScript pause;
    public static GameObject gameOverScreen, pauseScreen;

    public static void Main()
    {
        Load();
        // Stops at end of input or once Engine.quit is set, as the quit command does; each line
        // plays all its frames before its status is printed.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            Play(line);
            Console.WriteLine(Status());
        }
    }

    public static void Load()
    {
        Engine.scenes[0] = Build;
        // This only marks scene 0 as pending; Build runs at the start of the next Engine.Step, so
        // nothing exists until at least one frame has been played.
        SceneManager.LoadScene(0);
    }

    public static void Play(string line)
    {
        // The appended "1" keeps words[0] defined for an empty line and makes such a line one
        // frame: "" gives ["1"], while "60 W mouse 0 10" gives 60 frames with W held and the mouse
        // at (0, 10).
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("1").ToList();
        int Held(string key) => words.Contains(key) ? 1 : 0;
        // Menu commands run before any frame is stepped, and their line still steps one frame
        // because words[0] is not a number.
        if (words[0] == "retry")
            gameOver.Retry();
        else if (words[0] == "resume")
            pause.ResumeGame();
        else if (words[0] == "quit")
            pause.QuitGame();
        // Axes are recomputed for every line, so a key stays held for all frames of its own line
        // and no longer; W with S together gives 0.
        Input.axes["Vertical"] = Held("W") - Held("S");
        Input.axes["Horizontal"] = Held("D") - Held("A");
        // Keys are matched by their KeyCode name, except LeftShift, which is written "Shift".
        // Engine.Step clears Input.down after the first frame, so a listed key is a press on that
        // frame only.
        Input.down.UnionWith(Enum.GetValues<KeyCode>().Where(k => words.Contains(k == KeyCode.LeftShift ? "Shift" : k.ToString())));
        // The mouse position carries over from line to line until another "mouse x y" replaces it.
        int mouse = words.IndexOf("mouse");
        if (mouse >= 0)
            Input.mousePosition = new Vector3(float.Parse(words[mouse + 1]), float.Parse(words[mouse + 2]), 0);
        for (int i = int.TryParse(words[0], out int frames) ? frames : 1; i > 0 && !Engine.quit; i--)
            Engine.Step();
    }

    public static string Status()
    {
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        var (p, f) = (player.position, player.forward);
        int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
        // The invariant culture makes decimals always print with a point. Position and facing show
        // only x and z, the ground plane, and the counts include live tagged objects only.
        return Invariant($"t={Time.time:F2} player={p.x:F2},{p.z:F2} facing={f.x:F2},{f.z:F2} dead={player.GetComponent<PlayerHealth>().isDead} paused={PauseMenuScript.isPaused} gameOver={GameOverMenu.isGameOver} timeScale={Time.timeScale:F2} enemies={Count("Enemy")} bullets={Count("Bullet")}");
    }

    static void Build()
    {
        // Layer 8 holds just the ground and wall, which is what the movement's environmentLayer
        // mask 1 << 8 below selects.
        Engine.layers[8] = "Environment";
        // The ground spans y -1 to 0, so its top is the plane y 0.
        Make("Ground", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40)).layer = 8;
        Make("Wall", new Vector3(0, 2, 20), new Vector3(40, 4, 1)).layer = 8;
        // A mouse position (x, y) becomes a downward ray from (x, 20, y) that meets the ground top
        // at (x, 0, y); for example, mouse 0 10 gives (0, 0, 10).
        var camera = Make("Camera", new Vector3(0, 20, 0), tag: "MainCamera");
        camera.AddComponent<Camera>();

        var player = Make("Player", new Vector3(0, 1, 0), new Vector3(1, 2, 1), "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        // The reflector is a trigger child one unit ahead of the player and starts inactive.
        var reflector = Make("Reflector", new Vector3(0, 0, 1), new Vector3(2, 2, 1), "Reflector", true, player.transform);
        var postProcessing = Make("PostProcessing");
        reflector.SetActive(false);
        postProcessing.SetActive(false);
        var movement = player.AddComponent<PlayerMovement>();
        var attack = player.AddComponent<PlayerAttack>();
        var oneShots = player.AddComponent<AudioSource>();
        var health = Add<PlayerHealth>(player, "maxHealth", 3f, "impulseSource", player.AddComponent<CinemachineImpulseSource>(),
            "hurtSound", Sound(player, "Hurt"), "deathSound", Sound(player, "Death"));
        var slowMotion = Add<SlowMotion>(player, "slowdownForce", 0.3f, "slowdownDuration", 2f, "postProcessing", postProcessing,
            "slowMotionEffect", Sound(player, "SlowMotion"), "BGMusic", Sound(camera, "Music"));
        var footsteps = Add<FootstepsScript>(player, "footstepSounds", Clips("Step1", "Step2"), "footstepInterval", 0.5f, "playerMovement", movement);
        Engine.Set(movement, "movementSpeed", 5f, "dashForce", 20f, "dashRate", 1f, "maxSpeed", 20f, "slowMotionCD", 5f,
            "environmentLayer", new LayerMask(1 << 8), "slowMotion", slowMotion, "footsteps", footsteps);
        Engine.Set(attack, "attackRate", 0.5f, "attackDamage", 1, "reflector", reflector,
            "slashEffect", player.AddComponent<VisualEffect>(), "attackSF", Add<SwordSF>(player, "attackSounds", Clips("Sword1", "Sword2"), "audioSource", oneShots),
            "reflectorSFX", Add<ReflectorSFXScript>(player, "reflectSounds", Clips("Reflect1", "Reflect2"), "audioSource", oneShots));

        // Engine.Prefab takes the bullet and its children out of the scene, so only copies made by
        // Instantiate move, collide or are counted.
        var bullet = Make("Bullet", box: new Vector3(0.5f, 0.5f, 0.5f), tag: "Bullet", isTrigger: true);
        bullet.AddComponent<CinemachineImpulseSource>();
        Add<BulletBehavior>(bullet, "bulletSpeedForce", 10f, "bulletDamage", 1, "rb", bullet.AddComponent<Rigidbody>());
        Engine.Prefab(bullet);
        // The 12 by 12 trigger around (0, 1, 10) covers z 4 to 16. The player's box, half a unit
        // deep, first overlaps it once the player's z passes 3.5.
        var turret = Make("Turret", new Vector3(0, 1, 10), new Vector3(12, 2, 12), isTrigger: true);
        Add<Firing>(turret, "fireRate", 1f, "fireSFX", Sound(turret, "Fire"), "bulletObj", bullet,
            "bulletSpawn", Make("BulletSpawn", new Vector3(0, 0, 1), parent: turret.transform).transform, "anim", turret.AddComponent<Animator>());
        // The tagged Body is a solid box under the turret, and its EnemyHealth gets the turret
        // itself as Enemy.
        Add<EnemyHealth>(Make("Body", box: new Vector3(1, 2, 1), tag: "Enemy", parent: turret.transform), "maxHealth", 2f, "Enemy", turret);

        var ui = Make("UI");
        gameOverScreen = Make("GameOverMenu");
        pauseScreen = Make("PauseMenu");
        gameOver = Add<GameOverMenu>(ui, "gameOverM", gameOverScreen, "gameOverSound", Sound(ui, "GameOver"),
            "gameOverFade", gameOverScreen.AddComponent<CanvasGroup>(), "playerHealth", health,
            "disableScripts", Add<DisableScriptsScript>(ui, "components", new List<MonoBehaviour> { movement, attack }));
        pause = Add<PauseMenuScript>(ui, "pauseM", pauseScreen, "pauseMenuSound", Sound(ui, "Pause"));
        // The exit trigger covers z -7 to -5, behind the player's start.
        Add<LevelPassed>(Make("Exit", new Vector3(0, 1, -6), new Vector3(2, 2, 2), isTrigger: true), "gameOverMenu", gameOver);
    }

    static GameObject Make(string name, Vector3 localPosition = default, Vector3? box = null, string tag = "Untagged", bool isTrigger = false, Transform parent = null)
    {
        // The parent is set before localPosition, which is then read relative to that parent;
        // without a box no collider is added and isTrigger has no effect.
        var o = new GameObject(name) { tag = tag };
        (o.transform.parent, o.transform.localPosition) = (parent, localPosition);
        if (box != null)
            Add<BoxCollider>(o, "size", box.Value, "isTrigger", isTrigger);
        return o;
    }

    /// <summary>
    /// Fields are set by reflection as name-value pairs, private ones included. A name that matches
    /// no field of T makes GetField return null and SetValue throw, so the names must match the
    /// component's fields exactly.
    /// </summary>
    static T Add<T>(GameObject o, params object[] fields) where T : Component, new() => Engine.Set(o.AddComponent<T>(), fields);

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    /// <summary>
    /// Each call adds another AudioSource, so one object can carry several, each with its own clip.
    /// </summary>
    static AudioSource Sound(GameObject o, string clip) => Add<AudioSource>(o, "clip", Clips(clip)[0]);
}
