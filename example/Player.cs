using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's hands on the host: frames at 60 per second with the mouse, keys and clicks.
/// </summary>
public static class Player
{
    public static void Frame(KeyCode key = KeyCode.None, params Button[] clicks)
    {
        Host.Frame(1f / 60f, key, clicks);
    }

    public static void Wait(float seconds)
    {
        Host.Run(seconds);
    }

    // Frames until the condition holds, for at most 100 seconds
    public static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            if (i == 6000)
            {
                throw new TimeoutException("The run did not get where it was going");
            }
            Frame();
        }
    }

    public static void Click(string button)
    {
        Frame(KeyCode.None, Find<Button>(button));
    }

    // Puts the mouse on a row of the level and runs a frame
    public static void Mouse(int row)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0f, row, 0f));
        Frame();
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }
}
