/*
 * Builds the example scene from plain game objects and drives it from text commands that stand in
 * for the mouse, the keyboard, the UI buttons and physics contacts. Load clears the host scene,
 * places objects and box colliders on numbered layers, fills each component's private serialized
 * fields by reflection, and runs one frame so Awake and Start happen. Run parses one command,
 * applies it as input or as a direct call, and advances one frame; State then reads the scene back
 * by object name into one line. Run and State find objects by name, so Load must have run first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

// The one level, built the way a scene holds it, and the commands that stand for the player and for
// the contacts that physics would report.
public static class Level
{
    /// <summary>
    /// Printed by the example when Run rejects a line, so it should list the same verbs and
    /// argument counts that Run accepts.
    /// </summary>
    public const string Commands =
        "commands: down X Y | drag X Y | up | key N | start | reset | erase | move NAME X Y | hit A B | enter A B";

    /// <summary>
    /// Order matters: Load pairs labels[0], [1] and [2] with the red, green and blue fields, and
    /// State reports the drawer and meters in this order, using these as label names and as
    /// prefixes of the Drawer and Meter names.
    /// </summary>
    private static readonly string[] Colours = { "Red", "Green", "Blue" };

    public static void Load()
    {
        Host.Clear();
        // The start marker is a separate object with no collider; only its transform is handed to
        // the ball as startPos.
        var ballStart = Place("BallStart", -8, 4).transform;
        var ball = Box("Ball", -8, 4, 1, 1, 6);
        ball.AddComponent<Rigidbody2D>();
        Set(ball.AddComponent<BallController>(), "startPos", ballStart);

        Box("Goal", 8, -5, 2, 2, 0).AddComponent<WinDetector>();
        Box("Board", 0, 0, 20, 12, 8);
        Box("NoDraw", 6, 0, 2, 2, 9);
        Box("Wall", 0, -2, 1, 4, 3);
        Box("Spikes", -3, -5.5f, 4, 1, 11);
        Box("Laser", 3, -4, 0.2f, 4, 16);

        var obstacle = Box("Obstacle", -4, 0, 1, 1, 0);
        obstacle.AddComponent<Rigidbody2D>();
        obstacle.AddComponent<ObstacleController>();

        var flyer = Box("Flyer", 8, 4, 1, 1, 0);
        flyer.AddComponent<Rigidbody2D>();
        var flyerController = flyer.AddComponent<FlyerController>();
        Set(flyerController, "startPos", Place("FlyerStart", 8, 4).transform);
        Set(flyerController, "raycastOrigin", Place("FlyerEye", 7, 4).transform);
        // Bits 3, 6, 13, 14 and 15 are set; Load places the Wall on layer 3 and the Ball on layer
        // 6, and puts no object on the other three.
        Set(flyerController, "layers", (LayerMask)((1 << 3) | (1 << 6) | (1 << 13) | (1 << 14) | (1 << 15)));

        // The line template comes from Host.Prefab, so it stays out of the scene; Find and
        // FindGameObjectsWithTag("Line") therefore see only the copies made from it.
        var line = Host.Prefab("Line");
        line.tag = "Line";
        line.AddComponent<LineRenderer>();
        line.AddComponent<EdgeCollider2D>();
        line.AddComponent<LineLength>();
        // One material instance is handed to all three drawers.
        var bounciness = new PhysicsMaterial2D();

        // Each tuple gives the drawer's type letter, colour and name; Drawer derives the meter's
        // name from it, so RedDrawer gets RedMeter.
        var drawers = new[] { ('R', Color.red, "Red"), ('G', Color.green, "Green"), ('B', Color.blue, "Blue") }
            .Select(d => Drawer(d.Item1, d.Item2, d.Item3 + "Drawer", line, bounciness)).ToArray();
        var labels = Colours.Select(n => Place(n, 0, 0).AddComponent<TextMeshProUGUI>()).ToArray();

        var winText = Place("WinText", 0, 0);
        winText.AddComponent<TextMeshProUGUI>();
        // WinText starts inactive, so GameObject.Find cannot see it and State reports hidden until
        // something activates it.
        winText.SetActive(false);

        var game = Place("GameController", 0, 0).AddComponent<GameController>();
        Set(game, "redDrawer", drawers[0]);
        Set(game, "greenDrawer", drawers[1]);
        Set(game, "blueDrawer", drawers[2]);
        Set(game, "winText", winText);
        Set(game, "red", labels[0]);
        Set(game, "green", labels[1]);
        Set(game, "blue", labels[2]);

        var buttons = Place("Buttons", 0, 0);
        buttons.AddComponent<StartLevel>();
        buttons.AddComponent<ResetLevel>();
        // This frame runs Awake and then Start on every behaviour added above, so every Set call
        // must come before it.
        Host.Frame();
    }

    // Runs one command and then one frame; false when the command is not known.
    public static bool Run(string command)
    {
        // RemoveEmptyEntries lets repeated spaces through; an empty or blank line gives a null
        // verb, matches no branch and returns false.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.FirstOrDefault();
        var buttons = GameObject.Find("Buttons");
        // A number that fails to parse makes Point return null, the pattern fails, and the line
        // counts as unknown without touching the input.
        if (verb == "down" && words.Length == 3 && Point(words[1], words[2]) is Vector2 down)
        {
            // down presses and holds, drag only holds, and up releases; the press flag lasts one
            // frame because Host.Frame clears it.
            Host.SetMouse(down, true, true);
        }
        else if (verb == "drag" && words.Length == 3 && Point(words[1], words[2]) is Vector2 drag)
        {
            Host.SetMouse(drag, false, true);
        }
        else if (verb == "up" && words.Length == 1)
        {
            // The release keeps the last down or drag position.
            Host.SetMouse(Input.mousePosition, false, false);
        }
        else if (verb == "key" && words.Length == 2 && Enum.TryParse("Alpha" + words[1], out KeyCode key) && Enum.IsDefined(key))
        {
            Host.PressKey(key);
        }
        else if (verb == "start" && words.Length == 1)
        {
            // The Buttons object's handlers are called directly, in place of a UI click.
            buttons.GetComponent<StartLevel>().LevelStart();
        }
        else if (verb == "reset" && words.Length == 1)
        {
            buttons.GetComponent<ResetLevel>().ResetBall();
        }
        else if (verb == "erase" && words.Length == 1)
        {
            buttons.GetComponent<ResetLevel>().EraseLines();
        }
        else if (verb == "move" && words.Length == 4 && GameObject.Find(words[1]) is GameObject moved
            && Point(words[2], words[3]) is Vector2 to)
        {
            // Only the transform moves; any Rigidbody2D velocity is left as it was.
            moved.transform.position = to;
        }
        else if ((verb == "hit" || verb == "enter") && words.Length == 3
            && GameObject.Find(words[1]) is GameObject a && GameObject.Find(words[2]) is GameObject b)
        {
            // Both objects are told of the contact, each naming the other.
            Touch(verb, a, b);
            Touch(verb, b, a);
        }
        else
        {
            return false;
        }
        // The frame runs only after an accepted command, so a rejected line leaves the scene as it
        // was.
        Host.Frame();
        return true;
    }

    /// <summary>
    /// Ball, Flyer, Obstacle and the three Meter objects must be active and present, or a lookup
    /// gives null and this throws. The reported drawer is the first in Colours order whose object
    /// can be found.
    /// </summary>
    public static string State()
    {
        var ball = GameObject.Find("Ball");
        var flyer = GameObject.Find("Flyer");
        var drawer = Colours.FirstOrDefault(n => GameObject.Find(n + "Drawer") != null);
        // Invariant culture keeps the decimal point a dot whatever the machine's locale.
        var meters = Colours.Select(n => GameObject.Find(n + "Meter").GetComponent<RectTransform>().sizeDelta.y.ToString("0.0", CultureInfo.InvariantCulture));
        var winText = GameObject.Find("WinText");
        return $"ball {(Vector2)ball.transform.position} {(ball.GetComponent<Rigidbody2D>().isKinematic ? "kinematic" : "moving")} tries {ball.GetComponent<BallController>().tries}"
            + $" | drawer {drawer ?? "none"} | meters {string.Join(" ", meters)} | lines {GameObject.FindGameObjectsWithTag("Line").Length}"
            + $" | flyer {(Vector2)flyer.transform.position} angle {flyer.transform.rotation.eulerAngles.z.ToString("0.0", CultureInfo.InvariantCulture)} velocity {flyer.GetComponent<Rigidbody2D>().velocity}"
            + $" | obstacle velocity {GameObject.Find("Obstacle").GetComponent<Rigidbody2D>().velocity}"
            + $" | win {(winText == null ? "hidden" : winText.GetComponent<TextMeshProUGUI>().text)}";
    }

    /// <summary>
    /// hit sends a collision naming the other object; enter passes the other object's first
    /// Collider2D to both the enter and the stay trigger handlers in the same call.
    /// </summary>
    private static void Touch(string verb, GameObject self, GameObject other)
    {
        if (verb == "hit")
        {
            self.SendMessage("OnCollisionEnter2D", new Collision2D(other));
            return;
        }
        var collider = other.GetComponent<Collider2D>();
        self.SendMessage("OnTriggerEnter2D", collider);
        self.SendMessage("OnTriggerStay2D", collider);
    }

    private static GameObject Drawer(char type, Color color, string name, GameObject line, PhysicsMaterial2D bounciness)
    {
        // The meter starts 20 wide and 0 high; the drawer's rectTransform field points at it.
        var meter = Place(name.Replace("Drawer", "Meter"), 0, 0).AddComponent<RectTransform>();
        meter.sizeDelta = new Vector2(20f, 0f);
        var drawer = Place(name, 0, 0);
        var controller = drawer.AddComponent<DrawController>();
        Set(controller, "type", type);
        Set(controller, "color", color);
        // Layer 8 is the Board's and layer 9 the NoDraw box's, as Load places them.
        Set(controller, "drawable", (LayerMask)(1 << 8));
        Set(controller, "nonoLayer", (LayerMask)(1 << 9));
        Set(controller, "bounciness", bounciness);
        Set(controller, "rectTransform", meter);
        Set(controller, "linePrefab", line);
        return drawer;
    }

    private static GameObject Place(string name, float x, float y)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector2(x, y);
        return gameObject;
    }

    /// <summary>
    /// The collider is centred on the object with the full width and height given, so Goal at (8,
    /// -5), 2 by 2, spans x 7 to 9 and y -6 to -4.
    /// </summary>
    private static GameObject Box(string name, float x, float y, float width, float height, int layer)
    {
        var gameObject = Place(name, x, y);
        gameObject.layer = layer;
        gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return gameObject;
    }

    // Sets a private serialized field, as the scene loader does.
    private static void Set(object target, string field, object value)
    {
        // GetField sees only instance fields declared on the runtime type, so a misspelt name, or
        // one declared on a base class, gives null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static Vector2? Point(string x, string y)
    {
        // The non-short-circuit & runs both parses so that py is definitely assigned; the point is
        // kept only when both succeed, so '3 x' gives null.
        bool ok = float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float px)
            & float.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out float py);
        return ok ? new Vector2(px, py) : null;
    }
}
