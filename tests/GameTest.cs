using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Player;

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
}
