using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: registers the scene, loads it, and plays one input line at a time from standard input,
/// printing a status line after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Engine.RegisterScene(GameScene.Name, GameScene.Build);
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameScene.Name);
        Engine.Mouse = new Vector3(Engine.ScreenWidth / 2, Engine.ScreenHeight / 2, 0);
        Console.WriteLine(Status());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
                continue;
            try
            {
                Play(parts);
                Console.WriteLine(Status());
            }
            catch (FormatException)
            {
                Console.WriteLine("? " + line);
            }
        }
    }

    /// <summary>
    /// "mouse X Y", "click NAME", or keys (letters of wasdeq, "." for none) held for N frames.
    /// </summary>
    private static void Play(string[] parts)
    {
        if (parts[0] == "mouse")
        {
            Engine.Mouse = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), 0);
        }
        else if (parts[0] == "click")
        {
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == parts[1]);
            if (button == null)
                throw new FormatException();
            button.onClick.Invoke();
        }
        else
        {
            Engine.Keys.Clear();
            foreach (char c in parts[0].Where(c => c != '.'))
            {
                if (!"wasdeq".Contains(c))
                    throw new FormatException();
                Engine.Keys.Add(Enum.Parse<KeyCode>(char.ToUpper(c).ToString()));
            }
            Engine.Frames(parts.Length > 1 ? int.Parse(parts[1]) : 1);
        }
    }

    private static string Status()
    {
        AntEntity ant = UnityEngine.Object.FindObjectsOfType<AntControlSwitch>().First().CurrentAnt;
        AntConditions conditions = UnityEngine.Object.FindObjectsOfType<AntConditions>().First();
        DaySystem day = UnityEngine.Object.FindObjectsOfType<DaySystem>().First();
        string screens = string.Join(",", new[] { "Victory", "Defeat", "DangerPanel" }
            .Where(n => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == n)));
        AntEntity[] ants = UnityEngine.Object.FindObjectsOfType<AntEntity>();
        return $"t={Time.time:0.00} ant={(ant == null ? "none" : ant.name + " head=" + (Vector2)ant.Head.position + " rot=" + ant.Head.eulerAngles.z.ToString("0"))} carries={Carried(ant)}"
            + $" alive={ants.Length} hidden={(conditions.ishide ? "yes" : "no")} {(day.isDay ? "day" : "night")}"
            + $" timer={Text("TimerText")} counter=\"{Text("CountText")}\" screens={(screens == "" ? "-" : screens)}"
            + " | " + string.Join(" ", ants.Where(a => a != ant).Select(a => a.name + (Vector2)a.Head.position + "+" + Carried(a)))
            + $" | bird={Position<Bird>()} frog={Position<Frog>()}"
            + " | items:" + string.Concat(UnityEngine.Object.FindObjectsOfType<GrabItem>().Select(i => " " + (Vector2)i.transform.position));
    }

    private static string Carried(AntEntity ant)
    {
        GrabItem item = ant == null ? null : ant.GetComponent<AntGrabItem>().CurrentItem;
        return item == null ? "-" : item.name;
    }

    private static Vector2 Position<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().First().transform.position;

    private static string Text(string name) =>
        UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().FirstOrDefault(t => t.name == name)?.text ?? "";
}
