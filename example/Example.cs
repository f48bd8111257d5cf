// The start: does the engine's part for the game's scripts, on the stand-in in stubs/UnityEngine. It
// builds the scenes in code, runs the frames and takes the typed commands that the README lists.
using System.Globalization;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// One skin object is shared by the menu and by every level's manager. The test output shows
    /// its style names labelling what is drawn, such as "label Timer" and "textarea
    /// StartScreenScore".
    /// </summary>
    static readonly GUISkin skin = new("Timer", "Stars", "StartScreenScore", "WinScreenScore");

    public static void Main()
    {
        Start();
        // Reading stops when standard input ends, because ReadLine then returns null, or once the
        // engine reports a quit. HasQuit is checked first, so no further line is read after a
        // quit.
        for (string line; !Engine.HasQuit && (line = Console.ReadLine()) != null;)
        {
            Do(line);
        }
    }

    public static void Start()
    {
        // Index 0 is the menu and indexes 1 to 3 are the levels. All three levels are built by the
        // same Level method, so only their scene names differ.
        Engine.Scenes = [("MainMenu", Menu), ("001", Level), ("002", Level), ("003", Level)];
        Application.LoadLevel(0);
        // The frames run and the drawn output is printed before any command is read, so the menu
        // shows at once.
        Run(2);
    }

    public static void Do(string line)
    {
        var words = line.Split(' ');
        // With no space, IndexOf returns -1, so rest becomes the whole line. For example, "click
        // New Game" gives words[0] = "click" and rest = "New Game", while a bare "show" gives rest
        // = "show".
        var rest = line[(line.IndexOf(' ') + 1)..];
        switch (words[0])
        {
            case "click":
                // A click stores the whole text after "click", spaces included, then runs two
                // frames and prints what was drawn, as at start.
                Engine.Pressed = rest;
                Run(2);
                break;
            case "run":
                // A missing count throws IndexOutOfRangeException, and a count that is not a
                // number throws FormatException.
                Run(int.Parse(words[1]));
                break;
            case "axis":
                // The value stays in Engine.Axes across later frames and commands until it is set
                // again or cleared. No frame runs here.
                Engine.Axes[words[1]] = Number(words[2]);
                break;
            case "put":
                // An unknown name makes Find return null, as the show case allows for, so this
                // line then throws NullReferenceException.
                Engine.Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                break;
            case "show":
                var shown = Engine.Find(rest);
                var renderer = shown?.GetComponent<MeshRenderer>();
                Console.WriteLine(shown == null ? rest + " is gone" : $"{rest} at {shown.transform.position} turned {shown.transform.eulerAngles}"
                    + (renderer == null ? "" : $" colour {renderer.material.color}"));
                break;
            default:
                // An empty line gives words[0] = "", so it also lands here.
                Console.WriteLine("commands: click TEXT, run N, axis NAME VALUE, put NAME X Y Z, show NAME");
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Run(int frames)
    {
        for (var i = 0; i < frames && !Engine.HasQuit; i++)
        {
            Engine.Frame();
        }
        // Drawn is printed once after all the frames, not after each one. If a quit stops the loop
        // early, it is still printed.
        Engine.Drawn.ForEach(Console.WriteLine);
    }

    static void Menu() => new GameObject("MainMenu").AddComponent<MainMenu>().skin = skin;

    // The same plain layout for each level: the ball at the origin, the stars and then the goal along
    // +x, and the enemy patrolling across +z.
    static void Level()
    {
        // The Stars parent object is given to the manager as starParrent, and the goal object is
        // passed on as well.
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        var stars = new GameObject("Stars");
        for (var i = 1; i <= 3; i++)
        {
            // The stars sit at x = 2, 4 and 6 (2 * i for i = 1 to 3) on the ball's path along +x.
            // They are triggers, so they do not block the ball.
            var star = Body("Star" + i, "Star", 2 * i, 0, true);
            star.transform.parent = stars.transform;
            star.AddComponent<Rotator>().rotateSpeed = 90;
        }
        var goal = Body("Goal", "Goal", 8, 0, true);
        // The goal is the only body with a MeshRenderer, so show prints its colour. The tests see
        // it grey at first and green once all the stars are in.
        goal.AddComponent<MeshRenderer>();
        manager.maxLevel = 3;
        manager.startTime = 30;
        manager.skin = skin;
        manager.defaultTimerColor = new Color(1, 1, 1);
        manager.warningTimerColor = new Color(1, 0, 0);
        manager.disabledGoalColor = new Color(0.5f, 0.5f, 0.5f);
        manager.enabledGoalColor = new Color(0, 1, 0);
        manager.starParrent = stars;
        manager.goal = goal;
        manager.startScreenText = "Collect the three stars, then roll into the goal before the time runs out.";

        // A prefab: kept out of the scene, so that only its copies run.
        var deathParticles = new GameObject("DeathParticles");
        // The GameObject constructor adds every new object to Engine.Objects. Removing it here is
        // what keeps the prefab out of the scene, while each Instantiate copy is a new GameObject
        // and so is added.
        Engine.Objects.Remove(deathParticles);
        deathParticles.AddComponent<Destroy>().lifetime = 1;

        var player = Body("Player", "Player", 0, 0, false);
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        var controller = player.AddComponent<PlayerController>();
        controller.manager = manager;
        controller.moveSpeed = 10;
        controller.deathParticles = deathParticles;
        // AudioSource.Play prints "sound: " followed by the clip's name, which is how the tests
        // detect each sound.
        controller.audioClip = [new AudioClip { name = "star" }, new AudioClip { name = "goal" }, new AudioClip { name = "death" }];

        // The enemy is built at x = 0 between patrol points at x = -2 and x = 2, all at z = 4. It
        // is a solid body, not a trigger.
        var patrol = Body("Enemy", "Enemy", 0, 4, false).AddComponent<Patrol>();
        patrol.moveSpeed = 2;
        // Patrol points get no tag and no collider.
        patrol.patrolPoints = [Place("PatrolPoint1", -2, 4).transform, Place("PatrolPoint2", 2, 4).transform];
    }

    static GameObject Place(string name, float x, float z)
    {
        var placed = new GameObject(name);
        // y = 0.5 equals the default Collider radius, so the sphere's bottom touches y = 0.
        placed.transform.position = new Vector3(x, 0.5f, z);
        return placed;
    }

    static GameObject Body(string name, string tag, float x, float z, bool isTrigger)
    {
        var body = Place(name, x, z);
        body.tag = tag;
        // isTrigger is true for the stars and the goal, and false for the ball and the enemy.
        body.AddComponent<Collider>().isTrigger = isTrigger;
        return body;
    }
}
