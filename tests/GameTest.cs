using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's world is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world with the example's scenes registered.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Scenes.Register();
        DialogueManager.isDialogueRunning = false;
    }

    protected static void Load(string scene)
    {
        Host.Load(scene);
        Host.Frame();
    }

    protected static void Frame(KeyCode key = KeyCode.None, params Button[] clicks)
    {
        Host.Frame(1f / 60f, key, clicks);
    }

    protected static void Click(string button)
    {
        Frame(KeyCode.None, Find<Button>(button));
    }

    protected static void Wait(float seconds)
    {
        Host.Run(seconds);
    }

    protected static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 6000, "timed out");
            Frame();
        }
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static void Mouse(int row)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0f, row, 0f));
        Frame();
    }

    // Row positions of the bricks, left to right
    protected static float[] Row(int row)
    {
        return GameManager.instance.bricks.Where(b => b.transform.position.y == row)
            .Select(b => (float)Math.Round(b.transform.position.x, 3)).OrderBy(x => x).ToArray();
    }

    protected static WaterParticleBehaviour Particle(int index)
    {
        return Find<WaterParticleBehaviour>("Water " + index);
    }

    // What the action prints to the console
    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }
}
