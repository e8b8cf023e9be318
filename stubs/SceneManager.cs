// Stand-in for Unity's scenes: a build list and a scene builder that the host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
    public int buildIndex;
}

public static class SceneManager
{
    public static string[] buildList = new string[0];
    public static Action<string> build;
    internal static string active = "";
    static List<string> loaded = new List<string>();
    static string next;

    public static Scene GetActiveScene() => new Scene { name = active, buildIndex = Array.IndexOf(buildList, active) };
    public static void LoadScene(string sceneName) => next = sceneName;
    public static void LoadScene(int sceneBuildIndex) => next = sceneBuildIndex < buildList.Length ? buildList[sceneBuildIndex] : next;

    public static Scene CreateScene(string sceneName)
    {
        loaded.Add(sceneName);
        return new Scene { name = sceneName, buildIndex = -1 };
    }

    /// <summary>
    /// This unloads at once and returns nothing. Unity unloads over later frames and returns an
    /// AsyncOperation.
    /// </summary>
    public static void UnloadSceneAsync(string sceneName)
    {
        loaded.Remove(sceneName);
        foreach (var g in GameObject.all.Where(g => g.scene == sceneName)) g.destroyed = true;
        GameObject.all.RemoveAll(g => g.destroyed);
        Engine.behaviours.RemoveAll(b => b.gameObject.destroyed);
        if (active == sceneName) active = loaded.FirstOrDefault();
    }

    // At a frame's end the scene asked for replaces the loaded ones, and the host builds it.
    public static bool Flush()
    {
        if (next == null) return false;
        foreach (var sceneName in loaded.ToList()) UnloadSceneAsync(sceneName);
        loaded.Add(active = next);
        next = null;
        build(active);
        return true;
    }
}
