using System;
using System.IO;
using System.Runtime.CompilerServices;

// The stand-in engine is global static state, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    // Saves go to a fresh folder, never the user's own (Application.persistentDataPath reads this).
    [ModuleInitializer]
    internal static void Init()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
    }
}
