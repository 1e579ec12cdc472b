using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The program started as the example starts it, on a device of its own: a fresh data folder (the
/// player's saved files and the back end's state), the scenes of the example's registry, and the
/// example's session for the player's commands.
/// </summary>
public sealed class GameSession {
    public readonly string DataFolder;
    public readonly StringWriter Screen = new StringWriter();
    readonly Session session;

    /// <summary>A new device, or the same device again when its data folder is given.</summary>
    public GameSession(string dataFolder = null) {
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "pocha-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("POCHA_DATA_PATH", DataFolder);
        Environment.SetEnvironmentVariable("POCHA_LOG", "0");
        Host.Reset();
        SceneRegistry.Register();
        session = new Session(Screen);
    }

    /// <summary>Starts from the splash, as the example does, and runs frames for that long.</summary>
    public GameSession Start(float seconds = 0) {
        SceneManager.LoadScene(SceneNavigator.Scenes.splashscreen.ToString());
        Host.Run(seconds);
        return this;
    }

    /// <summary>Starts from the splash (its global state), then goes straight to the scene.</summary>
    public GameSession StartAt(SceneNavigator.Scenes scene, float seconds = 1) {
        Start(Host.FrameTime);
        SceneManager.LoadScene(scene.ToString());
        Host.Run(seconds);
        return this;
    }

    /// <summary>One line of the player's session: wait, a button's method, type, show.</summary>
    public void Do(string line) {
        session.Run(line);
    }

    /// <summary>Runs frames, half a second at a time, until the condition holds or the seconds are up, and asserts it.</summary>
    public void WaitFor(Func<bool> condition, float seconds = 10) {
        for (float waited = 0; waited < seconds && !condition(); waited += 0.5f) {
            Do("wait 0.5");
        }
        Assert.True(condition());
    }

    public string Scene { get { return SceneManager.GetActiveScene().name; } }

    public List<string> Texts() { return Session.Texts(); }

    public T Find<T>() where T : Component { return (T)Session.Find(typeof(T).Name); }
}
