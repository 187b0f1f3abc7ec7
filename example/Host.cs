/*
 * The example host: the part of the engine that loads the scenes and plays them. It registers the
 * scenes, steps frames with a fixed time step and turns typed commands into a player's input.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float Step = 0.02f;

    public static void Main()
    {
        Start();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Start()
    {
        Engine.Reset();
        Application.quitRequested = false;
        SceneManager.Register("intro", Intro.Create);
        SceneManager.Register(Level.Name, Level.Create);
        SceneManager.LoadScene("intro");
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++)
            Engine.Frame(Step);
    }

    public static void Command(string line)
    {
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "press":
                var button = Find<Button>(rest);
                if (button is { enabled: true, interactable: true } && button.gameObject.GetComponentInParent<Canvas>() is { enabled: true })
                    button.onClick.Invoke();
                else
                    Console.WriteLine("no button to press: " + rest);
                Frames(1);
                break;
            case "drag":
                var ends = rest.Split(' ').Select(n => Engine.Active().LastOrDefault(g => g.name == n && ((RectTransform)g.transform).sizeDelta.x > 0)).ToArray();
                if (ends.Length != 2 || ends.Contains(null))
                {
                    Console.WriteLine("nothing to drag: " + rest);
                    break;
                }
                Input.mousePosition = ends[0].transform.position;
                Input.mouseHeld = true;
                Frames(1);
                Input.mousePosition = ends[1].transform.position;
                Frames(1);
                Input.mouseHeld = false;
                Frames(1);
                break;
            case "key":
                var key = Enum.Parse<KeyCode>(rest);
                Input.Press(key);
                Frames(1);
                Input.Release(key);
                Frames(1);
                break;
            case "wait":
                Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Step));
                break;
            case "set":
                int cut = rest.LastIndexOf(' ');
                string name = rest.Substring(0, Math.Max(cut, 0)), value = rest.Substring(cut + 1);
                if (Find<Slider>(name) is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                else if (Find<Dropdown>(name) is Dropdown dropdown) dropdown.value = int.Parse(value);
                else if (Find<Toggle>(name) is Toggle toggle) toggle.isOn = value != "0";
                else Console.WriteLine("no control to set: " + name);
                Frames(1);
                break;
            case "screen":
                Screen();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("commands: press NAME | drag FROM TO | key KEYCODE | wait SECONDS | set NAME VALUE | screen | quit");
                break;
        }
    }

    static T Find<T>(string name) => Engine.Active().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    // What a player sees: each shown canvas with its texts, images and controls; music and particles.
    public static void Screen()
    {
        var active = Engine.Active().ToList();
        foreach (var canvas in active.Select(g => g.GetComponent<Canvas>()).Where(c => c is { enabled: true }))
        {
            Console.WriteLine("== " + canvas.name);
            foreach (var g in active.Where(g => g.GetComponentInParent<Canvas>() == canvas))
            {
                if (g.GetComponent<Text>() is { enabled: true } text && !string.IsNullOrEmpty(text.text))
                    Console.WriteLine("  " + g.name + ": " + text.text.TrimEnd().Replace("\n", " | "));
                else if (g.GetComponent<RawImage>() is { enabled: true } raw)
                    Console.WriteLine("  [" + g.name + ": " + raw.texture?.name + "]");
                else if (g.GetComponent<Image>() is { enabled: true } image && image.color.a * image.alpha > 0)
                    Console.WriteLine("  [" + g.name + "]");
                if (g.GetComponent<Slider>() is Slider slider) Console.WriteLine("  " + g.name + " = " + slider.value.ToString(CultureInfo.InvariantCulture));
                if (g.GetComponent<Dropdown>() is Dropdown dropdown) Console.WriteLine("  " + g.name + " = " + dropdown.value);
                if (g.GetComponent<Toggle>() is Toggle toggle) Console.WriteLine("  " + g.name + " = " + (toggle.isOn ? "on" : "off"));
            }
        }
        foreach (var music in active.Select(g => g.GetComponent<AudioSource>()).Where(a => a is { isPlaying: true }))
            Console.WriteLine("music " + music.clip?.name + " at " + music.volume.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (var particles in active.Select(g => g.GetComponent<ParticleSystem>()).Where(p => p is { isPlaying: true }))
            Console.WriteLine("particles " + particles.name);
    }
}
