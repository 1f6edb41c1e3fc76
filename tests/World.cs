using System;
using UnityEngine;

/// <summary>
/// Base of every test: an empty engine world (the world is one, so tests run one at a time),
/// empty PlayerPrefs, the English language and a fixed random seed.
/// </summary>
public abstract class World : IDisposable
{
    protected World()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Application.systemLanguage = SystemLanguage.English;
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() => Host.Reset();

    /// <summary>A new GameObject under parent (or a root), with a tag.</summary>
    protected static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }
}
