using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine afresh, with its own folder for saves and preferences.
public abstract class Play : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable(Application.PathVariable, dataPath);
        Debug.Output = TextWriter.Null;
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    protected static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }
}
