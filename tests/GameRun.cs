using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test, with its log captured and the helpers that drive frames and keys.
/// </summary>
public abstract class GameRun
{
    protected readonly StringWriter log = new StringWriter();
    float stickAngle;

    protected GameRun()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Console.SetOut(log);
    }

    /// <summary>Starts the program, loads a scene that the test builds and runs for seconds: by default, until it resumes after its pause.</summary>
    protected void Play(Action build, float seconds = 2.1f)
    {
        Scenes.Start();
        SceneManager.Register("Test", build);
        GameManager.instance.LoadScene("Test");
        Scenes.Run(seconds);
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Scenes.Frame();
        Input.SetKey(key, false);
        Scenes.Frame();
    }

    /// <summary>Turns the stick by degrees and runs a frame.</summary>
    protected void Spin(float degrees)
    {
        stickAngle += degrees * Mathf.Deg2Rad;
        Input.SetAxis("Horizontal", MathF.Cos(stickAngle));
        Input.SetAxis("Vertical", MathF.Sin(stickAngle));
        Scenes.Frame();
    }

    protected static void Stick(float x, float y)
    {
        Input.SetAxis("Horizontal", x);
        Input.SetAxis("Vertical", y);
    }

    protected bool Logged(string line)
    {
        return log.ToString().Contains(line + Environment.NewLine);
    }

    protected static float Angle(Transform t)
    {
        Quaternion q = t.rotation;
        return 2 * MathF.Atan2(q.z, q.w) * Mathf.Rad2Deg;
    }

    protected static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Scenes.Blank(name + " " + i);
        return sprites;
    }

    protected static SpriteRenderer Renderer(string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y);
        return go.AddComponent<SpriteRenderer>();
    }
}
