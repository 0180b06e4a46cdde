// Stand-in for the engine's scene loading: a host registers a builder for each build index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by build index at the end of the frame, from the builders the host registers.
/// </summary>
public static class SceneManager
{
    public static readonly List<Action> scenes = new List<Action>();
    internal static int pending = -1;

    public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    public static void LoadSceneAsync(int sceneBuildIndex) => pending = sceneBuildIndex;
}
