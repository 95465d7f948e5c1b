// The start: loads MainMenu, then plays the scenes as the engine's player would, from commands
// read one a line on standard input (see README.md).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Scenes must be registered before any load. LoadLevel only marks MainMenu as pending, and the
// Frame call below builds it and runs its Start methods before the first command is read.
Scenes.Register();
Application.LoadLevel("MainMenu");
Engine.Frame();

string line;
while ((line = Console.ReadLine()) != null)
{
    // Empty entries are dropped, so a blank line or a line of spaces gives no words and is
    // skipped.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // rest is the line after the command word with its outer spaces trimmed; for example, "load
    // Level3 " gives "Level3".
    var rest = line.Trim().Substring(words[0].Length).Trim();
    try
    {
        switch (words[0])
        {
            case "platform": Engine.Platform = Enum.Parse<RuntimePlatform>(rest); break;
            case "load": Application.LoadLevel(rest); break;
            case "hold": Engine.Hold(rest); break;
            case "release": Engine.Release(rest); break;
            case "touch": Engine.AddTouch(Enum.Parse<TouchPhase>(words[1]), float.Parse(words[2]), float.Parse(words[3])); break;
            case "contact": Engine.Contact(Named(words[1]), Named(words[2])); break;
            case "separate": Engine.Separate(Named(words[1]), Named(words[2])); break;
            // Words after the method name are parsed as integers and passed as its arguments, as
            // in "click Camera ChooseLevelAction 5".
            case "click": Click(Named(words[1]), words[2], words.Skip(3).Select(w => (object)int.Parse(w)).ToArray()); break;
            case "step": for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame(); break;
            case "show": Show(Named(rest)); break;
            case "pref": Console.WriteLine($"{rest} = {PlayerPrefs.GetInt(rest)}"); break;
            default: throw new FormatException("no such command");
        }
    }
    catch (Exception e)
    {
        // A missing word, a bad number or enum name, or an exception from the game code is printed
        // here, and the loop goes on to read the next line.
        Console.WriteLine($"cannot run '{line}': {e.Message}");
    }
}

// Engine.Find also matches inactive objects, such as the PauseMenu, which starts hidden.
static GameObject Named(string name) => Engine.Find(name) ?? throw new ArgumentException("no object named " + name);

// A button or pointer handler: the public method of a behaviour on that object, as a UI event calls it.
static void Click(GameObject target, string method, object[] arguments)
{
    // Takes the first behaviour, in the order its components were added, whose type has a public
    // method of that name. DoNotWrapExceptions lets the handler's own exception message reach the
    // loop's catch.
    var handler = target.GetComponents<MonoBehaviour>().Select(b => (behaviour: b, method: b.GetType().GetMethod(method)))
        .FirstOrDefault(h => h.method != null);
    if (handler.method == null)
        throw new ArgumentException($"no public {method} on {target.name}");
    handler.method.Invoke(handler.behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
}

// Prints every component except the Transform, whose position and angles are on the line before.
// Public properties come only from the component's own type, so the inherited gameObject,
// transform and name are left out.
static void Show(GameObject shown)
{
    Console.WriteLine($"scene {SceneManager.GetActiveScene().name} timeScale {Time.timeScale}");
    Console.WriteLine($"{shown.name} active {shown.activeSelf} position {shown.transform.position} euler {shown.transform.rotation.eulerAngles}");
    foreach (var component in shown.GetComponents<Component>().Where(c => !(c is Transform)))
    {
        var type = component.GetType();
        var values = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => $"{f.Name}={f.GetValue(component)}")
            .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(p => $"{p.Name}={p.GetValue(component)}"));
        Console.WriteLine($"  {type.Name}: {string.Join(" ", values)}");
    }
}
