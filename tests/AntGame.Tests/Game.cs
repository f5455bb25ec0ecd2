/*
 * Resets the engine's shared scene and input for each test, holds key sets for whole frames,
 * points the mouse, and finds objects by name or private members by reflection; since this state
 * is static, the assembly runs tests one at a time.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene afresh and plays it as the example does.
/// </summary>
public static class Game
{
    public static void Load()
    {
        Engine.RegisterScene(GameScene.Name, GameScene.Build);
        Engine.Keys.Clear();
        Mouse(0, 0);
        SceneManager.LoadScene(GameScene.Name);
    }

    /// <summary>
    /// Points the mouse at a world point.
    /// </summary>
    public static void Mouse(float x, float y) =>
        Engine.Mouse = new Vector3(Engine.ScreenWidth / 2 + x * 30, Engine.ScreenHeight / 2 + y * 30, 0);

    /// <summary>
    /// Replaces the held keys with exactly these, so Hold(1) with none releases every key for a
    /// frame.
    /// </summary>
    public static void Hold(int frames, params KeyCode[] keys)
    {
        Engine.Keys.Clear();
        Engine.Keys.UnionWith(keys);
        Engine.Frames(frames);
    }

    public static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().Single(c => c.name == name);

    public static AntEntity Ant(string name) => Find<AntEntity>(name);

    /// <summary>
    /// A name GetField cannot find, such as a private field of a base class, gives null and then a
    /// NullReferenceException.
    /// </summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    public static void Call(object target, string name) =>
        target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);

    public static GameObject Obj(string name) => Object.FindObjectsOfType<Transform>().Single(t => t.name == name).gameObject;
}
