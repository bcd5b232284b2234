// The start program: it does the engine's part for the game's scripts. It starts on the menu,
// then takes one line of standard input at a time, `Name [value]`: a tap that calls the public
// method Name of the first active script that has it, or an inspector change that sets its public
// field or property Name. After each it plays 3 s and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

bool quit = false;
Application.quitting += () => quit = true;
Scenes.Load();
Engine.Play(2);
Print();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    try
    {
        Tap(line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
    Engine.Play(3);
    Print();
}

static void Tap(string[] words)
{
    string value = words.Length > 1 ? words[1] : null;
    foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
    {
        // The game's own members only, not those of the engine.
        switch (script.GetType().GetMember(words[0], BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.DeclaringType.Namespace == null))
        {
            case MethodInfo method:
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Select(p => Value(value, p.ParameterType)).ToArray(), null);
                return;
            case FieldInfo field:
                field.SetValue(script, Value(value, field.FieldType));
                return;
            case PropertyInfo property:
                property.SetValue(script, Value(value, property.PropertyType));
                return;
        }
    }
    Console.WriteLine("No active script holds " + words[0]);
}

// A number picks that Weapon of WeaponsInfo, as the inspector passes the asset.
static object Value(string value, Type type) =>
    type == typeof(Weapon) ? Scenes.Weapons.weapons[int.Parse(value)] : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

static void Print()
{
    Console.WriteLine("== " + SceneManager.GetActiveScene().name);
    foreach (Text text in Object.FindObjectsOfType<Text>())
    {
        Console.WriteLine(text.gameObject.name + ": " + text.text);
    }
    foreach (Animator animator in Object.FindObjectsOfType<Animator>().Where(a => a.stateName != null))
    {
        Console.WriteLine(animator.gameObject.name + ": " + animator.stateName);
    }
    Console.WriteLine("Buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)));
}
