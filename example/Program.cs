// The host's part: builds the scene named on the command line, then runs frames and hands in the
// commands typed on stdin, one a line. Usage: SCENE [--seed N] [result text...]
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        List<string> rest = new List<string>(args);
        // "--seed" and its value may appear anywhere; both words are removed, so rest[0] is the
        // scene name and the remaining words form the result text. For example, "Result --seed 7
        // You win" sets seed 7, loads Result and passes "You win".
        int seedAt = rest.IndexOf("--seed");
        if (seedAt >= 0) {
            UnityEngine.Random.seed = int.Parse(rest[seedAt + 1]);
            rest.RemoveRange(seedAt, 2);
        }
        // Register must run before LoadFirstScene so that the scene builders exist.
        Scenes.Register(string.Join(" ", rest.GetRange(1, rest.Count - 1)));
        Host.LoadFirstScene(rest[0]);
        // One frame runs before any command is read, so the scene's components have started by
        // then.
        Host.RunFrames(1);
        string gui = "";
        string line;
        while ((line = Console.ReadLine()) != null) {
            // The line splits into at most three words, so "send Cube Explode now" gives words[2]
            // = "Explode now".
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") {
                Host.Quit();
                return;
            }
            Run(words, line.Trim());
            // The GUI text is printed only when it differs from the previous command's and is not
            // empty, so a window that stays open appears once.
            string drawn = string.Join("\n", Host.Gui);
            if (drawn != gui && drawn != "") Console.WriteLine(drawn);
            gui = drawn;
        }
    }

    static void Run(string[] words, string line)
    {
        string arg = words.Length > 1 ? words[1] : "";
        // Only click and send look up a target. GameObject.Find returns active objects only, which
        // is why the message below says "no active object".
        GameObject target = words[0] == "click" || words[0] == "send" ? GameObject.Find(arg) : null;
        switch (words[0]) {
            // wait, show, grid and unknown commands return early. The others fall through to the
            // missing-target check and one extra frame, so their effect is processed before the
            // next line is read.
            case "wait": Host.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "click": if (target != null) Host.Click(target); break;
            case "send": if (target != null) target.SendMessage(words[2]); break;
            case "press": case "release":
                // press and release take x and y; the pointer is down for press and up for
                // release.
                Host.SetPointer(new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0), words[0] == "press");
                break;
            case "key": Host.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
            // Dropping the four characters "gui " lets the button label contain spaces.
            case "gui": Host.PressButton(line.Substring(4).Trim()); break;
            case "show": Show(Host.FindAny(arg), arg); return;
            case "grid": Grid(); return;
            default: Console.WriteLine("unknown command: " + words[0]); return;
        }
        if ((words[0] == "click" || words[0] == "send") && target == null) Console.WriteLine("no active object " + arg);
        Host.RunFrames(1);
    }

    static void Show(GameObject go, string name)
    {
        if (go == null) {
            Console.WriteLine("no object " + name);
            return;
        }
        // activeInHierarchy false with activeSelf true means the object itself is on but an
        // ancestor is off.
        Console.WriteLine(name + (go.activeInHierarchy ? " active" : go.activeSelf ? " active, under an inactive parent" : " inactive"));
        foreach (Component c in go.GetComponents<Component>()) {
            Console.WriteLine("  " + c.GetType().Name);
            // Walks from the concrete type up to, but not including, Component. DeclaredOnly lists
            // each member once, at the level that declares it.
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
                    Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
                }
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
                    // Only settable, non-indexed properties are printed; those declared on
                    // Behaviour, such as enabled, are marked.
                    if (p.CanWrite && p.GetIndexParameters().Length == 0) Console.WriteLine("    " + p.Name + (t == typeof(Behaviour) ? " (Behaviour)" : "") + " = " + Format(p.GetValue(c)));
                }
            }
        }
    }

    // Structs of the game are opened; lists and arrays show their items.
    static string Format(object value)
    {
        // Null, strings and Unity objects print with ToString, so referenced objects are not
        // walked into.
        if (value == null || value is string || value is UnityEngine.Object) return value == null ? "null" : value.ToString();
        // Arrays of rank two or more, such as cubeGrid, print only their type name instead of
        // being flattened.
        if (value is Array && ((Array)value).Rank > 1) return value.GetType().Name;
        if (value is IEnumerable) {
            List<string> items = new List<string>();
            // Items format recursively, so a float array prints as "[1, 1.2, 1.5]".
            foreach (object item in (IEnumerable)value) items.Add(Format(item));
            return "[" + string.Join(", ", items) + "]";
        }
        Type type = value.GetType();
        // Classes, primitives, enums and UnityEngine structs use invariant-culture conversion. Any
        // other struct is opened by its public fields, so a struct with fields x and y prints as
        // "{ x 2, y 3 }".
        if (!type.IsValueType || type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine") return Convert.ToString(value, CultureInfo.InvariantCulture);
        List<string> fields = new List<string>();
        foreach (FieldInfo f in type.GetFields()) fields.Add(f.Name + " " + Format(f.GetValue(value)));
        return "{ " + string.Join(", ", fields) + " }";
    }

    // Row 0, the base line, is the top row; a letter a cube type, '.' an empty cell.
    static void Grid()
    {
        GameObject go = GameObject.Find("GameCtrl");
        // The first dimension is the row x and the second the column y, matching
        // CubeRootCtrl.GetLocalPos.
        GameObject[,] grid = go == null ? null : go.GetComponent<GameCtrl>().cubeGrid;
        if (grid == null) {
            Console.WriteLine("no grid");
            return;
        }
        for (int x = 0; x < grid.GetLength(0); x++) {
            char[] row = new char[grid.GetLength(1)];
            // The cube type's integer value indexes the letter string; a null cell prints '.'.
            for (int y = 0; y < row.Length; y++) row[y] = grid[x, y] == null ? '.' : "RYBGPS#"[(int)grid[x, y].GetComponent<CubeCtrl>().type];
            // Row numbers are zero-padded to two digits, e.g. "03 " before the row's letters.
            Console.WriteLine(x.ToString("D2") + " " + new string(row));
        }
    }
}
