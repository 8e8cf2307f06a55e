// The start: the host's part that Unity and the phone play around the game's own code. It starts
// the game server stand-in on this machine, loads the Logo scene, steps frames and reads one
// typed command a line from standard input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// Users are kept in GameServer.json under the persistent data path, so accounts, jewels and
// bubbles carry over from one run to the next.
var server = new GameServer.Server(Path.Combine(Application.persistentDataPath, "GameServer.json"));
server.Start();
// BaseUrl is set only once Start has picked a free port, and it must be in place before the Logo
// scene loads so that the game's first requests already reach this local server.
ProtocolManager.BaseServerURL = server.BaseUrl;
EngineHost.LoadScene("Logo");

string line;
// Reading stops at the end of the input stream, on a quit line, or as soon as the engine asks to
// quit.
while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
{
    // Only the first space splits the line: "click Panel/OK Button" gives the command "click" and
    // the argument "Panel/OK Button".
    var parts = line.Trim().Split(' ', 2);
    var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
    if (parts[0] == "quit")
    {
        break;
    }

    switch (parts[0])
    {
        case "wait":
            // The number is parsed with the invariant culture, so "wait 0.5" reads the dot as the
            // decimal point whatever the machine's locale.
            EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
            break;
        case "tap":
            Input.PressMouse();
            EngineHost.Step();
            break;
        case "back":
            Input.PressKey(KeyCode.Escape);
            EngineHost.Step();
            break;
        case "click":
            Click(arg);
            break;
        case "screen":
            PrintScreen();
            break;
        // A blank line gives an empty command and does nothing.
        case "":
            break;
        default:
            Console.WriteLine("unknown command: " + line);
            break;
    }
}

server.Stop();

// Builds the path below root without root's own name: for root Screen holding Panel holding Label,
// Label gives "Panel/Label". Root itself gives just its name, and a transform outside root gets
// its full path up to the scene root.
static string PathOf(Transform t, Transform root)
{
    var path = t.name;
    for (var p = t.parent; p != null && t != root && p != root; p = p.parent)
    {
        path = p.name + "/" + path;
    }

    return path;
}

static string FullPath(Transform t)
{
    return t.parent == null ? t.name : FullPath(t.parent) + "/" + t.name;
}

// Matches on the end of the full path, so "OK" also matches "Panel/ButtonOK". Of the active
// matches that carry a UIButton, the last one in AllObjects wins.
static void Click(string path)
{
    var button = EngineHost.AllObjects
        .Where(o => o.activeInHierarchy && FullPath(o.transform).EndsWith(path))
        .Select(o => o.GetComponent<UIButton>())
        .LastOrDefault(b => b != null);
    if (button == null)
    {
        Console.WriteLine("no active button " + path);
        return;
    }

    if (!button.isEnabled)
    {
        Console.WriteLine("button " + path + " is disabled");
        return;
    }

    EngineHost.RunGuarded(() => EventDelegate.Execute(button.onClick));
    EngineHost.Step();
}

// Prints nothing unless a Player-tagged bubble and a Stage with at least two down positions both
// exist.
static void PrintField()
{
    var bubble = GameObject.FindWithTag("Player");
    var stage = UnityEngine.Object.FindObjectOfType<Stage>();
    if (bubble == null || stage == null || stage.downPositions == null || stage.downPositions.Count < 2)
    {
        return;
    }

    var position = bubble.transform.position;
    // Picks the segment under the bubble: with down points at x 0, 5 and 10, a bubble at x 7 gives
    // 1 (segment 5 to 10), x -1 gives -1, clamped to 0, and x 12 gives 2, clamped to 1 so that i +
    // 1 stays in range.
    var i = Math.Clamp(stage.downPositions.FindLastIndex(p => p.x <= position.x), 0, stage.downPositions.Count - 2);
    // The higher of the two lower points and the lower of the two upper points give the narrowest
    // band over the whole segment.
    var lower = Math.Max(stage.downPositions[i].y, stage.downPositions[i + 1].y);
    var upper = Math.Min(stage.upPositions[i].y, stage.upPositions[i + 1].y);
    var sprite = bubble.GetComponentInChildren<SpriteRenderer>()?.sprite;
    // Lists the three nearest ObjectBase objects to the right of the bubble, nearest first.
    var ahead = EngineHost.AllObjects
        .Where(o => o.activeInHierarchy && o.transform.position.x > position.x)
        .Select(o => o.GetComponent<ObjectBase>())
        .Where(b => b != null)
        .OrderBy(b => b.transform.position.x)
        .Take(3)
        .Select(b => b.objType + " x " + Number(b.transform.position.x) + " y " + Number(b.transform.position.y));
    Console.WriteLine("field: bubble x " + Number(position.x) + " y " + Number(position.y) + " size " + Number(bubble.transform.localScale.x)
        + " sprite " + sprite?.name + "; lower line " + Number(lower) + ", upper line " + Number(upper) + "; ahead: " + string.Join(", ", ahead));
}

// Two decimals with the invariant culture: 3.14159 prints as "3.14".
static string Number(float value)
{
    return value.ToString("0.00", CultureInfo.InvariantCulture);
}

static void PrintScreen()
{
    PrintField();
    // Screens are objects with both UIBase and UIPanel, listed from the highest panel depth down.
    var screens = EngineHost.AllObjects
        .Where(o => o.activeInHierarchy && o.GetComponent<UIBase>() != null && o.GetComponent<UIPanel>() != null)
        .OrderByDescending(o => o.GetComponent<UIPanel>().depth);
    foreach (var screen in screens)
    {
        Console.WriteLine("== " + screen.name + " (" + screen.GetComponent<UIBase>().uiType + ")");
        foreach (var t in screen.GetComponentsInChildren<Transform>())
        {
            if (!t.gameObject.activeInHierarchy)
            {
                continue;
            }

            var label = t.GetComponent<UILabel>();
            if (label != null)
            {
                Console.WriteLine("  " + PathOf(t, screen.transform) + ": " + label.text);
            }

            var button = t.GetComponent<UIButton>();
            if (button != null)
            {
                Console.WriteLine("  [" + PathOf(t, screen.transform) + "] " + (button.isEnabled ? "enabled" : "disabled"));
            }

            var sprite = t.GetComponent<UISprite>();
            // Digit sprites under a UINumbers are skipped here because the UINumbers branch prints
            // them joined into one number.
            if (sprite != null && t.parent.GetComponent<UINumbers>() == null)
            {
                Console.WriteLine("  " + PathOf(t, screen.transform) + " (sprite): " + sprite.spriteName);
            }

            var numbers = t.GetComponent<UINumbers>();
            if (numbers != null)
            {
                var digits = t.GetComponentsInChildren<UISprite>().Where(s => s.gameObject.activeInHierarchy && s.transform.parent == t);
                // Only active direct children count, and the prefix is cut from each name: "num_7"
                // and "num_3" print as "73".
                Console.WriteLine("  " + PathOf(t, screen.transform) + ": " + string.Concat(digits.Select(s => s.spriteName.Substring(numbers.spritePrefix.Length))));
            }
        }
    }
}
