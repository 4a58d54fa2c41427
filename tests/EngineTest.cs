using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with no objects and prefs of its own.</summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Scenes.Register();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>Runs frames until done holds, at most limit of them.</summary>
    protected static bool FramesUntil(Func<bool> done, int limit)
    {
        for (int i = 0; i < limit && !done(); i++)
        {
            Engine.Step();
        }
        return done();
    }

    protected static void Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        Engine.Step();
    }

    protected static T Find<T>() => UnityEngine.Object.FindObjectsOfType<T>().First();
}
