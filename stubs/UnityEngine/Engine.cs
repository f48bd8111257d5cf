// A plain stand-in of the Unity engine, so that the game's scripts run here: the frame and the scene
// list, time, input, the screen, saved settings and the GUI calls, which keep what they draw as text.
namespace UnityEngine
{
    // The engine's own part, which the start drives: it registers the scenes, presses buttons, holds
    // axes and runs frames of 0.02 s of game time at time scale 1.
    public static class Engine
    {
        public static List<(string name, Action build)> Scenes = new();
        public static readonly List<GameObject> Objects = new();
        public static readonly Dictionary<string, float> Axes = new();
        public static readonly List<string> Drawn = new();
        public static string Pressed;
        public static bool HasQuit;
        internal static double GameTime;
        internal static object PendingLoad;
        internal static readonly List<(Object target, double due)> Destroys = new();
        static readonly HashSet<(GameObject body, Collider other)> touching = new();

        public static GameObject Find(string name) => Objects.FirstOrDefault(o => o.name == name);

        public static void Frame()
        {
            var behaviours = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame in this stub, unlike Unity, which may
                // run it several times or not at all in one frame.
                behaviours.ForEach(b => b.Call("FixedUpdate"));
                Step();
            }
            behaviours.ForEach(b => b.Call("Update"));
            Drawn.Clear();
            behaviours.ForEach(b => b.Call("OnGUI"));
            Pressed = null;
            GameTime += Time.deltaTime;
            foreach (var due in Destroys.Where(d => d.due <= GameTime).ToList())
            {
                Destroys.Remove(due);
                // Only GameObjects leave the scene in this stub; a destroyed component stays on
                // its object, unlike Unity, which removes it.
                Objects.Remove(due.target as GameObject);
            }
            if (PendingLoad != null)
            {
                Load();
            }
        }

        // Moves each Rigidbody by its velocity; its behaviours hear once of each collider that it comes to touch.
        static void Step()
        {
            foreach (var body in Objects.Where(o => o.GetComponent<Rigidbody>() != null).ToList())
            {
                body.transform.position += body.GetComponent<Rigidbody>().velocity * Time.deltaTime;
                var own = body.GetComponent<Collider>();
                foreach (var other in Objects.Select(o => o.GetComponent<Collider>()).Where(c => c != null && c != own).ToList())
                {
                    if ((other.transform.position - body.transform.position).magnitude >= own.radius + other.radius)
                    {
                        touching.Remove((body, other));
                    }
                    else if (touching.Add((body, other)))
                    {
                        foreach (var behaviour in body.components.OfType<MonoBehaviour>())
                        {
                            if (other.isTrigger)
                            {
                                behaviour.Call("OnTriggerEnter", other);
                            }
                            else
                            {
                                behaviour.Call("OnCollisionEnter", new Collision { transform = other.transform });
                            }
                        }
                    }
                }
            }
        }

        static void Load()
        {
            var index = PendingLoad as int? ?? Scenes.FindIndex(s => s.name == (string)PendingLoad);
            PendingLoad = null;
            Objects.Clear();
            Destroys.Clear();
            touching.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = Scenes[index].name;
            Scenes[index].build();
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        // The scene loads at the end of the frame.
        public static void LoadLevel(int index) => Engine.PendingLoad = index;
        public static void LoadLevel(string name) => Engine.PendingLoad = name;
        /// <summary>
        /// This stub only sets a flag, unlike Unity's Quit, which ends the player.
        /// </summary>
        public static void Quit() => Engine.HasQuit = true;
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// This stub uses a fixed 0.02 s per frame at scale 1, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Input
    {
        /// <summary>
        /// An axis that is not defined gives 0 in this stub, unlike Unity, which throws.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Engine.Axes.GetValueOrDefault(axisName);
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable fields in this stub, unlike Unity, which reports the real
        /// screen size and does not let it be assigned.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    // Kept as "key=value" lines in PlayerPrefs.txt in the folder that the game starts in.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new();

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    // Each call adds a line to Engine.Drawn; a button is pressed in the frame after Engine.Pressed names it.
    public static class GUI
    {
        public static GUISkin skin;

        public static void Label(Rect position, string text, GUIStyle style = null) => Draw("label", text, style);
        public static void Box(Rect position, string text) => Draw("box", text, null);
        public static void TextArea(Rect position, string text, GUIStyle style) => Draw("textarea", text, style);

        public static bool Button(Rect position, string text)
        {
            Draw("button", text, null);
            return text == Engine.Pressed;
        }

        static void Draw(string kind, string text, GUIStyle style) =>
            Engine.Drawn.Add(style == null ? $"{kind}: {text}" : $"{kind} {style.name} {style.normal.textColor}: {text}");
    }

    public class GUISkin
    {
        readonly Dictionary<string, GUIStyle> styles;

        public GUISkin(params string[] styleNames) => styles = styleNames.ToDictionary(n => n, n => new GUIStyle { name = n });

        public GUIStyle GetStyle(string styleName) => styles[styleName];
    }

    public class GUIStyle
    {
        public string name;
        public GUIStyleState normal = new();
    }

    public class GUIStyleState
    {
        public Color textColor = new(0, 0, 0);
    }
}
